/*
 * A Mark I/II/III button of the weapon shop. A click shows that Mark (m_markLevel is the 0-based
 * Mark index, as PlayerInfo keeps levels). ForceClick does the same from code and also marks the
 * button as the chosen one in the shop's toggle group, as a real click does.
 */
using UnityEngine;

public class MarkButton : MonoBehaviour
{
	public WeaponUIManager m_weaponUIManager;
	public int m_markLevel;
	
	void OnClick()
	{
		m_weaponUIManager.DisplayWeaponLevel = m_markLevel;
	}
	
	public void ForceClick()
	{
		ImageButtonToggleGroup toggleGroup = m_weaponUIManager.m_toggleScript;
		toggleGroup.ToggleButton = GetComponent<UIImageButton>();
		toggleGroup.FireOnClick();
		
		OnClick();
	}
}
