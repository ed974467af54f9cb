/*
 * The weapons' data for the shop and the player: cost in fly eggs, damage and description key of
 * each Mark of the swatter and the zapper. It is read from the component on the WeaponManager
 * prefab in Resources, which is never put in a scene. A level here is the Mark's number (1 for
 * Mark I), one more than the 0-based levels PlayerInfo keeps.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
	public enum WeaponType
	{
		Swatter,
		Zapper
	}
	
	[System.Serializable]
	public class WeaponData
	{
		public int m_cost;
		public int m_damage;
		public string m_descriptionKey;
	}
	
	// Mark I first.
	public WeaponData[] m_swatterData;
	public WeaponData[] m_zapperData;
	
	private static WeaponManager m_instance = null;
	
	public static WeaponManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject prefab = Resources.Load("WeaponManager") as GameObject;
				m_instance = prefab.GetComponent<WeaponManager>();
			}
			
			return m_instance;
		}
	}
	
	public WeaponData GetWeaponData(WeaponType type, int level)
	{
		WeaponData[] weaponData = (type == WeaponType.Swatter) ? m_swatterData : m_zapperData;
		return weaponData[level - 1];
	}
}
