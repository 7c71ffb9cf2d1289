// Stand-in for NGUI, a paid interface package that no registry serves: its three widgets, with only
// the members the game's scripts call.
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
	public Color color = Color.white;
	public int fontSize;
}

public class UI2DSprite : MonoBehaviour {
	public Color color = Color.white;
}

public class UICamera : MonoBehaviour {
	public static GameObject hoveredObject;

	// True where an active, enabled box collider under the same root as a UI camera covers the
	// screen point, as seen through that camera.
	public static bool Raycast (Vector3 inPos) {
		foreach (UICamera ui in FindObjectsOfType<UICamera>().Where(u => u.enabled)) {
			foreach (BoxCollider box in FindObjectsOfType<BoxCollider>().Where(b => b.enabled && b.transform.root == ui.transform.root)) {
				Vector3 half = new Vector3(box.size.x * box.transform.localScale.x, box.size.y * box.transform.localScale.y, 0) * 0.5f;
				Vector3 min = ui.camera.WorldToScreenPoint(box.transform.position - half);
				Vector3 max = ui.camera.WorldToScreenPoint(box.transform.position + half);
				if (inPos.x >= min.x && inPos.x <= max.x && inPos.y >= min.y && inPos.y <= max.y) return true;
			}
		}
		return false;
	}
}
