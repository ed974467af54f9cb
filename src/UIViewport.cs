/*
 * On each late update, projects two world markers through the source camera and sets this camera's
 * viewport to the screen rectangle between them. It also sets the orthographic size in proportion
 * to that rectangle's height.
 */
using UnityEngine;

/// <summary>
/// This script should ideally be attached to a camera that has it's viewport set to something.
/// It's use is rather limited, and mostly exists for the purpose of having a camera peek-a-boo effect.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	// Use this for initialization
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// The rectangle is normalized to 0..1 with a bottom-left origin, e.g. on 1000×500, tl
			// (100,400) and br (300,100) give x 0.1, y 0.2, width 0.2, height 0.6.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
