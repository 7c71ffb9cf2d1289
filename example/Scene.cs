// The console host's scene: the game's objects built in code as the engine's scene would hold them,
// their public fields set as the editor's inspector would, the few animation clips that the
// scripts' results rest on, and the typed commands turned into the engine's events.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 28: Equal to Engine.fixedStep, so each frame runs one fixed step at a time scale of 1 and none
/// at a time scale of 0.
/// </summary>
public class Scene {
	public const float frameLength = 0.02f;
	public SwingScript swing;
	public BatScript bat;
	public GameObject pauseButton;

	/// <summary>
	/// Engine.Reset must come first: it empties the scene, coroutines, axes and loaded prefs, and
	/// clears Animator.onPlay, so the hook is set after it.
	/// </summary>
	public Scene (string dataPath) {
		Engine.Reset();
		// PlayerPrefs reads its file from this folder when first asked, as BatScript.Start does on
		// the first frame.
		Application.persistentDataPath = dataPath;
		Screen.width = 1136;
		Screen.height = 640;
		Animator.onPlay = PlayClip;

		// Interface: one UI pixel a unit through the UI camera.
		GameObject ui = new GameObject("UI Root");
		GameObject uiCamera = Make("UI Camera", ui, 0, 0);
		uiCamera.AddComponent<Camera>().orthographicSize = 320;
		uiCamera.AddComponent<UICamera>();
		UILabel ballsLabel = Label("Balls", ui, -500, 280);
		pauseButton = Make("Pause Button", ui, 520, 280);
		pauseButton.AddComponent<RestartButton>();
		// With orthographic size 320 on a 640-pixel screen, one UI unit is one pixel and the UI
		// origin is screen (568, 320), so this box spans x 1048 to 1128 and y 560 to 640; tap 1088
		// 600 lands on it.
		pauseButton.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		GameObject pauseMenu = Make("Pause Menu", ui, 0, 0);
		Hue(Label("Paused", pauseMenu, 0, 100).gameObject.AddComponent<HSVObjectTimeScaleIndependent>());
		pauseMenu.SetActive(false);
		GameObject gameOverMenu = Make("Game Over Menu", ui, 0, 0);
		UILabel recordLabel = Label("Record", gameOverMenu, 0, 0);
		UILabel newRecord = Label("New Record", gameOverMenu, 0, 100);
		Hue(newRecord.gameObject.AddComponent<HSVObjects>());
		gameOverMenu.SetActive(false);
		Label("Title", ui, 0, 200).gameObject.AddComponent<SinWaveScript>().iPadOffset = 40;
		GameObject viewport = Make("Viewport Camera", null, 0, 0);
		viewport.AddComponent<Camera>();
		UIViewport port = viewport.AddComponent<UIViewport>();
		// The corners span 8.875 by 5 units, the same 1.775 ratio as the 1136 by 640 screen.
		port.topLeft = Make("Viewport Top Left", null, 0, 5).transform;
		port.bottomRight = Make("Viewport Bottom Right", null, 8.875f, 0).transform;

		// Background.
		GameObject mainCamera = Make("Main Camera", null, 0, 0);
		mainCamera.transform.position = new Vector3(0, 0, -10);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<iPadCameraAdjustment>().background = Make("Background", null, 0, 0).transform;
		GameObject spaceCamera = Make("Space Camera", null, 0, 0);
		spaceCamera.AddComponent<Camera>();
		spaceCamera.AddComponent<SpaceCameraScript>();
		for (int i = 0; i < 3; i++) {
			GameObject star = Make("Star", null, 15 - 8 * i, 2 - 2 * i);
			star.AddComponent<SpriteRenderer>();
			star.AddComponent<Animator>();
			star.AddComponent<StarFieldScript>();
		}
		RotateAroundScript satellite = Make("Satellite", null, 6, -20).AddComponent<RotateAroundScript>();
		satellite.parent = Make("Planet", null, 0, -20).transform;
		satellite.axis = new Vector3(0, 1, 0);
		// The axis command writes this key, and the value holds between commands, since Frame
		// clears keys and touches but not axes.
		satellite.inputAxis = "Horizontal";

		// Play.
		GameObject pivot = Make("Swing", null, -6, 0);
		pivot.AddComponent<AudioSource>();
		swing = pivot.AddComponent<SwingScript>();
		// Local to the pivot at (-6, 0), so the bat sits at world (-5, 0).
		GameObject batObject = Make("Bat", pivot, 1, 0);
		batObject.AddComponent<BoxCollider>().size = new Vector3(1, 3, 3);
		bat = batObject.AddComponent<BatScript>();
		bat.swing = swing;
		bat.scoreLabel = Label("Score", ui, 0, 280);
		bat.recordLabel = recordLabel;
		bat.newRecord = newRecord.gameObject;
		bat.pauseMenu = pauseMenu;
		bat.gameOverMenu = gameOverMenu;
		swing.bat = batObject.transform;
		swing.swingSound = new AudioClip { name = "swing" };
		swing.pitchSound = new AudioClip { name = "pitch" };
		swing.gameOverSound = new AudioClip { name = "game over" };
		swing.gameOverBadSound = new AudioClip { name = "bad game over" };
		swing.balls = ballsLabel;
		swing.playerModel = Make("Player", null, -7, 0).AddComponent<Animator>();
		// Out of the scene list, so it gets no frames or lookups, while the copies Instantiate
		// makes join the scene; the rings and UFOs share this one template.
		Transform particles = Engine.Prefab(new GameObject("Particles")).transform;
		swing.rings = new Transform[3];
		for (int i = 0; i < 3; i++) {
			GameObject ring = Make("Ring " + i, null, 6, 3 - 3 * i);
			// Rings start invisible and unhittable; the NewRing clip in PlayClip turns both on,
			// and Status shows ring only while the collider is on.
			ring.transform.localScale = Vector3.zero;
			ring.AddComponent<BoxCollider>().enabled = false;
			ring.AddComponent<Animator>();
			ring.AddComponent<Renderer>().material.color = new Color(1, 0.8f, 0, 1);
			Hue(ring.AddComponent<HSVMaterial>()).enabled = false;
			RingScript ringScript = ring.AddComponent<RingScript>();
			ringScript.particleEffect = particles;
			ringScript.ringNo = i;
			Make("Ring Model", ring, 0, 0);
			Make("Mirror Spot", ring, -2, 0);
			swing.rings[i] = ring.transform;
		}
		GameObject ball = Make("Ball", null, 4, 0);
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Collider>();
		ball.AddComponent<BallScript>();
		ball.SetActive(false);
		swing.ball = ball.transform;

		// Prefabs, kept out of the scene.
		GameObject bonusBall = new GameObject("Bonus Ball");
		Make("Bonus", bonusBall, 0, 0).AddComponent<BonusScript>();
		swing.bonusBallPrefab = Engine.Prefab(bonusBall).transform;
		GameObject ufo = new GameObject("UFO");
		ufo.AddComponent<AudioSource>();
		ufo.AddComponent<Animator>();
		ufo.AddComponent<Collider>();
		UFOScript ufoScript = ufo.AddComponent<UFOScript>();
		GameObject model = Make("UFO Model", ufo, 0, 0);
		model.AddComponent<Renderer>();
		model.AddComponent<Animator>();
		ufoScript.model = model.transform;
		ufoScript.hit = new AudioClip { name = "ufo hit" };
		ufoScript.die = new AudioClip { name = "ufo die" };
		ufoScript.move = new AudioClip { name = "ufo move" };
		ufoScript.appear = new AudioClip { name = "ufo appear" };
		ufoScript.particleEffect = ufoScript.endParticleEffect = ufoScript.androidEndParticleEffect = particles;
		swing.ufoPrefab = Engine.Prefab(ufo).transform;
		// SwingScript looks the bomb up on the object that holds the row.
		swing.bombPrefab = Engine.Prefab(new GameObject("Bomb")).AddComponent<BombScript>().transform;
		swing.mirrorPrefab = Engine.Prefab(new GameObject("Mirror")).AddComponent<MirrorScript>().transform;
	}

