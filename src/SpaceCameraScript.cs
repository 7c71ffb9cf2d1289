using UnityEngine;

public class SpaceCameraScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns one degree per second about the Y axis.
		transform.Rotate(0,Time.deltaTime,0);
	}
}
