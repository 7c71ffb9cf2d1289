using UnityEngine;

public class iPadCameraAdjustment : MonoBehaviour {

	public Transform background;

	// Use this for initialization
	void Start () {
		// Screens narrower than 1.5:1, such as 4:3, move camera and background 5 units back along
		// z.
		float camRatio = (float) Screen.width / Screen.height;
		if (camRatio < 1.50f) {
			transform.Translate(0,0,-5);
			background.Translate(0,0,-5);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
