/*
 * Takes NGUI selection while enabled and restores the previous selection when disabled. A click
 * hides the skip prompt, clears its display flag and skips the cutscene.
 */
using UnityEngine;

public class SkipCutsceneButton : MonoBehaviour
{
	private GameObject m_trackingPreviousSelectedGUIObject;

	void OnEnable()
	{
		m_trackingPreviousSelectedGUIObject = UICamera.selectedObject;
		UICamera.selectedObject = gameObject;
	}

	void OnDisable()
	{
		UICamera.selectedObject = m_trackingPreviousSelectedGUIObject;
	}

	void OnClick()
	{
		GameManager.Instance.HUDManager.DisplayCutsceneSkip(false);
		GameManager.Instance.DisplayCutsceneSkipButton = false;
		GameManager.Instance.SkipCutscene();
	}
}
