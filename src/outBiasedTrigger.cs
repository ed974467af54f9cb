/*
 * Pushes the main camera's SideScrollerCamera outward by biasAmount on every physics step the
 * player stays in this trigger, and removes this trigger's out bias when the player leaves.
 */
using UnityEngine;


public class outBiasedTrigger : MonoBehaviour {
	
	public float biasAmount = 1.3f;
	
	private GameObject m_cam;
	
	private SideScrollerCamera m_sideCamController;
	
	// Use this for initialization
	void Start () {
		
		m_cam = GameObject.FindGameObjectWithTag("MainCamera");
		
		m_sideCamController = m_cam.GetComponent <SideScrollerCamera>();
		
	}
	
	void Update() {
		
	}
	
	void OnTriggerStay(Collider other) {

		if (other.tag == "Player") {
			// Passes this, so RemoveOutBias(this) on exit names the same trigger.
			m_sideCamController.AddOutBias(this, biasAmount);
		}
	}
	
	void OnTriggerExit(Collider other) {
		
		if (other.tag == "Player") {
			m_sideCamController.RemoveOutBias(this);
		}
		
	}
}
