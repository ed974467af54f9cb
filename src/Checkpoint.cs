using UnityEngine;

/// <summary>
/// A checkpoint is a save state for an object. It has a collider and when an object with the tag 'player' enters, it calls OnCheckPointEntered.
/// </summary>
public class Checkpoint : MonoBehaviour 
{
	public Transform m_spawnPoint;
    public DirectionUtil.DIRECTION m_exitDirection = DirectionUtil.DIRECTION.RIGHT;

	public void OnTriggerEnter(Collider other)
	{		
		if(other.gameObject.tag =="Player")
        {
			other.gameObject.SendMessage("OnCheckPointEntered", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
