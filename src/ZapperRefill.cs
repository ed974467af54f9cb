/*
 * Fully refills the GUI's zapper meter on any trigger contact, plays the battery sound, and hides
 * itself until the parent ReappearTimer restores it.
 */
using UnityEngine;

public class ZapperRefill : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnEnable ()
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		GameObject gui = GameManager.Instance.m_GUI;	
		ZapperMeterController controller = gui.GetComponent<ZapperMeterController>();
		controller.refillZapperCompletely();
		
		GameManager.Instance.AudioManager.Play("Collect", "Battery", transform.position, null);

		ReappearTimer timer = transform.parent.GetComponent<ReappearTimer>();
		// Clearing this flag starts the parent's reappear countdown.
		timer.m_isActive = false;
		transform.gameObject.SetActive(false);
	}
}
