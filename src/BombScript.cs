/*
 * Marks an object as a bomb, with an integer ringNo and no behaviour.
 */
using UnityEngine;

public class BombScript : MonoBehaviour {
	public int ringNo;
}
