/*
 * Trigger volume that reports whether a living player is inside, caching the player's Health to
 * clear the flag once the player dies.
 */
using UnityEngine;

[AddComponentMenu("AI/Detect Player")]
public class DetectPlayer : MonoBehaviour
{
	bool m_playerInArea = false;
	GameObject m_playerObject;
	private Health m_playerHealth;

	public bool PlayerInArea { get { return m_playerInArea; } }
	public GameObject PlayerObject { get { return m_playerObject; } }
	
	public void OnTriggerEnter( Collider other )
	{
		if ( other.gameObject.tag == "Player" )
		{
			Health health = (Health)other.gameObject.GetComponent( typeof( Health ) );
			m_playerHealth = health;
			// A player that enters already dead is not recorded, though its Health is still
			// cached.
			if (health.IsAlive)
			{
				m_playerInArea = true;
				m_playerObject = other.gameObject;
			}
		}
	}
	
	public void OnTriggerExit( Collider other )
	{
		if ( other.gameObject.tag == "Player" )
		{
			m_playerInArea = false;
			m_playerObject = null;
		}
	}

	void Update()
	{
		// Death clears only the flag; PlayerObject still holds the player until it leaves.
		if (m_playerInArea && m_playerHealth != null && !m_playerHealth.IsAlive)
			m_playerInArea = false;
	}

    void OnDisable()
    {
        m_playerInArea = false;
    }

}
