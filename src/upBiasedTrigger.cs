/*
 * Applies an upward camera bias while the player is inside this trigger and removes it on exit,
 * through the main camera's side-scroller controller.
 */
using UnityEngine;

public class upBiasedTrigger : MonoBehaviour {
	
	GameObject m_cam;
	SideScrollerCamera m_sideCamController;
	
	public float biasAmount = 4.0f;

	// Use this for initialization
	void Start () {
		m_cam = GameObject.FindGameObjectWithTag("MainCamera");
		m_sideCamController = m_cam.GetComponent<SideScrollerCamera>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player")
		{
			// Runs on every physics step while the player stays inside, and passes this trigger so
			// that RemoveUpBias can match the same entry.
			m_sideCamController.AddUpBias(this, biasAmount);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			m_sideCamController.RemoveUpBias(this);
		}	
	}
}
