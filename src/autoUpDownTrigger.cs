/*
 * Pushes the side-scrolling camera up or down while the player is inside this trigger, and picks
 * the direction again from how each jump or fall ends. Entry picks the first direction and the
 * first stay frame applies it. Update then follows jumps and landings, and exit clears both biases
 * and resets the flags for the next visit.
 */
using UnityEngine;


public class autoUpDownTrigger : MonoBehaviour {

	private bool playerEnteredAutoBias;
	/// <summary>
	/// Makes OnTriggerStay apply the entry direction only once per visit; OnTriggerExit clears it.
	/// </summary>
	private bool alreadyInitiatedIntialSetting;

	private bool previouslyNotGrounded;
	public float biasAmount = 4;
	
	private GameObject m_cam;
	private GameObject m_player;
	private PlayerPlatformerController m_playerController;
	private bool wasJumping;
	private float jumpingYLocation;
	private bool shouldBeUpBias;
	
	private SideScrollerCamera m_sideCamController;
	
	// Use this for initialization
	void Start () {
		
		m_cam = GameObject.FindGameObjectWithTag("MainCamera");
		m_sideCamController = m_cam.GetComponent<SideScrollerCamera>();
		m_player = GameObject.FindGameObjectWithTag("Player");

		if (m_player != null) {
			m_playerController = m_player.GetComponent<PlayerPlatformerController>();
		}
		
	}
	
	void Update() {
		
		if (playerEnteredAutoBias) {
			
			m_player = GameObject.FindGameObjectWithTag("Player");

			if (m_player != null) {
				m_playerController = m_player.GetComponent <PlayerPlatformerController>();
				
				if (m_playerController.m_jumping && !wasJumping) {
					wasJumping = true;
					jumpingYLocation = m_player.transform.position.y;
				}
				
				if (!m_playerController.m_grounded && !wasJumping) {
					previouslyNotGrounded = true;
				}
				
				// && binds before ||, so this block runs on landing after a jump, or on any frame
				// after the player left the ground without jumping. Example: jumping from y 2 and
				// landing at y 5 gives up bias, and landing at y 1 gives down bias.
				if (wasJumping && m_playerController.m_grounded && m_playerController != null || previouslyNotGrounded && m_playerController != null) {
					float currYLocation = m_player.transform.position.y;
					
					if (currYLocation > jumpingYLocation) {
						shouldBeUpBias = true;
						m_sideCamController.AddUpBias(this, biasAmount);
						m_sideCamController.RemoveDownBias(this);
					}
					
					// A fall without a jump always ends in down bias, even if the up branch above
					// ran first.
					if (currYLocation < jumpingYLocation || previouslyNotGrounded == true) {
						shouldBeUpBias = false;
						m_sideCamController.RemoveUpBias(this);
						m_sideCamController.AddDownBias(this, biasAmount);
					}
					
					wasJumping = false;
					previouslyNotGrounded = false;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {

		if (other.tag == "Player") {
			playerEnteredAutoBias = true;
			float triggerHeight = collider.bounds.size.y;
			float playerHeight = other.transform.position.y - collider.bounds.min.y;

			// Compares the player's height above the trigger's bottom with half its height: in a
			// trigger 10 high, a player 3 above its bottom starts with up bias.
			if (playerHeight < triggerHeight/2) {
				shouldBeUpBias = true;
			}
			else {
				shouldBeUpBias = false;
			}
		}
	}
	
	void OnTriggerStay(Collider other) {

		if (other.tag == "Player" && !alreadyInitiatedIntialSetting) {
			alreadyInitiatedIntialSetting = true;
			if (shouldBeUpBias) {
				m_sideCamController.AddUpBias(this, biasAmount);
				m_sideCamController.RemoveDownBias(this);
			}
			else {
				m_sideCamController.RemoveUpBias(this);
				m_sideCamController.AddDownBias(this, biasAmount);
			}
		}
	}
	
	void OnTriggerExit(Collider other) {

		if (other.tag == "Player") {
			m_sideCamController.RemoveUpBias(this);
			m_sideCamController.RemoveDownBias(this);
			playerEnteredAutoBias = false;
			alreadyInitiatedIntialSetting = false;
		}

	}
}
