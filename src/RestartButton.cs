/*
 * Clicking this forwards to the bat script's static pause-menu call.
 */
using UnityEngine;



public class RestartButton : MonoBehaviour {

	void OnClick () {
		BatScript.PauseMenu();
	}
}
