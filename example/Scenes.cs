/*
 * Builds every scene of the game as code and drives it frame by frame, so a round can be played
 * without an editor. start registers the scene builders once, sets the configuration URLs, loads
 * scene 0, runs five frames and returns the one Main. buildMain lays out scene 1 and fills private
 * serialized fields by reflection. It also stores the screens and worlds in static fields, which
 * playRound and worldButton read later. Each level scene gets as many coins as its number.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.GamePlugins;
using Assets.Code.Utils;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part, as Unity's editor and player do it: the scenes with their objects and settings,
/// and the frames. Scene 1 holds three worlds; the third is locked behind an ad or its pack.
/// </summary>
public static class Scenes {
  /// <summary>
  /// Walks up from the base directory to the first directory that holds Game.csproj; the config
  /// path below is built from it.
  /// </summary>
  public static readonly string root = findRoot(AppContext.BaseDirectory);
  /// <summary>
  /// The default configuration, used when start gets no URLs.
  /// </summary>
  public static readonly string configUrl = "file://" + Path.Combine(root, "stubs", "config", "game.json");
  /// <summary>
  /// These fields are refilled each time scene 1 is built, so they always point at the latest
  /// scene's objects.
  /// </summary>
  public static WorldSelectScreen worldSelect;
  public static WorldUnlockScreen worldUnlock;
  public static PlayScreen play;
  public static WorldBinding[] worlds;
  /// <summary>
  /// Keeps register from adding the same scene builders again when start is called a second time.
  /// </summary>
  static bool registered;

  static string findRoot(string dir) => File.Exists(Path.Combine(dir, "Game.csproj")) ? dir : findRoot(Path.GetDirectoryName(dir));

  /// <summary>Starts the game anew from scene 0 with the configuration at these URLs.</summary>
  public static Main start(params string[] configUrls) {
    if (!registered) register();
    registered = true;
    Engine.quit();
    // An empty argument list falls back to configUrl, so start() reads stubs/config/game.json.
    LORVARELGame.configurationUrls = configUrls.Length > 0 ? configUrls : new[] { configUrl };
    Application.LoadLevel(0);
    run(5);
    // Single throws unless the five frames leave exactly one Main.
    return Object.FindObjectsOfType<Main>().Single();
  }

  /// <summary>
  /// Zero or a negative count runs no frame.
  /// </summary>
  public static void run(int frames) {
    for (var i = 0; i < frames; i++) Engine.frame();
  }

  /// <summary>Frames until the round ends; its result.</summary>
  public static string playRound(int maxFrames = 3000) {
    // result stays null until the play screen's finished stream pushes, which also ends the loop
    // below.
    string result = null;
    // r._1 is whether the round was won, r._2 its seconds to two places (12.3456 prints as 12.35),
    // r._3 its coins and r._4 its go presses.
    play.finished.subscribe(r => result = $"won: {r._1}, seconds: {r._2:F2}, coins: {r._3}, go presses: {r._4}");
    // Stops at the first result or after maxFrames; a round that never ends returns null.
    for (var i = 0; i < maxFrames && result == null; i++) Engine.frame();
    return result;
  }

  /// <summary>
  /// Picks the WorldButton whose first Text reads the number, which setIndex writes; worldButton(3)
  /// matches the label "3". First throws when no button matches.
  /// </summary>
  public static GameObject worldButton(int number) =>
    worldSelect.GetComponentsInChildren<WorldButton>().First(b => b.GetComponentsInChildren<Text>()[0].text == number.ToString()).gameObject;

  static void register() {
    // Scene indexes: 0 is the loader, 1 the menu, 2 an empty scene and 3 to 5 the levels.
    Engine.scene(0, "Loader", () => new GameObject("Loader").AddComponent<LoadScene>());
    Engine.scene(1, "Main", buildMain);
    Engine.scene(2, "Empty", () => {});
    for (var i = 1; i <= 3; i++) {
      // A copy per pass, because a lambda that captured i would see its final value, 4, in every
      // level.
      var coins = i;
      // Level i gets i coins, and its name matches the levelScene set in buildMain.
      Engine.scene(2 + i, "Level " + i, () => buildLevel(coins));
    }
  }

  static void buildMain() {
    var main = new GameObject("Main");
    var camera = child(main, "Camera").AddComponent<Camera>();
    camera.transform.position = new Vector3(0, 0, -10);
    // Three worlds whose levelScene names match the scenes registered above. The colours move with
    // i; world 3 gets (1, 0, 0.5).
    worlds = Enumerable.Range(1, 3).Select(i => {
      var w = child(main, "World " + i).AddComponent<WorldBinding>();
      w.levelScene = "Level " + i;
      w.playIcon = new Sprite();
      w.cameraY = 2;
      w.finishColor = w.levelButtonColor = new Color(i / 3f, 1 - i / 3f, 0.5f);
      w.levelButtonOulineColor = new Color(0, 0, i / 3f);
      return w;
    }).ToArray();
    // Only world 2 gets a plugin, and only world 3 has an SKU. That makes it the one world whose
    // WorldModel holds PurchaseInfo.
    worlds[1].gameObject.AddComponent<WindPlugin>();
    worlds[2].advancedMode = true;
    worlds[2].sku = "world_3";

    worldSelect = screen<WorldSelectScreen>(main, "World Select");
    var grid = child(worldSelect.gameObject, "Grid");
    // A single template button is put under the grid; the screen receives it through the grid and
    // button fields.
    var button = child(grid, "World Button").AddComponent<WorldButton>();
    set(button, "label", child(button.gameObject, "Label").AddComponent<Text>());
    set(button, "lockIcon", child(button.gameObject, "Lock"));
    set(worldSelect, "grid", grid);
    set(worldSelect, "button", button);
    worldSelect.buyAll = child(worldSelect.gameObject, "Buy All").AddComponent<UIClickForwarder>();

    worldUnlock = screen<WorldUnlockScreen>(main, "World Unlock");
    worldUnlock.watchAds = child(worldUnlock.gameObject, "Watch Ads").AddComponent<UIClickForwarder>();
    worldUnlock.buyPack = child(worldUnlock.gameObject, "Buy Pack").AddComponent<UIClickForwarder>();
    worldUnlock.buyAll = child(worldUnlock.gameObject, "Buy All").AddComponent<UIClickForwarder>();
    // The price texts sit under their buy buttons; Program reads packPrice after the locked world
    // is clicked.
    worldUnlock.packPrice = child(worldUnlock.buyPack.gameObject, "Price").AddComponent<Text>();
    worldUnlock.allPrice = child(worldUnlock.buyAll.gameObject, "Price").AddComponent<Text>();

    play = screen<PlayScreen>(main, "Play");
    play.camera = camera;
    var go = child(play.gameObject, "Go");
    go.AddComponent<RectTransform>();
    // Makes the Go object pulse through its Update.
    go.AddComponent<SinusoidScale>();
    set(play, "goButtonImage", go.AddComponent<Image>());
    set(play, "carDriveAudio", play.gameObject.AddComponent<AudioSource>());
    set(play, "coinAudio", new Audio { clip = new AudioClip() });

    // The car is never placed in scene 1; Main gets it as carPrefab.
    var car = Engine.asset(new GameObject("Car"));
    var body = car.AddComponent<Rigidbody2D>();
    car.AddComponent<Collider2D>();
    car.AddComponent<Trigger2D>();
    var baseCar = car.AddComponent<BaseCar>();
    baseCar.body = body;
    set(baseCar, "bodyRenderer", child(car, "Body").AddComponent<SpriteRenderer>());
    set(baseCar, "wheelRenderer", child(car, "Wheel").AddComponent<SpriteRenderer>());

    // Main is added last, once every object it is handed exists.
    var start = main.AddComponent<Main>();
    set(start, "worldSelect", worldSelect);
    set(start, "worldUnlock", worldUnlock);
    set(start, "play", play);
    set(start, "carPrefab", baseCar);
    set(start, "carSprites", new CarSprites { body = new Sprite(), wheel = new Sprite() });
  }

  /// <summary>The road runs right from the start: coins every ten units, the finish at 60.</summary>
  static void buildLevel(int coins) {
    var level = new GameObject("Level").AddComponent<Level>();
    // The car starts at (0, 1), as the finish and coins do, so it meets them by driving right.
    level.bottomLineZ = -2;
    child(level.gameObject, "Start Position").transform.localPosition = new Vector3(0, 1, 0);
    // The finish stands 40 units tall, so a car that is bouncing or gusted upward still crosses
    // it.
    var finish = trigger(level, "Finish", 60, Tag.FINISH);
    finish.size = new Vector2(1, 40);
    finish.gameObject.AddComponent<SpriteRenderer>();
    // Coins at x = 10, 20, ...; level 3 has them at 10, 20 and 30, all before the finish at 60.
    for (var i = 1; i <= coins; i++) trigger(level, "Coin", 10 * i, Tag.COIN);
  }

  static Collider2D trigger(Level level, string name, float x, string tag) {
    var go = child(level.gameObject, name);
    go.tag = tag;
    go.transform.localPosition = new Vector3(x, 1, 0);
    var collider = go.AddComponent<Collider2D>();
    collider.isTrigger = true;
    return collider;
  }

  /// <summary>Screens wait inactive until the start shows them.</summary>
  static T screen<T>(GameObject main, string name) where T : Component {
    var go = child(main, name);
    // Deactivated before the component is added; Main.show activates one screen at a time.
    go.SetActive(false);
    return go.AddComponent<T>();
  }

  static GameObject child(GameObject parent, string name) {
    var go = new GameObject(name);
    // Passing false keeps the child's local position, rather than its world position, across the
    // reparenting.
    go.transform.SetParent(parent.transform, false);
    return go;
  }

  /// <summary>A serialized field, as the editor sets it.</summary>
  static void set(object target, string field, object value) =>
    target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
