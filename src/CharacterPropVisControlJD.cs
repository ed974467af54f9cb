/*
 * Shows the props the player holds in the special idles (indexes into m_props, set per character;
 * entries no idle uses may stay empty). ChangeWeapon shows one prop after a delay in seconds, so it
 * appears at the right moment of the idle, and hides the others first unless told to keep them.
 * ResetWeaponVis hides every prop and cancels a prop still waiting to appear.
 */
using UnityEngine;

public class CharacterPropVisControlJD : MonoBehaviour
{
	public GameObject[] m_props;
	
	private int m_pendingProp = -1;
	private float m_showTimer = 0.0f;
	
	public void ResetWeaponVis()
	{
		m_pendingProp = -1;
		HideProps();
	}
	
	public void ChangeWeapon(int propIndex, bool keepOldWeaponVis, float delay)
	{
		if (!keepOldWeaponVis) {
			HideProps();
		}
		
		m_pendingProp = propIndex;
		m_showTimer = delay;
	}
	
	void Update()
	{
		if (m_pendingProp < 0) {
			return;
		}
		
		m_showTimer -= Time.deltaTime;
		if (m_showTimer <= 0.0f) {
			m_props[m_pendingProp].SetActive(true);
			m_pendingProp = -1;
		}
	}
	
	private void HideProps()
	{
		foreach (GameObject prop in m_props) {
			if (prop != null) {
				prop.SetActive(false);
			}
		}
	}
}
