/*
 * Plays the game's scene in xunit tests. Each test drives the scene with Run, given a span of
 * seconds, and with Command, which feeds input such as swings, taps, hits, ring passes and menu
 * choices. It then checks labels, animator states, colours, time scale, saved prefs and console
 * output. xunit builds a new GameTests for every test, so each test gets a fresh scene and data
 * folder. Static state such as Time.timeScale, BatScript's scores, Screen size, Console.Out and
 * the random generator is shared, so parallel runs are turned off below.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the console host's scene, with PlayerPrefs and screenshots in a folder of its own.
public class GameTests {
	readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
	Scene scene;

	public GameTests () {
		scene = new Scene(data);
		// Draws made after this, during Run and Command, follow seed 7 and repeat from run to run;
		// any made while the scene above was built do not.
		UnityEngine.Random.seed = 7;
	}

	/// <summary>
	/// Gives the index of the first ring whose collider is on, or -1 if none is; the tests expect
	/// exactly one live ring.
	/// </summary>
	int LiveRow () => Array.FindIndex(scene.swing.rings, ring => ring.collider.enabled);
	/// <summary>
	/// The tests treat the last BallScript found as the ball most recently pitched.
	/// </summary>
	static BallScript LiveBall () => Object.FindObjectsOfType<BallScript>().Last();

	/// <summary>
	/// Sums the absolute differences of all four channels, so float rounding in the HSV conversion
	/// passes while any real change of 1e-4 or more fails.
	/// </summary>
	static void Near (Color expected, Color actual) =>
		Assert.True(Math.Abs(expected.r - actual.r) + Math.Abs(expected.g - actual.g) + Math.Abs(expected.b - actual.b) + Math.Abs(expected.a - actual.a) < 1e-4, expected + " != " + actual);

	/// <summary>
	/// The finally restores the real console even if act throws, so output from later tests is not
	/// swallowed.
	/// </summary>
	static string Output (Action act) {
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try { act(); } finally { Console.SetOut(console); }
		return output.ToString();
	}

	[Fact]
	public void ColourCyclesTheHue () {
		// Full saturation and value at hue 90 gives half red and full green; saturation 0 gives a
		// grey equal to the value, whatever the hue.
		Assert.Equal(new Color(0.5f, 1, 0), HSVColor.HSVToRGB(90, 1, 1));
		Assert.Equal(new Color(0, 1, 0.5f), HSVColor.HSVToRGB(150, 1, 1));
		Assert.Equal(new Color(1, 0, 0.5f), HSVColor.HSVToRGB(330, 1, 1));
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f), HSVColor.HSVToRGB(200, 0, 0.3f));
		Renderer ring = scene.swing.rings[0].renderer;
		ring.GetComponent<HSVMaterial>().enabled = true;
		UILabel newRecord = scene.bat.newRecord.GetComponent<UILabel>();
		scene.bat.gameOverMenu.SetActive(true);
		HSVObjectTimeScaleIndependent paused = scene.bat.pauseMenu.GetComponentInChildren<HSVObjectTimeScaleIndependent>();
		Object.Destroy(paused.GetComponent<UILabel>());
		UI2DSprite sprite = paused.gameObject.AddComponent<UI2DSprite>();
		scene.bat.pauseMenu.SetActive(true);
		scene.Run(0.02f);
		// Hue 1.8 after a 0.02 s step means the expected rate is 90 degrees a second.
		Color step = HSVColor.HSVToRGB(1.8f, 1, 1) with { a = 0.8f };
		Near(step, ring.material.color);
		Near(step, newRecord.color);
		Near(step, sprite.color);
		scene.bat.newRecord.GetComponent<HSVObjects>().ResetColor();
		Assert.Equal(Color.white, newRecord.color);
		// With time frozen, the label keeps its colour, while the time-scale-independent sprite
		// moves on by another 1.8 degrees to 3.6.
		Time.timeScale = 0;
		scene.Run(0.02f);
		Near(step, newRecord.color);
		Near(HSVColor.HSVToRGB(3.6f, 1, 1) with { a = 0.8f }, sprite.color);
	}

	[Fact]
	public void PitchesUntilTheStockIsSpentThenTheGameIsOver () {
		scene.Run(0.02f);
		Assert.Equal("9", scene.swing.balls.text);
		Assert.Single(scene.swing.rings, ring => ring.collider.enabled);
		// The count still reads 9 at 1.42 s and 8 by 1.62 s, so the second pitch falls between
		// them.
		scene.Run(1.4f);
		Assert.Equal("9", scene.swing.balls.text);
		scene.Run(0.2f);
		Assert.Equal("8", scene.swing.balls.text);
		// A hit and then a ring pass on the live row give the one point that is saved as the
		// record.
		scene.Command("hit " + LiveRow());
		scene.Command("ring " + LiveRow());
		scene.Run(15.5f);
		AudioSource audio = scene.swing.audio;
		Assert.Equal("game over", audio.clipsPlayed.Last().name);
		Assert.Contains("record=1", File.ReadAllLines(Path.Combine(data, "PlayerPrefs.txt")));
		// Game over is announced first; the menu shows only a second later.
		Assert.False(scene.bat.gameOverMenu.activeSelf);
		scene.Run(1);
		Assert.True(scene.bat.gameOverMenu.activeSelf);
		Assert.True(scene.bat.newRecord.activeSelf);
		Assert.Equal("1", scene.bat.recordLabel.text);
		scene.Command("continue 2");
		scene.Run(0.8f);
		Assert.Equal("1", scene.swing.balls.text);

		// The static high score is cleared, so the record label below can only come from
		// PlayerPrefs in the shared folder.
		BatScript.highscore = 0;
		scene = new Scene(data);
		scene.Run(18);
		Assert.True(scene.bat.gameOverMenu.activeSelf);
		// No new record is flagged, because nothing was scored in this second game.
		Assert.False(scene.bat.newRecord.activeSelf);
		Assert.Equal("1", scene.bat.recordLabel.text);
		// The pitched count is read after both games have saved to the same folder.
		Assert.Equal(20, PlayerPrefs.GetInt("ballsPitched"));
	}

	[Fact]
	public void SpaceOrATapSwingsTheBat () {
		scene.Run(0.1f);
		Animator player = scene.swing.playerModel;
		Transform bat = scene.bat.transform;
		Quaternion pose = bat.rotation;
		scene.Command("swing");
		scene.Run(0.1f);
		Assert.Equal("Swing", player.state);
		Assert.NotEqual(pose, bat.rotation);
		scene.Run(0.4f);
		// Half a second after the swing the bat is back at exactly its starting rotation.
		Assert.Equal("Return", player.state);
		Assert.Equal(pose, bat.rotation);
		scene.Command("tap 100 100");
		scene.Run(0.1f);
		Assert.Equal("Swing", player.state);
		scene.Run(0.4f);
		// A tap at this point does not start a swing.
		scene.Command("tap 1088 600");
		scene.Run(0.1f);
		Assert.Equal("Return", player.state);
		scene.Command("pause");
		// A tap made while paused is not acted on, even after time runs again.
		scene.Command("tap 100 100");
		scene.Run(0.1f);
		Time.timeScale = 1;
		scene.Run(0.1f);
		Assert.Equal("Return", player.state);
	}

	[Fact]
	public void ABallThroughALiveRingScores () {
		scene.Run(0.1f);
		int row = LiveRow();
		Renderer ring = scene.swing.rings[row].renderer;
		Color start = ring.material.color;
		scene.swing.rings[row].GetComponent<RingScript>().BonusRing(1, 2.5f);
		BallScript ball = LiveBall();
		scene.Command("swing");
		scene.Run(0.1f);
		scene.Command("hit " + row);
		// Passing through a live ring slows time to a quarter, for less than 0.2 s.
		Assert.Equal(0.25f, Time.timeScale);
		Assert.Equal(10f, ball.rigidbody.velocity.x);
		scene.Run(0.2f);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotEqual(start, ring.material.color);
		scene.Command("ring " + row);
		Assert.Equal("2", scene.bat.scoreLabel.text);
		Assert.Equal(1, BatScript.combo);
		Assert.NotNull(scene.Command("ring " + row));
		scene.Run(0.5f);
		Assert.Equal("YayFast", scene.swing.playerModel.state);
		scene.Run(2);
		Assert.Equal(start, ring.material.color);
		Assert.NotSame(ball, LiveBall());
		// With two rebounds the hit speed is 11 instead of 10, and the ring adds 3 points, taking
		// the score from 2 to 5.
		LiveBall().rebounds = 2;
		scene.Command("hit " + LiveRow());
		Assert.Equal(11f, LiveBall().rigidbody.velocity.x);
		scene.Command("ring " + LiveRow());
		Assert.Equal("5", scene.bat.scoreLabel.text);
		Assert.Equal(2, BatScript.combo);
		// The combo drops back to 0 after four quiet seconds, while the best combo keeps 2.
		scene.Run(4);
		Assert.Equal(0, BatScript.combo);
		Assert.Equal(2, BatScript.bestCombo);
	}

	[Fact]
	public void BombsAndMirrorsStandInTheWay () {
		scene.Run(0.1f);
		SwingScript swing = scene.swing;
		int row = LiveRow(), other = (row + 1) % 3;
		Rigidbody ball = LiveBall().rigidbody;
		swing.obstacles[row] = (Transform)Object.Instantiate(swing.mirrorPrefab, Vector3.zero, Quaternion.identity);
		// An intact mirror blocks the hit: the pitch timer goes from 1 to 1.5 and time keeps full
		// speed, though the ball still gets speed 10.
		swing.pitchTimer = 1;
		scene.Command("hit " + row);
		Assert.Equal(1.5f, swing.pitchTimer);
		Assert.Equal(10f, ball.velocity.x);
		Assert.Equal(1f, Time.timeScale);
		// Once the mirror is smashed, the same hit slows time.
		swing.obstacles[row].GetComponent<MirrorScript>().smashed = true;
		ball.velocity = Vector3.zero;
		scene.Command("hit " + row);
		Assert.Equal(0.25f, Time.timeScale);
		Assert.Equal(10f, ball.velocity.x);
		// A bomb in the other row stops the hit: the ball keeps zero speed and the pitch timer is
		// set to 1.5.
		swing.rowState[other] = (Transform)Object.Instantiate(swing.bombPrefab, swing.rings[other].position, Quaternion.identity);
		scene.Run(0.2f);
		swing.pitchTimer = 1;
		ball.velocity = Vector3.zero;
		scene.Command("hit " + other);
		Assert.Equal(1.5f, swing.pitchTimer);
		Assert.Equal(0f, ball.velocity.x);
	}

	[Fact]
	public void AUfoTakesThreeHits () {
		scene.Run(0.1f);
		SwingScript swing = scene.swing;
		int row = (LiveRow() + 1) % 3;
		Transform ufo = (Transform)Object.Instantiate(swing.ufoPrefab, swing.rings[row].position, Quaternion.identity);
		ufo.GetComponent<UFOScript>().ringNo = row;
		swing.rowState[row] = ufo;
		scene.Command("ufo");
		// The first UFO hit sends the ball back at -4 and scores 1; three hits make 7 in all.
		Assert.Equal(-4f, LiveBall().rigidbody.velocity.x);
		Assert.Equal("1", scene.bat.scoreLabel.text);
		scene.Command("ufo");
		scene.Command("ufo");
		Assert.Equal("7", scene.bat.scoreLabel.text);
		Assert.Equal("ufo die", ufo.audio.clipsPlayed.Last().name);
		scene.Run(0.6f);
		// After 0.6 s the UFO's model is hidden, and after 0.6 s more it is gone from the row.
		Assert.False(ufo.GetComponent<UFOScript>().model.renderer.enabled);
		Assert.NotNull(scene.Command("ufo"));
		scene.Run(0.6f);
		Assert.DoesNotContain(ufo, swing.rowState);
	}

	[Fact]
	public void PauseShareAndLeaderboard () {
		scene.Run(0.1f);
		scene.Command("pause");
		Assert.Equal(0, Time.timeScale);
		Assert.True(scene.bat.pauseMenu.activeSelf);
		// Share and leaderboard write to the console, so they run inside Output to capture their
		// text.
		string log = Output(() => {
			scene.Command("share");
			scene.Run(0.6f);
			scene.Command("leaderboard");
		});
		Assert.True(File.Exists(Path.Combine(data, "myImage.png")));
		Assert.Contains("I got 0 in #sbaceball " + AdManagerScript.StorePage(), log);
		Assert.Contains(Path.Combine(data, "myImage.png") + ", image there", log);
		Assert.Contains("leaderboard", log);
	}

	[Fact]
	public void ScreenAndBackground () {
		// A 1024 by 768 screen gives the 4:3 layout: title shifted 40, a larger font, and the
		// camera and background pulled back.
		Screen.width = 1024;
		Screen.height = 768;
		scene.Run(0.02f);
		Transform title = Object.FindObjectsOfType<SinWaveScript>()[0].transform;
		Assert.Equal(40, title.localPosition.x);
		Assert.Equal(176, title.GetComponent<UILabel>().fontSize);
		Assert.Equal(-15, Camera.main.transform.position.z);
		Assert.Equal(-5, Camera.main.GetComponent<iPadCameraAdjustment>().background.position.z);

		// The rebuilt scene is expected to use the other layout, with the title at 0 and the
		// camera at -10.
		scene = new Scene(data);
		scene.Run(0.02f);
		Assert.Equal(0, Object.FindObjectsOfType<SinWaveScript>()[0].transform.localPosition.x);
		Assert.Equal(-10, Camera.main.transform.position.z);
		Camera viewport = Object.FindObjectsOfType<UIViewport>()[0].camera;
		Assert.Equal(new Rect(0.5f, 0.5f, 0.5f, 0.5f), viewport.rect);
		Assert.Equal(0.5f, viewport.orthographicSize);
		StarFieldScript star = Object.FindObjectsOfType<StarFieldScript>()[0];
		// With Horizontal held at 1, a star placed at -6.95 is moved to 17 and its depth is set
		// from its speed.
		star.transform.position = new Vector3(-6.95f, 0, 0);
		Input.axes["Horizontal"] = 1;
		scene.Run(0.02f);
		Assert.Equal(17, star.transform.position.x);
		Assert.Equal(-8 + 2 * star.starSpeed, star.transform.position.z);
		Assert.InRange(star.starSpeed, 3, 6);
		Transform satellite = Object.FindObjectsOfType<RotateAroundScript>()[0].transform;
		Assert.Equal(-6 * Math.Sin(5 * Math.PI / 180), satellite.position.z, 4);
		Input.axes["Horizontal"] = 0;
		scene.Run(1);
		// The satellite's depth stays the same when the axis goes back to 0.
		Assert.Equal(-6 * Math.Sin(5 * Math.PI / 180), satellite.position.z, 4);
		Transform space = Object.FindObjectsOfType<SpaceCameraScript>()[0].transform;
		// The expected angle of 1.04 degrees matches the 0.02 + 0.02 + 1 seconds this scene has
		// run, one degree a second.
		Assert.Equal(Math.Sin(1.04 * Math.PI / 180), (space.rotation * new Vector3(0, 0, 1)).x, 4);
	}
}
