/*
 * Helpers that start the game in a fixed state and read what it did. start sets the platform to
 * Android outside the editor, turns gravity off, sets normal time and releases all input, resets
 * the library switches, and then loads the scenes with the given config URLs. hits reads the
 * recorded analytics, console captures what an action writes to the console, configFile turns JSON
 * into a temporary file URL, and locked checks a world button's lock. Tests run one at a time
 * because they all share this static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Code;
using Assets.Vendor.LORVARELGame.TLPIAB;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame;
using com.inmobi.monetization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's game on an Android phone with nothing held, and reads what it did.</summary>
static class Game {
  public static Main start(params string[] configUrls) {
    Application.platform = RuntimePlatform.Android;
    Application.isEditor = false;
    Physics2D.gravity = Vector2.zero;
    Time.timeScale = 1;
    Input.mouseButton = false;
    Input.acceleration = Vector3.zero;
    Input.setKey(KeyCode.Space, false);
    TLPIAB.supported = true;
    IMInterstitial.noFill = false;
    AppTrackerAndroid.videoFails = false;
    Vungle.watched = 30;
    return Scenes.start(configUrls);
  }

  /// <summary>
  /// This only works while the game's analytics client is a RecordingClient, or the cast throws.
  /// </summary>
  public static List<string> hits => ((RecordingClient) LORVARELGame.instance.analytics).hits;

  public static string console(Action action) {
    var was = Console.Out;
    var writer = new StringWriter();
    Console.SetOut(writer);
    // Console.Out is restored in finally, so the output of a throwing action is not lost to the
    // capture writer.
    try { action(); }
    finally { Console.SetOut(was); }
    return writer.ToString();
  }

  public static string configFile(string json) {
    var path = Path.GetTempFileName();
    File.WriteAllText(path, json);
    return "file://" + path;
  }

  /// <summary>
  /// A world counts as locked while the second child of its button is active.
  /// </summary>
  public static bool locked(int world) => Scenes.worldButton(world).transform.children[1].gameObject.activeSelf;
}
