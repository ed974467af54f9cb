/*
 * Brings the player back after death. Revive either restores control at once or, when a
 * clone-o-matic is assigned, hides the player and turns on per-frame handling. Update then waits
 * for the machine's doors to open, requests the respawn animation and places the player at the
 * checkpoint. When that animation ends, Update re-enables the platformer controller, closes the
 * machine and turns itself off. While this runs, OnAnimatorMove moves the transform directly by
 * the animator's root motion.
 */
using UnityEngine;

public class PlayerRevive : MonoBehaviour 
{
	private PlayerPlatformerController m_platformerController = null;
	private Animator m_animator = null;
	private Health m_health = null;
	private CheckpointManager m_checkpointManager = null;
	
	private bool m_enteredReviveAnimation = false;
	private readonly int ANIMATOR_STATE_RESPAWN_LEFT = Animator.StringToHash( "Base Layer.Respawn Left" );
	private readonly int ANIMATOR_STATE_RESPAWN_RIGHT = Animator.StringToHash( "Base Layer.Respawn Right" );
	
	// Use this for initialization
	void Start () 
	{
		m_platformerController = GetComponent<PlayerPlatformerController>();
		m_animator = GetComponent<Animator>();
		m_health = GetComponent<Health>();
		m_checkpointManager = GetComponent<CheckpointManager>();
		
		// Stays off until Revive turns it on, so Update runs only during a clone-o-matic revive.
		enabled = false;
	}
	

	void Update()
	{
		if( m_platformerController.CurrentCloneOMatic == null 
			|| !m_platformerController.CurrentCloneOMatic.DoorsOpen )
		{
			return;
		}
		
		AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo( 0 );
		bool inRespawnState = 
			stateInfo.nameHash == ANIMATOR_STATE_RESPAWN_LEFT || stateInfo.nameHash == ANIMATOR_STATE_RESPAWN_RIGHT;
		
		// Remove respawn flag after animation starts
		// this just prevents one animation loop
		if( inRespawnState )
		{
			// The player snaps to the spawn point only on the first respawn frame; later frames
			// let root motion move it.
			if( !m_enteredReviveAnimation )
			{
				transform.position = m_checkpointManager.ActiveCheckpoint.m_spawnPoint.position;
			}
			m_animator.SetBool("Respawn", false);
			m_enteredReviveAnimation = true;
		}
		// Wait for clone-o-matic comeback!
		else if( m_enteredReviveAnimation )
		{
			// Leaving the respawn state after entering it means the animation has finished.
			m_platformerController.enabled = true;
			m_enteredReviveAnimation = false;

			if( m_platformerController.CurrentCloneOMatic != null )
			{
				m_platformerController.CurrentCloneOMatic.Close();
			}

			enabled = false;
		}
		else
		{
			// Runs every frame until the animator reaches a respawn state, making the player
			// visible, controllable and no longer invincible.
			m_animator.SetBool("Respawn",true);
			m_platformerController.EnableRender();
			m_platformerController.EnableControl(true);

			m_health.m_invincible = false;
			m_checkpointManager.MoveObjectToCheckpoint();
		}
	}
	
	void Revive()
	{
		m_animator.SetBool("TakeDamage", false);
		m_animator.SetBool("KnockBack", false);
		
		if( m_platformerController.CurrentCloneOMatic == null )
		{
			m_platformerController.enabled = true;
			m_platformerController.EnableControl( true );
			
			m_health.m_invincible = false;
			enabled = false;
		}
		else
		{
			m_platformerController.enabled = false;
			m_platformerController.DisableRender();
			m_platformerController.EnableControl( false );
			
			enabled = true;
			
			transform.rotation = Quaternion.Euler( 0f, 180f, 0f );
		}
	}
	
	void OnAnimatorMove()
	{
		Vector3 position = transform.position;
		position += m_animator.deltaPosition;
		transform.position = position;
		
		Quaternion rotation = transform.rotation;
		rotation *= m_animator.deltaRotation;
		transform.rotation = rotation;
	}
}
