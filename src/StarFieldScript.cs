/*
 * Star sprites drift left, wrap back to the right with a new speed, height, depth and alpha, and
 * randomly play a twinkle animation.
 */
using UnityEngine;

public class StarFieldScript : MonoBehaviour {
	private bool twinkled;
	public float starSpeed = 5f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(-Time.deltaTime*starSpeed,0,0);
		if(transform.position.x<-7){
			Vector3 pos = transform.position;
			pos.x=17;
			starSpeed=Random.Range(3f,6f);
			pos.y=Random.Range(-5f,7f);
			// Depth follows speed: speeds of 3 to 6 give z from -2 to 4.
			pos.z=-8f+starSpeed*2;
			transform.position=pos;
			twinkled = false;
			Color col=Color.white;
			col.a=Random.Range(0.4f,0.6f);
			GetComponent<SpriteRenderer> ().color=col;
			GetComponent<Animator>().Play("StarIdle");
		}
		// The chance is 2.5 percent per frame, blocked while a twinkle is still running.
		if(Random.Range(0f,1f)<0.025f&&!twinkled){
			twinkled=true;
			GetComponent<Animator>().Play("StarAnim");
		}
	}
	/// <summary>
	/// This clears the flag so the star can twinkle again.
	/// </summary>
	void TwinkleEnd()
	{
		twinkled = false;
	}	
}
