using UnityEngine;
using System.Collections;

/// <summary>
/// A pitched ball: a hit sends it on to the rings, and it is done lifeTime seconds after the pitch.
/// </summary>
public class BallScript : MonoBehaviour {
	public bool scored;
	public int rebounds;
	public bool useXPosition;
	public float speed = 10f;
	public float lifeTime = 3f;

	void Start () {
		StartCoroutine(Expire());
	}

	public void Score (int combo) {
		rigidbody.velocity = new Vector3(speed + combo, 0, 0);
	}

	IEnumerator Expire () {
		yield return new WaitForSeconds(lifeTime);
		if (!scored) {
			BatScript.combo = 0;
		}
		SwingScript.ballsStock--;
		Destroy(gameObject);
	}
}
