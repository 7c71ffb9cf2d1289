/*
 * Rings score when the ball passes through them and can be put into a timed bonus state with a
 * colour-cycling effect. A trigger hit marks the ball as scored, plays the hit animation and
 * effect, and reports to BatScript.Hit. Update counts the bonus down and restores the original
 * colour once it runs out.
 */
using UnityEngine;

public class RingScript : MonoBehaviour {
	public Transform particleEffect;
	public int ringNo;
	public int ringBonus;
	public float ringBonusTime;
	private Color startColor;
	private HSVMaterial hsv;

	// Use this for initialization
	void Start () {
		hsv = gameObject.GetComponent<HSVMaterial>();
		// The original colour is kept so it can be put back when a bonus ends.
		startColor=gameObject.GetComponentInChildren<Renderer>().material.color;
	}
	
	// Update is called once per frame
	void Update () {
		// The countdown runs only while the bonus equals 1.
		if(ringBonus == 1){
			ringBonusTime-=Time.deltaTime;
			if(ringBonusTime<0){
				ringBonus=0;
				hsv.enabled=false;
				gameObject.GetComponentInChildren<Renderer>().material.color=startColor;
			}
		}
	}
	public void BonusRing(int bonus, float time){
		ringBonus=bonus;
		ringBonusTime=time;
		hsv.material = 0;
		hsv.enabled = true;
		Instantiate(particleEffect,transform.position,Quaternion.identity);
	}
	void OnTriggerEnter(Collider col){
		col.GetComponent<BallScript>().scored=true;
		GetComponent<Animator>().Play("RingHit");
		Instantiate(particleEffect,transform.position,Quaternion.identity);
		int rebounds = col.GetComponent<BallScript>().rebounds;
		// A rebounded ball sends a negative value, for example bonus 1 with 2 rebounds gives -3.
		if(rebounds>0){
			BatScript.Hit(ringNo,0,-ringBonus-rebounds);
		}
		else{
			BatScript.Hit(ringNo,0,ringBonus);
		}
	}
}
