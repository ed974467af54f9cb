/*
 * Trigger-based hit zone. While enabled, it sends TakeDamage with its DamageInfo to colliders
 * whose tag is in m_tagsToAttack, or to any collider when that list is empty. Each target is hit
 * once per visit, or on every stay call when m_continuousDamage is set. Enter and stay run the
 * same check, and the attacked and messaged lists stop repeats until the object leaves or the
 * attack is disabled. An optional m_objectToMessage receives OnAttackZoneEntered, OnAttackHit and
 * OnAttackZoneExited.
 */
using UnityEngine;
using System.Collections.Generic;

public class Attack : MonoBehaviour 
{
    public DamageInfo m_damageInfo;
    public bool m_continuousDamage;
    public string[] m_tagsToAttack = {"Enemy"};
    public GameObject m_objectToMessage;
    public bool m_sendOnAttackZoneEnteredEvent;

	List<GameObject> m_objectsAttacked = new List<GameObject>();
    List<GameObject> m_objectsMessaged = new List<GameObject>();

    private bool m_enabled = false;

    private void Awake()
	{
		// Stamps this object as the attacker so receivers of TakeDamage can tell the source.
		m_damageInfo.attackingObject = gameObject;
	}

    public void EnableAttack(bool enable)
    {
        m_enabled = enable;
        if (!enable)
        {
            // Clearing the list lets the same targets be hit again once the attack is re-enabled.
            m_objectsAttacked.Clear();
        }
    }

    public bool IsAttackEnabled()
    {
        return m_enabled;
    }

    void OnDisable()
    {
        m_objectsAttacked.Clear();
		m_objectsMessaged.Clear();
    }

    bool MessagingAllowed( Collider other )
    {
        return m_sendOnAttackZoneEnteredEvent &&
            m_objectToMessage != null &&
            !m_objectsMessaged.Contains( other.gameObject );
    }

    void ObjectInAttackZone( Collider other )
    {
        if( CanAttack( other ) )
        {
            if( MessagingAllowed( other) )
            {
                // Unlike the other messages, this uses the default SendMessage option, which
                // requires m_objectToMessage to implement OnAttackZoneEntered.
                m_objectToMessage.SendMessage( "OnAttackZoneEntered", this );
                m_objectsMessaged.Add( other.gameObject );
            }

            PerformDamage( other );
        }
    }

	void OnTriggerEnter( Collider other )
    {
        ObjectInAttackZone( other );
	}

	void OnTriggerStay( Collider other )
    {
        ObjectInAttackZone( other );
	}

	void OnTriggerExit( Collider other ) 
	{
		m_objectsAttacked.Remove(other.gameObject);
        // Removing the object first lets MessagingAllowed pass for it, so the exit message is sent
        // for valid targets.
        m_objectsMessaged.Remove( other.gameObject );
        if( MessagingAllowed( other ) && CanAttack( other ) )
        {
            m_objectToMessage.SendMessage("OnAttackZoneExited", this, SendMessageOptions.DontRequireReceiver);
        }
	}

	bool CanAttack(Collider other)
	{
		// An empty tag list makes every collider a valid target.
		bool canAttack = m_tagsToAttack.Length == 0;
		if(!canAttack)
		{
			string tagCheck = other.tag;
			foreach(string validTag in m_tagsToAttack)
			{
				canAttack |= (validTag == tagCheck);
			}
		}
		
		return canAttack;
	}
	
	void PerformDamage( Collider other )
	{
        // Without continuous damage, the attacked list limits each object to one hit until it
        // exits.
        if( m_enabled &&
            ( m_continuousDamage ||
              !m_objectsAttacked.Contains( other.gameObject ) ) )
		{
			other.gameObject.SendMessage("TakeDamage", m_damageInfo, SendMessageOptions.DontRequireReceiver);
            if( m_objectToMessage != null )
            {
                m_objectToMessage.SendMessage("OnAttackHit",this, SendMessageOptions.DontRequireReceiver);
            }
			m_objectsAttacked.Add(other.gameObject);	
		}
	}
}
