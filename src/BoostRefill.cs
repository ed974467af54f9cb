/*
 * Pickup that boosts the player, plays the collect sound, and hides itself until the parent
 * ReappearTimer shows it again.
 */
using UnityEngine;

public class BoostRefill : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Player")
		{
			other.gameObject.SendMessage("TriggerBoost");
			GameManager.Instance.AudioManager.Play("Collect", "Boost", Vector3.zero, other.transform);
			((transform.parent.GetComponent(typeof(ReappearTimer))) as ReappearTimer).m_isActive = false;
			gameObject.SetActive(false);
		}	
	}
}
