/*
 * Hides all child enemies on Awake and shows them while an object tagged Player is inside this
 * trigger, hiding them again when it leaves.
 */
using UnityEngine;

public class EnemySector : MonoBehaviour 
{
	private GameObject[] m_controllingEnemies;
	
	void Awake()
	{
		// Children are captured once here, so objects parented later are not toggled.
		m_controllingEnemies = new GameObject[transform.childCount];
		for(int i = 0; i < transform.childCount; ++i)
		{
			GameObject child = transform.GetChild(i).gameObject;
			child.SetActive(false);
			m_controllingEnemies[i] = child;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(false == PlayerEntered(other))
			return;
		
		SetEnemiesEnabled(true);
	}
	
	void OnTriggerExit(Collider other)
	{
		if(false == PlayerEntered(other))
			return;
		
		SetEnemiesEnabled(false);
	}
	
	private bool PlayerEntered(Collider other)
	{
		string tag = other.tag;
		// Only the Player tag counts; other colliders entering or leaving change nothing.
		return ( tag == "Player");
	}
	
	private void SetEnemiesEnabled(bool enable)
	{
		foreach(GameObject enemy in m_controllingEnemies)
			enemy.SetActive(enable);
	}
}
