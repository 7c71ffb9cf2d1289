/*
 * This fits a camera's viewport to the screen area between two world markers, as seen by a source
 * camera. It defaults to the main camera.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;

	Camera mCam;

	public float fullSize = 1f;

	void Start ()
	{
		mCam = camera;
		if(sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 screenMin = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 screenMax = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the bottom-right marker gives the rect's bottom edge and
			// the height is top minus bottom.
			Rect rect = new Rect(screenMin.x / Screen.width, screenMax.y / Screen.height,
							    (screenMax.x - screenMin.x) / Screen.width,
							    (screenMin.y - screenMax.y) / Screen.height);

			// The orthographic size shrinks with the rect, so a half-height rect with fullSize 1
			// gives 0.5.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
