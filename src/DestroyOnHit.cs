/*
 * Destroys its own object when a non-trigger collider enters. With an empty m_tagToHit any such
 * collider counts; otherwise its tag must be in the list.
 */
using UnityEngine;

public class DestroyOnHit : MonoBehaviour {
	
	public string[] m_tagToHit;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.isTrigger)
			return;
		
		bool shouldDestroy = false;
		if(m_tagToHit.Length == 0)
			shouldDestroy = true;
		else
		{	
			string tag = other.tag;
			foreach(string tagCompare in m_tagToHit)
			{
				if(tag == tagCompare)
				{
					shouldDestroy = true;
					break;
				}
			}
		}
		
		if(shouldDestroy)
		{
			Destroy(this.gameObject);
		}	
	}
}
