/*
 * Marks an object as a mirror, with an integer ringNo and a smashed flag.
 */
using UnityEngine;

public class MirrorScript : MonoBehaviour {
	public int ringNo;
	public bool smashed;
}
