/*
 * Marks an object as a bonus, with an integer ringNo and no behaviour.
 */
using UnityEngine;

public class BonusScript : MonoBehaviour {
	public int ringNo;
}
