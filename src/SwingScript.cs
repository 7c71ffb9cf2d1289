/*
 * Runs the batting loop: it latches player taps, pitches balls on a timer, swings the bat and
 * decides what fills each of the three ring rows. Update and OnGUI set touchInput, FixedUpdate
 * uses it and clears it, and LateUpdate lets OnGUI poll again once it is clear. On each physics
 * step FixedUpdate updates rowState and obstacles, plays a new ring when none are live, and rolls
 * for bonus balls, UFOs, bombs or mirrors as score and combo grow. Hit takes a row index and a
 * ball and uses willScore and the mirrors to decide whether the ball scores. When ballsStock
 * reaches zero, stats go to PlayerPrefs and the game-over menu opens after a second; Continue adds
 * balls back.
 */
using UnityEngine;
using System.Collections;

public class SwingScript : MonoBehaviour 
{   public Transform bat;
	public AudioClip swingSound; 
	public AudioClip pitchSound;
	public AudioClip gameOverSound;
	public AudioClip gameOverBadSound;

	public UILabel balls;
	public Animator playerModel;
	public Transform[] rings;
	/// <summary>
	/// Per row, whether a hit there counts. FixedUpdate rebuilds it every step from the ring's
	/// collider and from what holds the row.
	/// </summary>
	bool[] willScore = new bool[3];
	/// <summary>
	/// What holds each row: the ring itself while its collider is enabled, a spawned bonus ball,
	/// UFO or bomb, or null when the row is free.
	/// </summary>
	public Transform[] rowState = new Transform[3];
	/// <summary>
	/// The mirror for each row, kept apart from rowState. Any non-null entry stops the plain
	/// scoring branch in Hit.
	/// </summary>
	public Transform[] obstacles = new Transform[3];

	/// <summary>
	/// Filled in Start from each ring's second child, so mirrors added later appear at those fixed
	/// spots.
	/// </summary>
	Vector3[] mirrorPositions= new Vector3[3];
	Quaternion[] mirrorRotations = new Quaternion[3];


	bool playerScored = false;
	bool swinging = false;
	float swingTimer = 0;
	Quaternion baseRotation;
	Vector3 basePosition;
	/// <summary>
	/// Static, so the values outlive this instance, and Start resets both to 10. ballsCount drops
	/// by one with each pitch. ballsStock is only read and raised here, and game over starts once
	/// it is zero or below.
	/// </summary>
	public static int ballsCount= 10;
	public static int ballsStock= 10;
	public float pitchTimer =0;
	public Transform ball;
	bool restarting = false;
	public bool badEnding = false;

	public Transform bonusBallPrefab;
	public Transform ufoPrefab;
	public Transform mirrorPrefab;
	public Transform bombPrefab;

	bool mirrors = false;
	public bool addTestMirrors= false;

	public bool backButtonExits = true;

	/// <summary>
	/// The last count written to the label, so the text is rebuilt only when ballsCount changes.
	/// </summary>
	int ballsLabel=10;

	void Start () {
		// Turns the bat half a turn about this object's up axis before its rest pose is recorded;
		// every swing snaps back to that pose.
		bat.RotateAround(transform.position, transform.up, 180.0f);
		basePosition = bat.position;
		baseRotation = bat.localRotation;
		ballsLabel=10;
		ballsCount =10;
		ballsStock =10;
		balls.text = ballsCount.ToString();
		for(int i=0; i<3; i++) {
				mirrorPositions[i] = rings[i].GetChild(1).position;
				mirrorRotations[i] = rings[i].GetChild(1).rotation;
		}
	}

	private bool touchInput = false;
	private bool processedInput = false;

