/*
 * Reactivates all children m_SecondsToReappear seconds after a pickup clears m_isActive, then
 * rearms itself.
 */
using UnityEngine;

public class ReappearTimer : MonoBehaviour {

	private float m_timer = 0.0f;
	public bool m_isActive = true;
	public float m_SecondsToReappear = 3.0f;
	
	// Use this for initialization
	void Start () {
		m_isActive = true;
		m_timer = m_SecondsToReappear;
	}
	
	// Update is called once per frame
	void Update () {
		// A zero delay means the children never come back.
		if( m_isActive == false && m_SecondsToReappear != 0)
		{
			m_timer -= Time.deltaTime;
			
			if( m_timer <= 0 )
			{
				for (int i = 0; i < transform.childCount; i++)
				{
					transform.GetChild( i ).gameObject.SetActive(true);
				}
				// The timer reloads here so the next pickup waits the full delay again.
				m_timer = m_SecondsToReappear;
				m_isActive = true;
			}
		}
	}
	
}
