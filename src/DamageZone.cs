/*
 * Damages objects inside a trigger on a per-object countdown. Entering registers the object with a
 * full m_secondsBetweenDamage timer. Each stay call subtracts Time.deltaTime and, when the timer
 * reaches zero, sends TakeDamage and resets it; leaving forgets the object. With
 * m_dealDamageInstantly, damage also lands on entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageZone : MonoBehaviour 
{
	public DamageInfo m_damageInfo;
	public float m_secondsBetweenDamage;
	public bool m_dealDamageInstantly;
	
	private Dictionary<GameObject,float> m_objectTimers = new Dictionary<GameObject,float>(5);
	private bool m_enableDamage = true;

    public bool DamageEnabled
    {
        get { return m_enableDamage; }
        set
        {
            m_enableDamage = value;
            // Turning damage back on in instant mode zeroes every timer, so objects already inside
            // are hit on their next stay call.
            if( m_enableDamage && m_dealDamageInstantly )
            {
                GameObject[] keys = new GameObject[m_objectTimers.Keys.Count];
                m_objectTimers.Keys.CopyTo( keys, 0 );
                for( int i = 0; i < m_objectTimers.Count; i++ )
                {
                    GameObject obj = keys[i];
                    m_objectTimers[obj] = 0;
                }
            }
        }
    }

	// Use this for initialization
	void Awake () 
	{
		m_damageInfo.attackingObject = gameObject;
	}
	
	void OnTriggerEnter ( Collider other) 
	{
		if(!m_objectTimers.ContainsKey(other.gameObject))
		{
			m_objectTimers.Add(other.gameObject, m_secondsBetweenDamage);
		}
		
		//This can happen in the same frame as an enter trigger call
		if(m_dealDamageInstantly && m_enableDamage)
        {
			// The timer is copied out and written back because DealDamage resets it through a ref
			// parameter.
			float timer = m_objectTimers[other.gameObject];
            DealDamage( other.gameObject, ref timer );
			m_objectTimers[other.gameObject] = timer;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		// While damage is disabled, timers pause instead of counting down.
		if(!m_enableDamage || !m_objectTimers.ContainsKey(other.gameObject))
		{
			return;
		}
		
		float objectTimer = m_objectTimers[other.gameObject];
		objectTimer -= Time.deltaTime;
		// With 0.5 seconds between hits and 0.02-second steps, about the 25th stay call brings the
		// timer to zero and deals damage.
		if(objectTimer <= 0.0f) 
		{
            DealDamage( other.gameObject, ref objectTimer );
		}
		
		m_objectTimers[other.gameObject] = objectTimer;		
	}
	
	void OnTriggerExit(Collider other)
	{
		m_objectTimers.Remove(other.gameObject);				
	}
	
    void DealDamage( GameObject objectToDamage, ref float objectTimer )
    {
        objectToDamage.SendMessage( "TakeDamage", m_damageInfo, SendMessageOptions.DontRequireReceiver );
        // Resetting to the full interval, rather than adding to it, drops any overshoot below
        // zero.
        objectTimer = m_secondsBetweenDamage;
    }
}
