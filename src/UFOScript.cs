/*
 * Drives a UFO obstacle that takes a number of hits, 3 by default. Each ball collision pushes the
 * ball back along -x and reports the ring number and a rebound-based value to BatScript.Hit, and
 * each non-fatal hit flashes the model's color. The last hit plays the death sound, then hides the
 * UFO and deactivates it over one second. SwingScript reads and writes moving, lastMove, appeared,
 * ringNo and hits to move or expire it.
 */
using UnityEngine;
using System.Collections;

public class UFOScript : MonoBehaviour {
	public Transform model;
	public int hits = 3;
	public int ringNo;
	public Transform particleEffect;
	public Transform endParticleEffect;
	public Transform androidEndParticleEffect;
	public bool moving = false;
	public float lastMove =0;
	public float appeared =0;

	public AudioClip hit;
	public AudioClip die;
	public AudioClip move;
	public AudioClip appear;
	private Color originalColor;

	void Start () {
		originalColor = model.renderer.materials[0].color;
	}

	/// <summary>
	/// The ball is marked scored and its velocity is replaced by a fixed -200 push on x before hits
	/// is checked.
	/// </summary>
	void OnCollisionEnter(Collision col) {
		col.collider.GetComponent<BallScript>().scored = true;
		col.collider.rigidbody.velocity = Vector3.zero;
		col.collider.rigidbody.AddForce(new Vector3(-200,0,0));
		// An obstacle with no hits left is dying or expiring: it still deflects, but scores no more.
		if(hits <= 0) {
			return;
		}
		hits--;
		if(hits == 0) {
			audio.PlayOneShot(die);
			StartCoroutine(RemoveGameObject());
			Instantiate(androidEndParticleEffect, transform.position, Quaternion.Euler(0,180,0));
			// A rebounded ball passes -1-rebounds on the kill (2 rebounds gives -3) and -rebounds
			// on a plain hit. A direct ball passes 1 on the kill and 0 on a plain hit.
			int rebounds = col.collider.GetComponent<BallScript>().rebounds;
			if(rebounds>0) {
				BatScript.Hit(ringNo,3,-1-rebounds);
			} else {
				BatScript.Hit(ringNo,3,1);
			}
		} else {
			audio.PlayOneShot(hit);
			model.GetComponent<Animator>().Play("Impact", 0, 0f);
			Instantiate(particleEffect, transform.position, Quaternion.Euler(0,180,0));
			int rebounds = col.collider.GetComponent<BallScript>().rebounds;
			if(rebounds > 0) {
				BatScript.Hit(ringNo,0,-rebounds);
			} else {
				BatScript.Hit(ringNo,0,0);
			}
			StartCoroutine(changeMaterial());
		}
	}

	/// <summary>
	/// Hides the model and collider after 0.5 s and deactivates the object after 1 s in total.
	/// SwingScript then destroys the inactive object and frees its row.
	/// </summary>
	IEnumerator RemoveGameObject() {
		yield return new WaitForSeconds(0.5f);
		model.renderer.enabled = false;
		collider.enabled = false;
		yield return new WaitForSeconds(0.5f);
	
		gameObject.SetActive(false);
	}

	IEnumerator changeMaterial() {
		float time =0;
		Material mat = model.renderer.materials[0];
		Color col = mat.color;
		while(time < 1.0f) {
			time += Time.deltaTime;
			// Ramps blue and green up over one second before restoring the color captured in Start.
			col.b = time;
			col.g = time;
			mat.color = col;
			yield return null;
		}
		mat.color = originalColor;
	}


	
}
