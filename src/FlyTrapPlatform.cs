/*
 * Tracks the objects on a trap platform from landing and leaving messages, and kills them on
 * request. A landing object is listed only if its Health reports alive. During KillAllOnPlant,
 * leave reports are queued and applied after the loop, because removing from the list inside its
 * foreach would invalidate the enumeration.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyTrapPlatform : MonoBehaviour {

    private bool m_enabled = true;
	private List<GameObject> m_objectsOnPlant = new List<GameObject>(5);
    private List<GameObject> m_objectsToRemove = new List<GameObject>(5);
    
    public bool Enabled 
    { 
        get 
        {
            return m_enabled;
        }
        set
        {
            m_enabled = value;
            // Also toggles this object's collider, so a disabled platform stops detecting contact.
            collider.enabled = value;
        }   
    }
    public List<GameObject> ObjectsOnPlatform
    {
        get
        {            
            // Returns the live list rather than a copy, so callers see later changes.
            return m_objectsOnPlant;
        }
    }

    public GameObject Player
    {
        get
        {
            return m_player;
        }
    }

    void ObjectHasLanded(LandedParams landedParams)
    {
        // Records the most recent lander even when it is dead. Any leave clears it, whichever
        // object left.
        m_player = landedParams.gameObject;
        Health healthScr = m_player.GetComponent<Health>();
        if(healthScr.IsAlive)
        {
            m_objectsOnPlant.Add(m_player); 
        }        
    }

	void ObjectHasLeft(GameObject leftObject)
    {
        m_player = null;
        if(!inTheMiddleOfKillingStuff)
        {
		    m_objectsOnPlant.Remove(leftObject);
        }
        else
        {
            m_objectsToRemove.Add(leftObject);
        }
    }

    private bool inTheMiddleOfKillingStuff = false;
	public void KillAllOnPlant()
	{
        inTheMiddleOfKillingStuff = true;
        foreach(GameObject obj in m_objectsOnPlant)
		{
			obj.SendMessage("Kill", DamageInfo.DamageType.FlyTrap);
		}
        // The flag is cleared before the queue is flushed, so the flush itself removes directly.
        inTheMiddleOfKillingStuff = false;

        //clear out removed objects
        foreach(GameObject obj in m_objectsToRemove)
        {
            m_objectsOnPlant.Remove(obj);
        }
        m_objectsToRemove.Clear();
	}

    GameObject m_player;
}
