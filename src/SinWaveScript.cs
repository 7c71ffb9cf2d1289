/*
 * This gives an object a vertical bob around its start position, offset for narrower screens.
 */
using UnityEngine;

public class SinWaveScript : MonoBehaviour {

	private Vector3 start;
	private float timer;
	public float startRef;
	public float iPadOffset;
	// Use this for initialization

	void Start () {
		// Aspect ratios below 1.5, such as 4:3 at about 1.33, get the shifted position and the
		// larger font.
		if((float)Screen.width/Screen.height<1.5f)
		{
			Vector3 pos = transform.localPosition;
			pos.x+=iPadOffset;
			transform.localPosition=pos;
			GetComponent<UILabel>().fontSize = 176;
		}
		start=transform.position;
		// Seeding the phase from x puts objects at different x out of step with each other.
		timer=2f*(transform.position.x-startRef);
	}
	
	// Update is called once per frame
	void Update () {
		timer+=Time.deltaTime*10f;
		Vector3 pos = transform.position;
		pos.x=start.x;
		pos.z=start.z;
		pos.y=start.y+0.05f*Mathf.Sin(timer);
		transform.position = pos;
	}
}