	static GameObject Make (string name, GameObject parent, float x, float y) {
		GameObject go = new GameObject(name);
		// The parent goes first because its setter keeps the world position; the other order would
		// make x and y world coordinates.
		go.transform.parent = parent == null ? null : parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static UILabel Label (string name, GameObject parent, float x, float y) {
		return Make(name, parent, x, y).AddComponent<UILabel>();
	}

	/// <summary>
	/// Dynamic lets one helper fill these fields on three unrelated HSV types; a type lacking one
	/// of the fields fails only at run time.
	/// </summary>
	static dynamic Hue (dynamic hsv) {
		hsv.m_hueShiftSpeed = 90f;
		hsv.m_alpha = 0.8f;
		hsv.m_saturation = 1f;
		hsv.m_value = 1f;
		return hsv;
	}

	// The engine's animation clips, only where a script's result rests on them.
	static void PlayClip (Animator animator) {
		if (animator.state == "NewRing") {
			animator.collider.enabled = true;
			animator.transform.localScale = new Vector3(1, 1, 1);
		} else if (animator.state == "RingHit") {
			animator.collider.enabled = false;
			// Run on the RingScript, so Frame drops it if the ring object goes inactive.
			animator.GetComponent<RingScript>().StartCoroutine(Shrink(animator));
		} else if (animator.state == "bonusParentExpire") {
			animator.gameObject.SetActive(false);
		}
	}

	static IEnumerator Shrink (Animator ring) {
		// StartCoroutine runs up to this yield at once, so shrinking begins on the next frame.
		yield return null;
		// Ends when another state is played or the scale reaches 0; at 2 a second, a full-size
		// ring takes about 25 frames of 0.02 s.
		while (ring.state == "RingHit" && ring.transform.localScale.z > 0) {
			float scale = Math.Max(0, ring.transform.localScale.z - 2 * Time.deltaTime);
			ring.transform.localScale = new Vector3(scale, scale, scale);
			yield return null;
		}
	}

	public void Run (float seconds) {
		// Frame scales each real-length frame by the time scale; 0.1 s gives 5 frames, and a wait
		// of 1 gives 50.
		for (int i = 0; i < Math.Round(seconds / frameLength); i++) Engine.Frame(frameLength);
	}

	// Delivers one typed command as the event it stands for (wait runs its frames); returns what is
	// wrong, or null.
	public string Command (string line) {
		// Empty entries are dropped, so a blank line makes words[0] throw, which is reported as a
		// bad command.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Searches active objects only; the last match is the one most recently added to the scene
		// list.
		BallScript ball = Object.FindObjectsOfType<BallScript>().LastOrDefault();
		try {
			switch (words[0]) {
			case "swing":
				// Frame clears keysDown at its end, so the press lasts for one frame only.
				Input.keysDown.Add(KeyCode.Space);
				break;
			case "tap":
				Input.touchList.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(Number(words[1]), Number(words[2])) });
				break;
			case "axis":
				Input.axes["Horizontal"] = Number(words[1]);
				break;
			case "hit":
				// Parsed before the ball check, so a bad row index is reported as a bad command
				// first.
				Transform row = swing.rings[int.Parse(words[1])];
				if (ball == null) return "no ball in play";
				// At the bat's x and the row's height, the ball is nearest this row for
				// BatScript.OnCollisionEnter; hit 2 puts it at (-5, -3).
				ball.transform.position = new Vector3(swing.bat.position.x, row.position.y, 0);
				bat.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = ball.collider });
				break;
			case "ring":
				Transform ring = swing.rings[int.Parse(words[1])];
				// The collider is turned on by the ring's NewRing clip and off by its RingHit
				// clip, so a ring that has not yet been shown or has already been hit is refused.
				if (ball == null || !ring.collider.enabled) return "no ball in play, or ring " + words[1] + " is not live";
				ring.gameObject.SendMessage("OnTriggerEnter", ball.collider);
				break;
			case "ufo":
				UFOScript ufo = Object.FindObjectsOfType<UFOScript>().LastOrDefault(u => u.collider.enabled);
				if (ball == null || ufo == null) return "no ball in play, or no UFO";
				ufo.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = ball.collider });
				break;
			case "pause":
				pauseButton.SendMessage("OnClick");
				break;
			case "continue":
				swing.Continue(int.Parse(words[1]));
				break;
			case "share":
				swing.ShareScore();
				break;
			case "leaderboard":
				swing.ShowGameCenter();
				break;
			case "wait":
				// Runs its own frames, so the console loop adds none after a wait.
				Run(Number(words[1]));
				break;
			default:
				return "unknown command: " + line;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			return "bad command: " + line;
		}
		return null;
	}

	static float Number (string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	public string Status () {
		string[] rows = new string[3];
		for (int i = 0; i < 3; i++) {
			Transform holder = swing.rowState[i];
			// A live ring shows as ring, an empty holder or the ring itself as a dash, and any
			// other holder by the component it carries.
			rows[i] = swing.rings[i].collider.enabled ? "ring" : holder == null || holder == swing.rings[i] ? "-"
				: holder.GetComponent<UFOScript>() != null ? "UFO" : holder.GetComponent<BombScript>() != null ? "bomb" : "bonus ball";
			if (swing.obstacles[i] != null) rows[i] += "+mirror";
		}
		// Game over is checked first, so it wins if both menus are open.
		string menu = bat.gameOverMenu.activeSelf ? "game over, record " + bat.recordLabel.text + (bat.newRecord.activeSelf ? " (new)" : "")
			: bat.pauseMenu.activeSelf ? "pause" : "none";
		return "balls " + swing.balls.text + " | score " + bat.scoreLabel.text + " | combo " + BatScript.combo
			+ " | rows " + string.Join(", ", rows) + " | time scale " + Time.timeScale + " | menu " + menu;
	}
}