	/// <summary>
	/// OnGUI can run several times in one frame. processedInput stops further polling once a tap is
	/// latched, until LateUpdate clears it.
	/// </summary>
	void OnGUI() {
		if(!processedInput) {
			ProcessTouchInput();
		}
	}
	/// <summary>
	/// Space is latched like a tap, as key-down state lasts one frame and FixedUpdate may run
	/// no step or several in it; like taps it is ignored while paused.
	/// </summary>
	void Update () {
		if(Input.GetKeyDown(KeyCode.Space) && Time.timeScale != 0) {
			touchInput = true;
		}
	}
	/// <summary>
	/// True when the screen point hits a UI element, so tapping UI never starts a swing.
	/// </summary>
	bool IgnoreTouch(Vector2 position) {
		if(UICamera.Raycast(position)) {
			return true;
		}
		return false;
	}
	public void ProcessTouchInput() {
		// Skipped while the pointer is over UI or while the game is paused (timeScale 0).
		if(UICamera.hoveredObject == null && Time.timeScale != 0) {
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.touches[i];
				if(touch.phase == TouchPhase.Began && !IgnoreTouch(touch.position)) {
					touchInput = true;
				}
			}
			if (Input.GetMouseButtonDown(0) && !IgnoreTouch(Input.mousePosition)) 
				touchInput = true;
		}
		if(touchInput) {
			processedInput = true;
		}
	}


	void FixedUpdate () {
		int liveRings = 0;
		bool ringShrinking=false;
		// With no mirrors tracked, addTestMirrors puts one in every row at once. Otherwise
		// inactive mirrors are destroyed, and a mirror destroyed in this step still counts, so the
		// flag turns false on the next step at the earliest.
		if(!mirrors) {
			if(addTestMirrors) {
				for(int i=0; i<3; i++) {
					Transform insMirror = Instantiate(mirrorPrefab, mirrorPositions[i], mirrorRotations[i]) as Transform;
					insMirror.GetComponent<MirrorScript>().ringNo = i;
					obstacles[i] = insMirror;
				}
				mirrors =true;
			}

		} else {
			int mirrorCount = 0;
			for(int i=0; i<3; i++) {
				if(obstacles[i] != null) {
					if(!obstacles[i].gameObject.activeInHierarchy) {
						Destroy(obstacles[i].gameObject);
						obstacles[i] = null;
					}
					mirrorCount++;
				}

			}

			if(mirrorCount == 0) {
				mirrors = false;
			}
		}

		// A ring whose collider is enabled is live, scores, and holds its row.
		for(int i=0; i<rings.Length; i++) {
			if(rings[i].collider.enabled) {
				liveRings++;
				willScore[i] = true;
				rowState[i] = rings[i];
				
			} else {
				willScore[i] = false;
				// A disabled ring's row still scores while whatever holds it stays active.
				if(rowState[i] != null) {
					if(rowState[i].gameObject.activeInHierarchy) {
						willScore[i] = true;
					}
				}
				// A disabled ring with zero or negative z scale has finished shrinking, freeing
				// its row; a ring still shrinking sets ringShrinking instead.
				if(rings[i].localScale.z <= 0) {
					if(rowState[i] == rings[i]) {
						rowState[i] = null;
					}
				} else {
					ringShrinking = true;
				}
			}
	
			// A row held by a spawned object: the object is destroyed once inactive, and an active
			// bomb makes the row stop scoring.
			if(rowState[i] != null && rowState[i] != rings[i]) {
					if(!rowState[i].gameObject.activeInHierarchy) {
						Destroy(rowState[i].gameObject);
						rowState[i] =null;
					} else {

						BombScript bombScript = rowState[i].GetComponent<BombScript>();
						if(bombScript != null) {
							willScore[i] = false;
						} 
					}




						// About a 5% chance per physics step to try moving or expiring a UFO in
						// this row.
						if(rowState[i] != null && Random.Range(0,100) < 5) {//attempt updates
							UFOScript ufoScript = rowState[i].GetComponent<UFOScript>();
							if(ufoScript != null) {
								bool cancelMovement = ufoScript.moving;
								// Pitches reset pitchTimer to 1.5 and it counts down, so this
								// blocks movement for the first 0.25 s after a pitch and the last
								// 0.6 s before the next one.
								if(pitchTimer <0.6f || pitchTimer >1.25f) {
									cancelMovement = true;
								}
								
								// Also blocked within 2 seconds of the last move, or while hits is
								// 0.
								if((ufoScript.lastMove + 2.0f > Time.realtimeSinceStartup)
								    || ufoScript.hits == 0) {
									cancelMovement = true;
								} 
								
								// A UFO older than 15 seconds has a further 10% chance to expire.
								// Setting hits to 0 makes later collisions stop counting, and the
								// expire animation plays.
								if(!cancelMovement && ((ufoScript.appeared + 15.0f) < Time.realtimeSinceStartup)
								   && Random.Range(0,100) <10) {
										ufoScript.hits=0;
										ufoScript.GetComponent<Animator>().Play("bonusParentExpire");
										cancelMovement =true;
								}
								
								// Moving up to a free row is tried first. Setting cancelMovement
								// means the down check cannot move the UFO again in this step.
								if(!cancelMovement && i>0 && rowState[i-1] == null) { //up
									rowState[i-1] = rowState[i];
									rowState[i] = null;
									ufoScript.moving = true;
									StartCoroutine(MoveUFO(rowState[i-1], rings[i-1].position + new Vector3(1.0f, 0,0), ufoScript));
									cancelMovement = true;
									ufoScript.lastMove = Time.realtimeSinceStartup;
									ufoScript.GetComponent<Animator>().Play("ufoMoveUp", 0, 0f);
									ufoScript.ringNo = i-1;
									ufoScript.audio.PlayOneShot(ufoScript.move);
								}
								
								// lastMove is stamped here, so when the loop reaches row i+1 in
								// this same step the 2-second rule prevents a second move.
								if(!cancelMovement &&  i < rings.Length-1 && rowState[i+1] == null) {//down
									rowState[i+1] = rowState[i];
									rowState[i] = null;
									ufoScript.moving = true;
									StartCoroutine(MoveUFO(rowState[i+1], rings[i+1].position + new Vector3(1.0f, 0,0), ufoScript));
									ufoScript.lastMove = Time.realtimeSinceStartup;
									ufoScript.GetComponent<Animator>().Play("ufoMoveDown", 0, 0f);
									ufoScript.ringNo = i+1;
									ufoScript.audio.PlayOneShot(ufoScript.move);
								}
							}
						}
				}
		}

		// With no live ring, up to six random draws look for a free row. If every draw lands on a
		// held row, no ring plays this step.
		if(liveRings==0) {
			int attempts =5;
			int ringTarget= Random.Range(0,3);


			while(rowState[ringTarget] != null && attempts>0) {
				ringTarget =Random.Range(0,3);
				attempts--;
			}
			if(rowState[ringTarget] == null) {
				rings[ringTarget].GetComponent<Animator>().Play("NewRing");
				// Bonus ring chance is min(score/3, 20)% with integer division: a score of 30
				// gives 10%, and a score of 60 or more is capped at 20%.
				if(Random.Range(0,100) < ((BatScript.score/3 < 20) ? BatScript.score/3 : 20)) {
					rings[ringTarget].GetComponent<RingScript>().BonusRing(1,2.5f);
				
				}
			}
		} else if (liveRings == 1 && ringShrinking) {
			// With one live ring and another still shrinking, an obstacle can spawn. This needs a
			// score above 15 and a combo above 3, and the chance is min(combo, 20)%, so a combo of
			// 8 gives 8%.
			bool obstacleRolled = false;
			if(BatScript.score >15 && BatScript.combo >3) {
				if(Random.Range(0,100) < ((BatScript.combo <20) ? BatScript.combo : 20)) {
					obstacleRolled = true;
					int attempts =5;
					// Only one spawned object at a time: any row held by something other than its
					// own ring sets attempts to 0, which skips spawning.
					for(int i=0; i<rings.Length; i++) {
						if(rowState[i] != null) {
							if(rowState[i] != rings[i]) {
								attempts =0;
							}
						}
					}



					if(attempts>0) {
						int ringTarget= Random.Range(0,3);
						while(rowState[ringTarget] != null && attempts>0) {
							ringTarget =Random.Range(0,3);
							attempts--;
						}
						if(rowState[ringTarget] == null) {

							// The roll is 0 to 99. Values 56 to 99 (44 of them) give a bonus ball,
							// 11 to 55 (45) give a UFO, and 0 to 10 (11) give a bomb.
							int obstacleSetup = Random.Range(0,100);
							if(obstacleSetup > 55) {
								rowState[ringTarget] = Instantiate(bonusBallPrefab, rings[ringTarget].position, Quaternion.identity) as Transform;
								rowState[ringTarget].GetComponentInChildren<BonusScript>().ringNo = ringTarget;
							} else if(obstacleSetup > 10) {
								rowState[ringTarget] = Instantiate(ufoPrefab, rings[ringTarget].position + new Vector3(1.0f,0,0), Quaternion.identity) as Transform;
								rowState[ringTarget].GetComponentInChildren<UFOScript>().ringNo = ringTarget;
								rowState[ringTarget].GetComponentInChildren<UFOScript>().appeared = Time.realtimeSinceStartup;
							} else {
								rowState[ringTarget] = Instantiate(bombPrefab, rings[ringTarget].position, Quaternion.identity) as Transform;
								rowState[ringTarget].GetComponentInChildren<BombScript>().ringNo = ringTarget;
							}
						}
					} 
				}
			}

			// If no obstacle roll happened and the score is above 35, there is a 10-in-1000 chance
			// per step to add a mirror to a row without one, using up to three draws.
			if(!obstacleRolled && BatScript.score >35) {
				if(Random.Range(0,1000) < 10) {
					int attempts =2;
					int ringTarget= Random.Range(0,3);
					while(obstacles[ringTarget] != null && attempts>0) {
						ringTarget =Random.Range(0,3);
						attempts--;
					}
					if(obstacles[ringTarget] == null) {
						Transform insMirror = Instantiate(mirrorPrefab, mirrorPositions[ringTarget], mirrorRotations[ringTarget]) as Transform;
						insMirror.GetComponent<MirrorScript>().ringNo = ringTarget;
						obstacles[ringTarget] = insMirror;
						mirrors =true;
					}
				}
			}
		}
 
		// Each pitch clones the template ball, resets the timer to 1.5 s and shrinks the bat
		// collider to 1.5 in y and z. The end of the next swing puts it back to 3.0.
		if(ballsStock >0) {
			pitchTimer -= Time.deltaTime;
			if(ballsCount > 0 && pitchTimer < 0) {
				Transform insBall = Instantiate(ball, ball.position, ball.localRotation) as Transform;
				insBall.gameObject.SetActive(true);
				insBall.rigidbody.AddTorque(90,40,30);
				pitchTimer =1.5f;
				audio.PlayOneShot(pitchSound, 0.3f);
				ballsCount--;
				BatScript.ballsPitched ++;
				
				((BoxCollider)bat.collider).size = new Vector3(1.0f, 1.5f, 1.5f);
			}	
		} else if (!restarting) {
			SaveStats();
			if(badEnding) {
				audio.PlayOneShot(gameOverBadSound);
			} else {
				audio.PlayOneShot(gameOverSound);
			}
			StartCoroutine(RestartLevel());
			restarting=true;
		}
		if(ballsCount != ballsLabel) {
			balls.text = ballsCount.ToString();
			ballsLabel = ballsCount;
		}
		// A tap made during a swing is dropped, not queued, since touchInput is cleared on every
		// step either way.
		if(!swinging) {
			if(touchInput) {
				swinging = true;
				playerScored = false;
				swingTimer = 0;
				audio.PlayOneShot(swingSound);
				playerModel.Play("Swing",0, 0);
			
			}
		} else {
			if(touchInput) {
				Debug.Log("Swing Again");
			}
		}
		touchInput = false;

		if(swinging) {
			// A swing turns at 720 degrees per second for just over 0.4 s, which is about 288
			// degrees, and then the bat snaps back to its rest pose.
			bat.RotateAround(transform.position, transform.up, -720*Time.deltaTime);
			
			swingTimer += Time.deltaTime;
			
			if(swingTimer > 0.4f) 
			{
				swinging = false;
				bat.localRotation = baseRotation;
				bat.position = basePosition;
				// playerScored is set by Hit during the swing and picks the closing animation.
				if(!playerScored) {
					playerModel.Play("Return",0, 0);
				} else {
					playerModel.Play("YayFast",0, 0);

				}
				((BoxCollider)bat.collider).size = new Vector3(1.0f, 3.0f, 3.0f);
			}
		}
	}

	/// <summary>
	/// Runs after FixedUpdate has cleared touchInput, so OnGUI may poll again next frame.
	/// </summary>
	void LateUpdate() {
		if(!touchInput) {
			processedInput = false;
		}
	}

	/// <summary>
	/// Slerps over 0.1 s, since time*10 reaches 1 at that point, then snaps to the target and
	/// clears moving so the UFO can move again.
	/// </summary>
	IEnumerator MoveUFO(Transform ufo, Vector3 targetPosition, UFOScript ufoScript) {
		float time =0;
		Vector3 startPosition = ufo.position;
		while(time < 0.1f) {
			time += Time.deltaTime;
			ufo.position = Vector3.Slerp(startPosition, targetPosition, time* 10.0f);
			yield return null;
		}
		ufo.position = targetPosition;
		ufoScript.moving = false;
	}

	/// <summary>
	/// A clean score needs the row to score and to have no mirror, with a freeze frame unless the
	/// ball uses its x position. Otherwise an active bomb resets pitchTimer to 1.5, delaying the
	/// next pitch. An intact mirror also delays the pitch but still calls Score. A smashed mirror
	/// counts as a player score, and Score is called only if the row would score.
	/// </summary>
	public void Hit(int ringTarget, BallScript ball) {
		if(willScore[ringTarget] && obstacles[ringTarget] == null) {
			playerScored = true;
			if(!ball.useXPosition) {
				StartCoroutine(FreezeFrame());
			}
			ball.Score(BatScript.combo);
		} else {
			if(rowState[ringTarget] != null) {
			if(rowState[ringTarget].gameObject.activeInHierarchy && rowState[ringTarget].GetComponent<BombScript>() != null) {
					pitchTimer = 1.5f;
			}

			}
			if(obstacles[ringTarget] != null) {
				if(!obstacles[ringTarget].GetComponent<MirrorScript>().smashed) {
					pitchTimer = 1.5f;
					ball.Score(BatScript.combo);
				} else {
					playerScored = true;
					if(!ball.useXPosition) {
						StartCoroutine(FreezeFrame());
					}
					if(willScore[ringTarget]) {
						ball.Score(BatScript.combo);
					}
				}
			}
		}
	}

	/// <summary>
	/// Slows time to a quarter for 0.1 s of real time. Using realtimeSinceStartup means the
	/// slowdown does not stretch its own length.
	/// </summary>
	IEnumerator FreezeFrame() {
		Time.timeScale = 0.25f;
		float endAt = Time.realtimeSinceStartup + 0.1f;
		while(endAt > Time.realtimeSinceStartup) {
			yield return null;
		}
		Time.timeScale = 1.0f;
	}


	/// <summary>
	/// Adds balls to both counters and sets pitchTimer to 0.75, so the next pitch comes sooner than
	/// the usual 1.5 s.
	/// </summary>
	public void Continue(int balls) {
		restarting = false;
		pitchTimer = 0.75f;
		ballsStock += balls;
		ballsCount += balls;
	}

	/// <summary>
	/// Raises the high score and sets brokeRecord only when the current score beats it, then writes
	/// every stat and flushes with PlayerPrefs.Save.
	/// </summary>
	public static void SaveStats() {
		if(BatScript.highscore < BatScript.score) {
			BatScript.highscore = BatScript.score;
			BatScript.brokeRecord = true;
		}
		PlayerPrefs.SetInt("record", BatScript.highscore);
		PlayerPrefs.SetInt("ballsHit", BatScript.ballsHit);
		PlayerPrefs.SetInt("ballsPitched", BatScript.ballsPitched);
		PlayerPrefs.SetInt("scoredBalls", BatScript.scoredBalls);
		PlayerPrefs.SetInt("bestCombo", BatScript.bestCombo);
		PlayerPrefs.Save();
	}

	public void ShowGameCenter() {
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// The shared path assumes the screenshot is written under persistentDataPath. The 0.5 s wait
	/// uses unscaled time, so it still ends while timeScale is 0.
	/// </summary>
	IEnumerator ShareScoreAsync() {
		string message="Oh my! I got " + BatScript.score.ToString() + " in #sbaceball ";
		string fileName = "myImage.png"; 
		string filePath = Application.persistentDataPath + "/" + fileName;
		Application.CaptureScreenshot(fileName); 
		message += AdManagerScript.StorePage();
		
		float frozenTimer=0;
		while(frozenTimer <0.5f)
		{
			frozenTimer += Time.unscaledDeltaTime;
			yield return null;
		}

		ImageShare.Share(filePath, message, "SBACEBALL");
	}

	public void ShareScore() {
		StartCoroutine(ShareScoreAsync());
	}

	/// <summary>
	/// Waits one scaled second after the game-over sound before opening the menu.
	/// </summary>
	IEnumerator RestartLevel() {
		yield return new WaitForSeconds(1.0f);
		BatScript.GameOverMenu();
	}
	
}
