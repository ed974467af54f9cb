/*
 * The ship's health on the HUD during the turret section: one icon a hit point left.
 */
using UnityEngine;

public class ShipHealthController : MonoBehaviour
{
	public GameObject[] m_healthIcons;

	public void UpdateShipHealth( int health )
	{
		for( int i = 0; i < m_healthIcons.Length; ++i )
		{
			NGUITools.SetActive( m_healthIcons[i], i < health );
		}
	}
}
