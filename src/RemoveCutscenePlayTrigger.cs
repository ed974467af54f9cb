/*
 * RemoveTrigger destroys this object's SequenceTrigger component and deactivates every object
 * listed in m_objectsToDisable.
 */
using UnityEngine;

public class RemoveCutscenePlayTrigger : MonoBehaviour {
	
	private SequenceTrigger m_trigger;
	
	public GameObject[] m_objectsToDisable;
	
	// Use this for initialization
	void Start () {
		m_trigger = gameObject.GetComponent<SequenceTrigger>();
	}

	void RemoveTrigger()
	{
		Destroy(m_trigger);
		
		for(int i = 0; i < m_objectsToDisable.Length; i++)
		{
			m_objectsToDisable[i].SetActive(false);
		}
	}
}
