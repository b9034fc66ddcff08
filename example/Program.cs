using System;
using Assets.Vendor.LORVARELGame.TLPIAB;
using UnityEngine;

// Plays as a person would on an Android phone: a world won, a locked world unlocked by an ad, and
// that round lost by tilting the phone over.
Application.platform = RuntimePlatform.Android;
TLPIAB.setPrice("world_3", "$0.99");
Scenes.start();

Console.WriteLine("> click world 1 and hold go");
Engine.click(Scenes.worldButton(1));
Input.setKey(KeyCode.Space, true);
Console.WriteLine("finished: " + Scenes.playRound());
Input.setKey(KeyCode.Space, false);
Scenes.run(2);

Console.WriteLine("> click world 3, which is locked");
Engine.click(Scenes.worldButton(3));
Scenes.run(2);
Console.WriteLine($"pack price: {Scenes.worldUnlock.packPrice.text}; watch-ad shown: {Scenes.worldUnlock.watchAds.gameObject.activeSelf}");
Console.WriteLine("> watch the ad, then tilt the phone over");
Engine.click(Scenes.worldUnlock.watchAds.gameObject);
Input.acceleration = new Vector3(-1, 0, 0);
Console.WriteLine("finished: " + Scenes.playRound());
