using UnityEngine;

/// <summary>
/// The bat: keeps the score and the lifetime stats, and opens the pause and game-over menus.
/// </summary>
public class BatScript : MonoBehaviour {
	public static int score, combo, highscore, ballsHit, ballsPitched, scoredBalls, bestCombo;
	public static bool brokeRecord;

	public SwingScript swing;
	public UILabel scoreLabel;
	public UILabel recordLabel;
	public GameObject newRecord;
	public GameObject pauseMenu;
	public GameObject gameOverMenu;

	static BatScript instance;

	void Start () {
		instance = this;
		// Statics outlive a scene reload, so each game starts its own score here.
		score = 0;
		combo = 0;
		brokeRecord = false;
		scoreLabel.text = score.ToString();
		highscore = PlayerPrefs.GetInt("record");
		ballsHit = PlayerPrefs.GetInt("ballsHit");
		ballsPitched = PlayerPrefs.GetInt("ballsPitched");
		scoredBalls = PlayerPrefs.GetInt("scoredBalls");
		bestCombo = PlayerPrefs.GetInt("bestCombo");
	}

	void OnCollisionEnter (Collision col) {
		BallScript ball = col.collider.GetComponent<BallScript>();
		ballsHit++;
		// The ring row nearest the ball's height.
		int ringTarget = 0;
		for (int i = 1; i < swing.rings.Length; i++) {
			if (Mathf.Abs(swing.rings[i].position.y - ball.transform.position.y) < Mathf.Abs(swing.rings[ringTarget].position.y - ball.transform.position.y)) {
				ringTarget = i;
			}
		}
		swing.Hit(ringTarget, ball);
	}

	/// <summary>
	/// A ball scored in row ringNo; a negative bonus only marks a rebounded ball, so its size counts.
	/// </summary>
	public static void Hit (int ringNo, int points, int bonus) {
		score += 1 + points + Mathf.Abs(bonus);
		combo++;
		scoredBalls++;
		if (combo > bestCombo) {
			bestCombo = combo;
		}
		instance.scoreLabel.text = score.ToString();
	}

	public static void PauseMenu () {
		Time.timeScale = 0;
		instance.pauseMenu.SetActive(true);
	}

	public static void GameOverMenu () {
		instance.gameOverMenu.SetActive(true);
		instance.recordLabel.text = highscore.ToString();
		instance.newRecord.SetActive(brokeRecord);
	}
}
