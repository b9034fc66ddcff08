/*
 * Runs one level of play. After init resets the flag, the next Update runs initialize; until then
 * both Update and FixedUpdate do nothing. FixedUpdate reads touch, key and tilt input, drives the
 * car's physics and starts a camera shake on sudden velocity changes. Update smooths the camera
 * toward a point ahead of the car and checks for falling or losing. The car's finish and coin
 * triggers feed finish and the coin count, and both endings pass through levelEnded, which pushes
 * the result to finished at most once per initialize, because state only leaves PLAYING once.
 */
using System;
using Assets.Code;
using Assets.Code.GamePlugins;
using Assets.Code.Utils;
using Assets.Vendor.LORVARELGame.LORVARELAds;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Code {
	public class PlayScreen : Screen {
        public static PlayScreen instance;

		/// <summary>
		/// The camera target's y is kept at least this far above level.bottomLineZ.
		/// </summary>
		private const float MIN_CAMERA_Y = 4;
		/// <summary>
		/// The car counts as lost once its y drops below level.bottomLineZ plus this value.
		/// </summary>
		private const float DEATH_Y = -20;

		[SerializeField] private Image goButtonImage;

		[SerializeField] private float cameraSpeedZoom = 1f;
		[SerializeField] private float cameraZoomChangeSpeed = 5f;
		[SerializeField] private float cameraMoveChangeSpeed = 5f;

		public new Camera camera;

		[NonSerialized] public BaseCar car;

		enum PlayState { PLAYING, FINISHED, LOST, WON };
		PlayState state;

		private float initialCameraZ;

		/// <summary>
		/// Result tuple: won flag, seconds since start, coins collected, and how many times go
		/// changed from released to pressed.
		/// </summary>
		private readonly Subject<Tpl<bool, float, int, int>> _finished = new Subject<Tpl<bool, float, int, int>>();
		public Observable<Tpl<bool, float, int, int>> finished { get { return _finished;  } }
		[SerializeField] private float finishDelaySeconds = 1f;
		[SerializeField] private float cameraShakeMagnitude = 0.2f;
		[SerializeField] private float cameraShakeThreshold = 10;

		// Coins
		private int coins;
		[SerializeField] private Audio coinAudio;
		[SerializeField] private AudioSource carDriveAudio;
		private float lastMoveTime;
		private float shakeSeconds;

		private Vector2 prevVelocity;
		private float startTime;

		private bool prevGoForward;
		private int clickedGoTimes;

		private GameObject levelGO;
		private Level level;
		private bool initialized;
		private bool toggledGoButton;
		/// <summary>
		/// Counts down once per physics step, and shake detection runs only while it is negative;
		/// gotForce sets it to 5.
		/// </summary>
		private int pauseShake;
		private bool advancedMode;
		private BaseCar carPrefab;
		private CarSprites carSprites;
		private WorldBinding world;

		public Subject<Unit> onShake;

		public override bool useBackground { get { return false; } }
		public override bool recordInHistory { get { return false; } }

		public override void afterAwake() {
            instance = this;
            camera.transparencySortMode = TransparencySortMode.Orthographic;
            initialCameraZ = camera.transform.position.z;
            // Applies the play-button layout once configuration loads, and any exception is logged
            // as a warning instead of thrown. Position is -900 times right/top, e.g. right 0.1
            // gives x -90, and scale s also multiplies the SinusoidScale range so the pulse keeps
            // the new size.
            LORVARELGame.instance.configuration.onSuccess(config => {
                F.doTry(() => {
                	var playBtnConfig = config.underlying.getSubConfig("game.play-button-pos-new");

                	var rt = goButtonImage.GetComponent<RectTransform>();
                    rt.anchoredPosition = new Vector2(-900 * playBtnConfig.getFloat("right"), -900 * playBtnConfig.getFloat("top"));
	                playBtnConfig.optFloat("scale").each(s => {
		                rt.localScale = Vector3.one * s;
		                F.opt(goButtonImage.GetComponent<SinusoidScale>()).each(c => {
		                	c.from *= s;
		                	c.to *= s;
		                });
	                });
                }).exception.each(Log.warn);
            });
		}

		/// <summary>
		/// In basic mode a press anywhere means go; in advanced mode only a press on the right half
		/// does.
		/// </summary>
		private bool goForwardTouching() {
			if (!advancedMode) {
				return Input.GetMouseButton(0);
			}
			return Input.GetMouseButton(0) && Input.mousePosition.x > UnityEngine.Screen.width / 2f;
		}
        /// <summary>
        /// A press exactly on the center line counts as neither forward nor back.
        /// </summary>
        private bool goBackTouching() {
        	return Input.GetMouseButton(0) && Input.mousePosition.x < UnityEngine.Screen.width / 2f;
        }

		// used for physics calculations (if you need accurate physics)
		internal void FixedUpdate() {
			if (!initialized) return;

			bool goForward = goForwardTouching();
			goForward |= Input.GetKey(KeyCode.JoystickButton0);
			goForward |= Input.GetKey(KeyCode.RightArrow);
			goForward |= Input.GetKey(KeyCode.Space);

			// In the editor, debug builds and Windows players, the A-key toggle set in Update
			// holds go on.
			if (Application.isEditor || Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsPlayer) {
				goForward |= toggledGoButton;
			}

			bool goBack = false;
			if (advancedMode) {
				goBack = goBackTouching();
				goBack |= Input.GetKey(KeyCode.JoystickButton1);
				goBack |= Input.GetKey(KeyCode.LeftArrow);
			}

			// Device tilt is negated before it reaches the car.
			car.updatePhysics(goForward, goBack, Input.acceleration.x * -1);

			// Counting only the change to pressed makes clickedGoTimes count presses, not frames
			// held.
			if (prevGoForward != goForward) {
				prevGoForward = goForward;
				if (goForward) clickedGoTimes++;
			}

			var velocity = car.body.velocity.magnitude;
			// Pitch is 0.8 when idle and rises 0.05 per unit of speed while go is held, e.g. speed
			// 10 gives 1.3.
			carDriveAudio.pitch = 0.8f + (goForward ? velocity * 0.05f : 0f);

			var velocity2D = car.body.velocity;
            // A velocity change between two physics steps larger than the threshold (default 10)
            // counts as an impact: shake for 0.5 s of frame time and notify onShake subscribers.
            if (pauseShake < 0 && (prevVelocity - velocity2D).magnitude > cameraShakeThreshold) {
                shakeSeconds = 0.5f;
                onShake.push(Unit._);
            }

            pauseShake--;

			prevVelocity = velocity2D;
        }

		// Update will be called each frame & we don't need high precision, so we control the camera here.
		internal void Update() {
			// The first frame after init only runs initialize and skips camera work.
			if (!initialized) {
				initialize();
				return;
			}

			// Debug keys: A toggles a held go, and holding S runs time at 5x, or 10x with left
			// shift, until S is released.
			if (Application.isEditor || Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsPlayer) {
				if (Input.GetKeyDown(KeyCode.A))
					toggledGoButton = !toggledGoButton;
				if (Input.GetKeyDown(KeyCode.S))
					Time.timeScale = 5 + (Input.GetKey(KeyCode.LeftShift) ? 5 : 0);
				if (Input.GetKeyUp(KeyCode.S))
					Time.timeScale = 1;
			}

			var carPos = car.body.transform.position;

			// Camera centered on the car and moved backwards depending on velocity.
			float targetCameraZoom = initialCameraZ - cameraSpeedZoom * car.body.velocity.magnitude;
			// The camera pulls back with speed, e.g. initial z -10, zoom factor 1 and speed 5 give
			// target z -15.
			Vector3 targetCameraPos = new Vector3(carPos.x, carPos.y, targetCameraZoom);
			if (targetCameraPos.y < MIN_CAMERA_Y + level.bottomLineZ)
				targetCameraPos.y = MIN_CAMERA_Y + level.bottomLineZ;
			// Move a bit ahead
			targetCameraPos.x += 7;
			// The world's vertical offset is added after the floor clamp, so it also shifts a
			// clamped target.
			targetCameraPos.y += world.cameraY;

            // Camera shake
            if (shakeSeconds > 0) {
                shakeSeconds -= Time.deltaTime;
                // A random unit-sphere offset jitters z as well as x and y.
                targetCameraPos += Random.onUnitSphere * cameraShakeMagnitude;
            }

            // Smoothing
            Vector3 c = camera.transform.position;
			// Each frame covers the fraction deltaTime times speed of the remaining gap, e.g.
			// about 8% at 60 fps with speed 5.
			camera.transform.position = new Vector3(
				Mathf.Lerp(c.x, targetCameraPos.x, Time.deltaTime * cameraMoveChangeSpeed), 
				Mathf.Lerp(c.y, targetCameraPos.y, Time.deltaTime * cameraMoveChangeSpeed),
				Mathf.Lerp(c.z, targetCameraPos.z, Time.deltaTime * cameraZoomChangeSpeed)
			);

			// Both a fall and the car's own lost flag go through lose, which ignores repeats.
			if (carPos.y < DEATH_Y + level.bottomLineZ) lose();
			if (car.lost) lose();
		}

		private void initialize() {
			// Set first so Update does not call this again on later frames.
			initialized = true;

			carDriveAudio.Play();

			// Create & set the car & its sprites
			levelGO = GameObject.Find("Level");

			GameObject startPosition = GameObject.Find("Level/Start Position");
			if(levelGO == null || startPosition == null) {
				Debug.LogError("Can't initialize level. Scene name: " + Application.loadedLevelName);
				return;
			}
			level = levelGO.GetComponent<Level>();

			// Created before the plugins below are initialized, so they can subscribe to the new
			// subject.
			onShake = new Subject<Unit>();
			
			// Midgame interstitials run from here until levelEnded stops them.
			LORVARELGame.instance.ads.pureValue.each(ads => ads.startMidgameInterstitials());

			prevGoForward = false;
			clickedGoTimes = 0;

			// Sprites
			this.goButtonImage.sprite = world.playIcon;

			// Reset state
			coins = 0;
			toggledGoButton = false;

			startTime = Time.time;
			state = PlayState.PLAYING;

			// Car creation
            car = Instantiate(carPrefab);
            // The car starts at the marker's x and y with z taken from world.carZ.
            car.transform.position = startPosition.transform.position.with3(z: F.some(world.carZ));
			car.addSprites(carSprites);
			car.init(true);
			startPosition.SetActive(false);

			// Camera initial position
			camera.transform.position = startPosition.transform.position.with3(z: F.some(initialCameraZ));

			// A collected coin is deactivated so it cannot trigger again, then counted with a
			// sound.
			car.finishTrigger.subscribe(_ => finish());
			car.coinTrigger.subscribe(c => {
				c.gameObject.SetActive(false);
				coins++;
				AudioPlayer.play(coinAudio);
			});

			prevVelocity = Vector2.zero;

			var finishObject = GameObject.Find("Level/Finish");
			if (finishObject != null) {
				// The finish object's local z is set to 0.1 and its sprites take the world's
				// finish color.
				finishObject.transform.localPosition = finishObject.transform.localPosition.with3(z: new Option<float>(0.1f));
				foreach (var sr in finishObject.GetComponentsInChildren<SpriteRenderer>()) 
					sr.color = world.finishColor;
			}

			// Interpolate rigidbody graph positions in FixedUpdate
			foreach(var rigidbody in GameObject.FindObjectsOfType<Rigidbody2D>()) {
				rigidbody.interpolation = RigidbodyInterpolation2D.Interpolate;
			}
			
			// Plugins run last, so they see the car, the level and onShake already set up.
			foreach (BaseGamePlugin plugin in world.gameObject.GetComponents<BaseGamePlugin>()) {
				plugin.init(world, this);
			}
		}

		public override void disable() {
			Application.LoadLevel("Empty");
		}
		
		private void lose() {
			if (state != PlayState.PLAYING) return;

			state = PlayState.LOST;
			levelEnded(false);
		}

		/// <summary>
		/// FINISHED makes lose ignore falls during the delay; only after finishDelaySeconds does
		/// the level become WON.
		/// </summary>
		private void finish() {
			if (state != PlayState.PLAYING) return;

			state = PlayState.FINISHED;

			ASync.WithDelay(finishDelaySeconds, this, () => {
				state = PlayState.WON;
				levelEnded(true);
			});
		}

		private void levelEnded(bool won) {
			carDriveAudio.Stop();

			LORVARELGame.instance.ads.pureValue.each(ads => ads.stopMidgameInterstitials());

			// For a win, the elapsed time includes the finish delay.
			_finished.push(F.t(won, Time.time - startTime, coins, clickedGoTimes));
		}

		/// <summary>
		/// Stores the level's inputs and calls Update directly; because initialized is false,
		/// initialize runs at once. The label becomes part of the analytics name.
		/// </summary>
		public PlayScreen init(BaseCar carPrefab, CarSprites carSprites, WorldBinding world, string label) {
			initialized = false;
			nameSuffix = label;
			this.carPrefab = carPrefab;
			this.carSprites = carSprites;
			this.world = world;
			advancedMode = world.advancedMode;
			Update();
			return this;
		}

		/// <summary>
		/// Suppresses shake detection for the next six physics steps: values 5 to 0 are skipped,
		/// and checks resume at -1.
		/// </summary>
		public void gotForce() {
			pauseShake = 5;
		}

		public bool shakeIsPaused() {
			return pauseShake >= 0;
		}
	}
}
