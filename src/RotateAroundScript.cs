using UnityEngine;

public class RotateAroundScript : MonoBehaviour {
	public Transform parent;
	public Vector3 axis;
	public string inputAxis;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 5 degrees per frame at full input, so speed follows frame rate.
		transform.RotateAround(parent.position,axis,5f*Input.GetAxis (inputAxis));
	}
}
