/*
 * Moves the character during cutscenes by applying the animator's root motion through the
 * CharacterController, adding a fall speed that builds up until the controller reports ground.
 */
using UnityEngine;

public class PlayerCutsceneController : MonoBehaviour 
{
	private Animator m_animator;
	CharacterController m_characterController;
	Vector3 m_gravity = Vector3.zero;

	public void SetDirection( DirectionUtil.DIRECTION direction ) 
	{ 
	}

	// Use this for initialization
	void Start () 
	{
		m_animator = GetComponent<Animator>();
		m_characterController = GetComponent<CharacterController>();
	}
	
	void OnAnimatorMove()
	{
		// The animator calls this on disabled scripts too: the player's controller moves him then.
		if( !enabled )
			return;
		Vector3 animDeltaPos = m_animator.deltaPosition;
		// Fall speed grows each call by the frame's time, e.g. with gravity -9.81 and a 0.02 s frame it gains -0.196.
		m_gravity.y += Physics.gravity.y * Time.deltaTime;
		m_characterController.Move( animDeltaPos + m_gravity * Time.deltaTime );
		if( m_characterController.isGrounded )
		{
			m_animator.SetBool( "Grounded", true );
			m_gravity.y = 0f;
		}
	}

}
