/*
 * Pushes the main camera's SideScrollerCamera left by biasAmount on every physics step the player
 * stays in this trigger, and removes this trigger's left bias when the player leaves.
 */
using UnityEngine;


public class leftBiasedTrigger : MonoBehaviour {
	
	public float biasAmount = 4;
	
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
			// Passes this, so RemoveLeftBias(this) on exit names the same trigger.
			m_sideCamController.AddLeftBias(this, biasAmount);
		}
	}
	
	void OnTriggerExit(Collider other) {
		
		if (other.tag == "Player") {
			m_sideCamController.RemoveLeftBias(this);
		}
		
	}
}
