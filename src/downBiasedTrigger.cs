/*
 * Pushes the main camera's SideScrollerCamera down by biasAmount on every physics step the player
 * stays in this trigger, and removes this trigger's down bias when the player leaves.
 */
using UnityEngine;


public class downBiasedTrigger : MonoBehaviour {
	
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
			// Passes this, so the later RemoveDownBias(this) names the same trigger.
			m_sideCamController.AddDownBias(this, biasAmount);
		}
	}
	
	void OnTriggerExit(Collider other) {

		if (other.tag == "Player") {
			m_sideCamController.RemoveDownBias(this);
		}
		
	}
}
