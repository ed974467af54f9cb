/*
 * Sets the object's scale on enable to the scale it first had times camera aspect over designed
 * aspect, first finding a UICamera among its ancestors when no camera is assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Stretch")]
public class UIStretchSprite : MonoBehaviour {

	public Camera m_cam;
	public float m_designedAspectRatio = 1.777777774f;
	private Vector3 m_baseScale = Vector3.zero;

	private void OnEnable () { 
		if (m_cam == null)
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UICamera ui = t.GetComponent<UICamera>();
				
				if (ui != null) {
					m_cam = ui.camera; break; 
				}
			}
		}
		float scaleFactor = m_cam.aspect / m_designedAspectRatio;

		// For example, a 4:3 camera gives 1.333 / 1.778 = 0.75 of the scale the object first had.
		if (m_baseScale == Vector3.zero) m_baseScale = transform.localScale;
		transform.localScale = m_baseScale * scaleFactor;
	}

}
