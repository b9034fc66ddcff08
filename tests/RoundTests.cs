/*
 * Tests of a played round. Each test clicks a world button to enter its level, then advances
 * frames with Scenes.run, or with Scenes.playRound, which returns a summary starting with "won:
 * True" or "won: False". Worlds 2 and 3 are locked, so those tests first set Application.isEditor
 * and unlock through the watch-ads button. The cases are winning with Space held, losing by
 * falling or flipping over, camera shake on velocity jumps, the world plugin's push, touch
 * steering in advanced mode, and the editor-only keys.
 */
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using Xunit;

public class RoundTests {
  [Fact]
  public void aRoundWonAfterTheFinishDelayReportsItsCoinsAndUnlocksTheNextWorld() {
    Game.start();
    Assert.True(Game.locked(2));
    Engine.click(Scenes.worldButton(1));
    float finishedAt = 0, reportedAt = 0;
    // The times of the finish trigger and of the round report are recorded, and they are expected
    // to be 1 second apart, to one decimal place.
    Scenes.play.car.finishTrigger.subscribe(_ => finishedAt = Time.time);
    Scenes.play.finished.subscribe(_ => reportedAt = Time.time);
    Input.setKey(KeyCode.Space, true);
    var result = Scenes.playRound();
    Input.setKey(KeyCode.Space, false);

    Assert.StartsWith("won: True", result);
    // Space stays held for the whole round and is pressed only once, because setKey adds a key
    // press only when the key was up before, so one go press is counted.
    Assert.EndsWith("coins: 1, go presses: 1", result);
    Assert.Equal(1, reportedAt - finishedAt, 1);
    // Winning world 1 returns to the Empty level and unlocks world 2.
    Assert.Equal("Empty", Application.loadedLevelName);
    Assert.False(Game.locked(2));
    Assert.Equal(new[] { "screen World Select", "screen Play 1", "screen World Select" }, Game.hits);
  }

  [Fact]
  public void aCarFallingBelowTheDeathLineLosesWhileTheCameraStaysAboveTheBottomLine() {
    Game.start();
    Engine.click(Scenes.worldButton(1));
    // Game.start turned gravity off, so it is switched on only after entering the level, which
    // makes the car fall for 100 frames.
    Physics2D.gravity = new Vector2(0, -10);
    Scenes.run(100);
    Assert.True(Scenes.play.car.transform.position.y < -10);
    // The camera is expected to stay at a height of about 4 while the car is below -10.
    Assert.Equal(4, Scenes.play.camera.transform.position.y, 1);
    Assert.StartsWith("won: False", Scenes.playRound());
  }

  [Fact]
  public void anUpsideDownCarLosesOnlyWhilePlayingAndALostRoundCanNotBeWon() {
    Game.start();
    Engine.click(Scenes.worldButton(1));
    var reports = 0;
    Scenes.play.finished.subscribe(_ => reports++);
    var car = Scenes.play.car;
    // The car is flipped only when it reaches the finish, and the round still counts as won.
    car.finishTrigger.subscribe(_ => car.body.rotation = 180);
    Input.setKey(KeyCode.Space, true);
    Assert.StartsWith("won: True", Scenes.playRound());

    Engine.click(Scenes.worldButton(1));
    // Flipped before the round starts, the car loses. The finish trigger pushed later and another
    // 100 frames do not add a report, so there are 2 reports in all, one per round.
    Scenes.play.car.body.rotation = 180;
    Assert.StartsWith("won: False", Scenes.playRound());
    Scenes.play.car.finishTrigger.push(Unit._);
    Scenes.run(100);
    Input.setKey(KeyCode.Space, false);
    Assert.Equal(2, reports);
  }

  [Fact]
  public void aVelocityJumpShakesTheCameraUnlessAForceWasJustApplied() {
    Game.start();
    Engine.click(Scenes.worldButton(1));
    var shakes = 0;
    Scenes.play.onShake.subscribe(_ => shakes++);
    var body = Scenes.play.car.body;
    // After 2 frames, a jump of 20 in x velocity gives one shake.
    Scenes.run(2);
    body.velocity += new Vector2(20, 0);
    Scenes.run(1);
    Assert.Equal(1, shakes);

    // After gotForce, a jump 5 frames later does not shake, but another jump one frame after that
    // does.
    Scenes.play.gotForce();
    Scenes.run(5);
    body.velocity += new Vector2(20, 0);
    Scenes.run(1);
    Assert.Equal(1, shakes);
    body.velocity += new Vector2(20, 0);
    Scenes.run(1);
    Assert.Equal(2, shakes);
  }

  [Fact]
  public void theWorldsPluginPushesTheCarWithoutShakingTheCamera() {
    Game.start();
    Application.isEditor = true;
    Engine.click(Scenes.worldButton(2));
    Engine.click(Scenes.worldUnlock.watchAds.gameObject);
    var shakes = 0;
    Scenes.play.onShake.subscribe(_ => shakes++);
    // After 110 frames, the plugin's push should have set the velocity to exactly (3, 2) without
    // any shake.
    Scenes.run(110);
    Assert.Equal(new Vector2(3, 2), Scenes.play.car.body.velocity);
    Assert.Equal(0, shakes);
  }

  [Fact]
  public void inAdvancedModeTheLeftHalfOfTheScreenDrivesBack() {
    Game.start();
    Application.isEditor = true;
    Engine.click(Scenes.worldButton(3));
    Engine.click(Scenes.worldUnlock.watchAds.gameObject);
    Input.mouseButton = true;
    // An x of 100 is in the left half of the 1280-pixel screen width, so the car should drive
    // backwards; an x of 1200 is on the right and drives it forwards.
    Input.mousePosition = new Vector3(100, 300, 0);
    Scenes.run(10);
    Assert.True(Scenes.play.car.body.velocity.x < 0);
    Input.mousePosition = new Vector3(1200, 300, 0);
    Scenes.run(30);
    Assert.True(Scenes.play.car.body.velocity.x > 0);
  }

  [Fact]
  public void onlyInTheEditorATogglesGoAndSHoldsFastTime() {
    Game.start();
    Engine.click(Scenes.worldButton(1));
    foreach (var editor in new[] { false, true }) {
      // Outside the editor a tap on A leaves the car still, while in the editor it starts the car
      // moving.
      Application.isEditor = editor;
      Input.setKey(KeyCode.A, true);
      Scenes.run(1);
      Input.setKey(KeyCode.A, false);
      Scenes.run(10);
      Assert.Equal(editor, Scenes.play.car.body.velocity.x > 0);
    }
    // Holding S sets the time scale to 5, and releasing it sets it back to 1 after a frame.
    Input.setKey(KeyCode.S, true);
    Scenes.run(2);
    Assert.Equal(5, Time.timeScale);
    Input.setKey(KeyCode.S, false);
    Scenes.run(1);
    Assert.Equal(1, Time.timeScale);
  }

  [Fact]
  public void aLevelSceneWithoutLevelLogsItsError() {
    Game.start();
    Application.LoadLevel("Empty");
    // The Empty scene has no level, so init with null arguments logs an error that names the
    // scene.
    var log = Game.console(() => Scenes.play.init(null, null, Scenes.worlds[0], "1"));
    Assert.Contains("Error: Can't initialize level. Scene name: Empty", log);
  }
}
