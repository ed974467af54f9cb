/*
 * Each tap switches the cutscene skip prompt between shown and hidden.
 */
using UnityEngine;

public class TapOnOffSkipCutsceneButton : MonoBehaviour
{
	private bool m_tapSkipOnOff = false;

	void OnTap(TapGesture gesture)
	{
		m_tapSkipOnOff = !m_tapSkipOnOff;

		GameManager.Instance.HUDManager.DisplayCutsceneSkip(m_tapSkipOnOff);
	}
}
