/*
 * The player's controls, read once a frame by GameManager's call to Update. Keyboard and pad come
 * from Unity's Input Manager entries: axes "Horizontal" and "Vertical", buttons "Jump", "Crouch",
 * "Swat", "Fire" and "Pause". On touch platforms the player's TouchControlHandler adds its buttons,
 * its normalized steer replaces the axes while a movement finger is held, and any touch counts as
 * Pause (to skip). FireReleased is true while fire was up the frame before, so a press starts one
 * shot and holding it starts no other; PauseReleased is true while Pause is up.
 */
using UnityEngine;

public class InputManager
{
	public enum InputControlMode
	{
		PLATFORMER,
		SHOOTER
	}

	private InputControlMode m_controlMode = InputControlMode.PLATFORMER;
	private float m_horizontal = 0.0f;
	private float m_vertical = 0.0f;
	private bool m_jumpPressed = false;
	private bool m_crouchPressed = false;
	private bool m_swatPressed = false;
	private bool m_firePressed = false;
	private bool m_fireReleased = true;
	private bool m_pausePressed = false;

	public InputControlMode ControlMode
	{
		get { return m_controlMode; }
		set { m_controlMode = value; }
	}

	public float Horizontal
	{
		get { return m_horizontal; }
	}

	public float Vertical
	{
		get { return m_vertical; }
	}

	public bool JumpPressed
	{
		get { return m_jumpPressed; }
	}

	public bool CrouchPressed
	{
		get { return m_crouchPressed; }
	}

	public bool SwatPressed
	{
		get { return m_swatPressed; }
	}

	public bool FirePressed
	{
		get { return m_firePressed; }
	}

	public bool FireReleased
	{
		get { return m_fireReleased; }
	}

	public bool PausePressed
	{
		get { return m_pausePressed; }
	}

	public bool PauseReleased
	{
		get { return !m_pausePressed; }
	}

	public void Update()
	{
		float horizontal = Input.GetAxis( "Horizontal" );
		float vertical = Input.GetAxis( "Vertical" );
		bool jump = Input.GetButton( "Jump" );
		bool swat = Input.GetButton( "Swat" );
		bool fire = Input.GetButton( "Fire" );
		bool pause = Input.GetButton( "Pause" );

		if( UnityDefines.IsTouch )
		{
			GameObject player = GameManager.Instance.PlayerObject;
			TouchControlHandler touchControls = player != null ? player.GetComponent<TouchControlHandler>() : null;
			if( touchControls != null )
			{
				// The drag in pixels is not used: the handler's normalized offset is the steer.
				float dragVertical = 0.0f;
				float dragHorizontal = 0.0f;
				bool skip = false;
				touchControls.ProcessTouchEvents( ref jump, ref swat, ref fire, ref skip, ref dragVertical, ref dragHorizontal );

				Vector2 steer = touchControls.NormalizedTouchOffset;
				if( steer != Vector2.zero )
				{
					horizontal = steer.x;
					vertical = steer.y;
				}
				pause |= skip;
			}
		}

		m_horizontal = horizontal;
		m_vertical = vertical;
		m_jumpPressed = jump;
		m_crouchPressed = Input.GetButton( "Crouch" );
		m_swatPressed = swat;
		m_fireReleased = !m_firePressed;
		m_firePressed = fire;
		m_pausePressed = pause;
	}
}
