/*
 * Moves a jetpack flyer along a path each physics step. Steering input is eased into a smoothed
 * steer vector, which drives the animator, a sideways or vertical offset through
 * TetheredObjectController, and a smoothed roll and pitch. The forward speed is written into the
 * PathFollow tracker. Holding jump spends boost fuel, and UpdateSpeed sets the target speed and
 * camera FOV, while UpdateSpeedEffects scales the jet particles and boost volume to the current
 * speed. A crash drops speed at once and ignores further hits for a while. The scene reloads once
 * the summed distance to the fly boss grows too large.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Behaviour for the flight chase gameplay
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(TetheredObjectController))]
[AddComponentMenu("Player/Player Fly Chase Controller")]
public class PlayerFlyChaseController : MonoBehaviour
{
	public float pitchRotationAmount = 1.0f;

	public float m_playerSpeed = 100.0f;	//movement speed
	public float m_boostSpeed = 150.0f;
	public float m_flyingFOV = 60.0f;
	public float m_boostFOV = 100.0f;
	public float m_boostCamDistance = 10.0f;
	public float m_maxSteeringRoll = 20.0f;		//the maximum amount the character will roll when steering to either side
	public float m_maxSteeringPitch = 20.0f;	//the maximum amount that the character will rotate on the local X axis when moving up or down
	public float m_horizontalAnimationSensitivity = 0.75f;
	public float m_timeToDisableCollisionsOnObstacle = 2.5f;	//how long should the object be "off" after hitting an obstacle
	public float m_jetpackTrailAtMaxBoost = 300.0f;	//the amount of jetpack trail the object should use
	public float m_flyEscapeDistance = 150.0f;	//how far can the player get from the fly boss before it's "game over".
	public float m_speedBoostOnPickup = 20.0f;
	public float m_speedDropOnCollision = 40.0f;
	public float m_speedOnCollision = 10.0f;	
	/// <summary>
	/// With the default of 0.2 and a full tank of 1, holding boost lasts five seconds.
	/// </summary>
	public float m_boostUsageRate = 0.2f;	//how much boost ammo should be used in a second (therefore, 1 means boost will last for a second of normal usage)
	/// <summary>
	/// Added by TriggerBoost; the tank is capped at 1.
	/// </summary>
	public float m_boostPickupFuelAmount = 0.2f;
	/// <summary>
	/// Largest change in the length of the steer vector per second; FixedUpdate moves
	/// m_currentSteer toward the input by at most this times the step time.
	/// </summary>
	public float m_steerAcceleration = 0.01f;	//percentage steering applied per second

	public RangeFloat m_playerSteerSpeed;
	public RangeFloat m_playerSteerSpeedVertical;

	/// <summary>
	/// Current speed is mapped across this range to pick the horizontal and vertical steering
	/// speeds, so steering responds differently at normal and boost speed.
	/// </summary>
	public RangeFloat m_speedRangeForSteeringMap;

	public ParticleSystem m_normalJetParticleSystem;
	public ParticleSystem m_boostJetParticleSystem;
	
	public GameObject m_hitObstacleEffect;

	private GameObject m_player;				//Tthe player object
	private Animator m_animator;				
	private TetheredObjectController m_tetherController;
	private PathFollow m_tracker;				//The Path Follow script that is controlling this object
	private float m_playerCurrentSpeed;			//Movement speed	
	private float m_wantedSpeed;
	/// <summary>
	/// Seconds left during which ProcessCollision ignores new hits; it counts down only in unpaused
	/// FixedUpdate steps.
	/// </summary>
	private float m_lastHitTimer = 0;
	private Quaternion m_movementRotation;
	private Rigidbody m_myBody;
	private Transform m_myTransform;
	private FlyChaseCameraController m_chaseCameraController;
	private FlyBossFlight m_flyBoss;
	/// <summary>
	/// Boost fuel from 0 to 1, filled by TriggerBoost and drained while jump is held.
	/// </summary>
	private float m_boostAmount;

	static int ANIMATION_DEATH = Animator.StringToHash("Base Layer.Death");
	
	private bool m_controlEnabled = true;

	public bool isPaused = false;
	public GameObject readyImage;

	private GameObject m_fly;

	// Use this for initialization 
	private void Awake () 
	{
		// Awake depends on scene objects tagged "FlyBoss" and "Flight Tracker", plus a
		// FlyChaseCameraController.
		m_fly = GameObject.FindGameObjectWithTag( "FlyBoss" );
		m_flyBoss = m_fly.GetComponent<FlyBossFlight>();
		m_myTransform = transform;
		m_myBody = rigidbody;
		m_lastHitTimer = 0;
		// Cleared here so that the UpdateSpeed call at the end of Awake starts the boost audio
		// exactly once.
		m_boostAudioElem = null;

		readyImage.SetActive( false );

		Quaternion startRotation = Quaternion.Euler( 0, 0, 0 );
		m_myTransform.rotation = startRotation;
		// Setting both the transform and the body keeps them in agreement, because FixedUpdate
		// builds its rotation from the body's rotation.
		m_myBody.MoveRotation( startRotation );

		m_tetherController = GetComponent<TetheredObjectController>();
		m_animator = GetComponent<Animator>();

		// Setup the Path Follow object
		GameObject tempFollow = GameObject.FindGameObjectWithTag("Flight Tracker");
		m_tracker = tempFollow.GetComponent<PathFollow>();

		m_tracker.m_speed = m_playerCurrentSpeed = m_playerSpeed;

		m_chaseCameraController = FindObjectOfType( typeof( FlyChaseCameraController ) ) as FlyChaseCameraController;

		m_normalJetParticleSystem.gameObject.SetActive( true );
		m_normalJetParticleSystem.enableEmission = true;
		m_normalJetParticleSystem.Play();

		m_boostJetParticleSystem.gameObject.SetActive( true );
		m_boostJetParticleSystem.enableEmission = true;
		// Boost jets run with no emission until UpdateSpeedEffects raises the rate in proportion
		// to speed.
		m_boostJetParticleSystem.emissionRate = 0;
		m_boostJetParticleSystem.Play();
		
		m_animator.SetLayerWeight( 1, 1 );
		// Must come after the camera controller lookup, since UpdateSpeed sets the camera FOV.
		UpdateSpeed( m_playerSpeed );
	}
	


	/// <summary>
	/// Raw stick input for this step; m_currentSteer is the eased value that actually drives
	/// movement.
	/// </summary>
	private Vector2 m_desiredSteer;
	private Vector2 m_currentSteer;

	private void FixedUpdate()
	{
		if( isPaused )
		{
			return;
		}

		if( m_lastHitTimer > 0 )
		{
			m_lastHitTimer -= Time.fixedDeltaTime;
		}
		
		InputManager input = GameManager.Instance.InputManager;
		
		//local steering direction
		float xMove = 0;
		float yMove = 0;

		// With controls disabled, the desired steer is zero, so the current steer eases back to
		// centre at the steer acceleration rate.
		if( m_controlEnabled )
		{
			xMove = input.Horizontal;
			yMove = GameManager.Instance.UseInvertedControlsForFlight ? -input.Vertical : input.Vertical;
		}

		m_desiredSteer.x = xMove;
		m_desiredSteer.y = yMove;

		Vector2 deltaSteer = m_desiredSteer - m_currentSteer;
		float maxAdjust = m_steerAcceleration * Time.fixedDeltaTime;

		// Limits the step to maxAdjust. For example, with a 0.02 s step and the default 0.01, the
		// steer vector moves only 0.0002 per step toward the input.
		float adjustMagnitude = Mathf.Min( deltaSteer.magnitude, maxAdjust );
		Vector2 adjust = deltaSteer.normalized * adjustMagnitude;

		m_currentSteer += adjust;
		// Keeps diagonal steering within the unit circle, so combined input is never stronger than
		// full input on one axis.
		if( m_currentSteer.magnitude > 1 )
		{
			m_currentSteer.Normalize();
		}

		//Animation
		float horiz = m_currentSteer.x * m_horizontalAnimationSensitivity;
		float vert = m_currentSteer.y;

		if( horiz != 0 || vert != 0 )
		{
			m_animator.SetBool( "Steering", true );
	
			float absVert = Mathf.Abs( vert );
			float absHoriz = Mathf.Abs( horiz );

			float totalAbs = absVert + absHoriz;
			// The branch guarantees totalAbs is above zero. For example, horiz 0.3 and vert 0.1
			// give 0.75, meaning mostly horizontal.
			float percentHoriz = absHoriz / totalAbs;
			
			m_animator.SetFloat("VertToHorz", percentHoriz );
			
			m_animator.SetFloat( "Horizontal", horiz );
			m_animator.SetFloat( "Vertical", vert );
		}
		else
		{
			m_animator.SetBool("Steering", false);
		}

		//if there is boost then let the player use it
		if( input.JumpPressed && m_boostAmount > 0 )
		{
			m_boostAmount -= m_boostUsageRate * Time.fixedDeltaTime;
			m_boostAmount = Mathf.Max( 0f, m_boostAmount );

			m_animator.SetBool( "Boost", true );
			UpdateSpeed( m_boostSpeed );
		}
		else
		{
			m_animator.SetBool( "Boost", false );
			UpdateSpeed( m_playerSpeed );
		}
		
		float xMoveCalculated;
		float yMoveCalculated;
			
		//Map these to screen area
		float maxX = MathsHelper.Map( m_playerCurrentSpeed, m_speedRangeForSteeringMap.min, m_speedRangeForSteeringMap.max, m_playerSteerSpeed.min, m_playerSteerSpeed.max );
		float maxY = MathsHelper.Map( m_playerCurrentSpeed, m_speedRangeForSteeringMap.min, m_speedRangeForSteeringMap.max, m_playerSteerSpeedVertical.min, m_playerSteerSpeedVertical.max );

		xMoveCalculated = maxX * Time.fixedDeltaTime;
		yMoveCalculated = maxY * Time.fixedDeltaTime;

		// Per-step offsets are the eased steer scaled by a speed-dependent steering rate.
		xMove = m_currentSteer.x * xMoveCalculated;
		yMove = m_currentSteer.y * yMoveCalculated;

		//using the jetpack
		GameManager.Instance.AudioManager.Play( "Player Flight", "Jetpack", Vector3.zero, m_myTransform );
			
		//gradually move to the wanted speed
		m_playerCurrentSpeed = Mathf.Lerp( m_playerCurrentSpeed, m_wantedSpeed, 2.0f * Time.fixedDeltaTime );
		
		UpdateSpeedEffects();

		// Tell the tracker to update at our set speed
		m_tracker.m_speed = m_playerCurrentSpeed;
		
		//change the camera boom distance based on speed boost
		m_chaseCameraController.TetherDistance = Mathf.Lerp( m_chaseCameraController.TetherDistance, m_boostCamDistance, 0.05f );

		//compose the move vector
		Vector3 moveVector = new Vector3( xMove, yMove );
		m_tetherController.Move( moveVector );

		// xMove / xMoveCalculated equals m_currentSteer.x. So with steer 0.5 and a 20° maximum,
		// the roll is -10°; with controls disabled, the stored banking angle is used.
		float bankingRotation = m_controlEnabled ? ( -xMove / xMoveCalculated ) * m_maxSteeringRoll : m_bankingAngle;
		float pitchingRotation = ( yMove * -pitchRotationAmount / yMoveCalculated ) * m_maxSteeringPitch;
		float yawRotation = 0;

		Quaternion rotationModifier = Quaternion.Euler( pitchingRotation, yawRotation, bankingRotation );
		// Moves 5% toward the target tilt each step so roll and pitch settle smoothly.
		m_movementRotation = Quaternion.Lerp( m_movementRotation, rotationModifier, 0.05f );

		Quaternion newRotation = m_myBody.rotation;			
		// The tilt is applied on top of the body's rotation and written only to the transform.
		newRotation *= m_movementRotation;
		
		m_myTransform.rotation = newRotation;		

		Vector3 playerPosition = m_tracker.transform.position;
		float distanceToPlayer = Vector3.Distance( m_myTransform.position, playerPosition );
		float distanceToFly = Vector3.Distance( m_fly.transform.position, playerPosition );
		// The cast applies before the division, so it is integer division. For example, distances
		// of 400 and 105.7 give 505 / 10 - 1 = 49.
		int flyDistance = ((int)(distanceToFly + distanceToPlayer)/10)-1;
		//Check to see if the fly should catch the player

		GameManager.Instance.HUDManager.UpdateFlyDistance( flyDistance );

		// With the default of 150, the summed distances must reach about 1510 before the current
		// scene is reloaded.
		if( flyDistance >= m_flyEscapeDistance )
		{			
			Application.LoadLevel( Application.loadedLevelName );
		}
	}

	public void RefillBoost()
	{
		
	}

	public float GetBoostLevel()
	{
		return m_boostAmount;
	}

	public float GetSpeedLevel()
	{
		// Gives 0 at normal speed and 1 at boost speed. It goes negative after a crash: (10 - 100)
		// / (150 - 100) = -1.8 with the defaults.
		return ( m_playerCurrentSpeed - m_playerSpeed ) / ( m_boostSpeed - m_playerSpeed );
	}

	public void TriggerBoost()
	{
		// Each pickup adds fuel, capped at a full tank of 1.
		m_boostAmount += m_boostPickupFuelAmount;
		m_boostAmount = Mathf.Min( 1.0f, m_boostAmount );
	}

	public void OverridePlayerSpeeds( float normalSpeed, float boostSpeed )
	{
		m_playerSpeed = normalSpeed;
		m_boostSpeed = boostSpeed;

		// The current speed is set at once rather than eased, so the tracker jumps to the new
		// normal speed.
		m_playerCurrentSpeed = normalSpeed;
		m_tracker.m_speed = m_playerCurrentSpeed;

		UpdateSpeed( normalSpeed );
	}

	float ForceToNorm( float val )
	{
		if( val < 0 )
		{
			return -1;
		}
		else if( val > 0 )
		{
			return 1;
		}

		return 0;
	}

	void OnControllerColliderHit( ControllerColliderHit hit )
	{
		// Both collision callbacks go through ProcessCollision, so its hit timer gates them
		// together.
		ProcessCollision( hit.collider );
	}

	private void OnCollisionEnter( Collision coll )
	{
		ProcessCollision( coll.collider );
	}

	#region Speed Change Related Functions
	
	private AudioManager.AudioSourceElementMap m_boostAudioElem;

	private void UpdateSpeed( float wantedSpeed )
	{
		// Target speed is always between normal and boost speed. For example, 150 of 100 to 150
		// gives ratio 1 and FOV 60 + 1 × 40 = 100.
		m_wantedSpeed = Mathf.Clamp( wantedSpeed, m_playerSpeed, m_boostSpeed );
	
		//calc a ration to match the boost speed level
		float wantedToPlayerRatio = ( m_wantedSpeed - m_playerSpeed ) / ( m_boostSpeed - m_playerSpeed );
		
		if( m_controlEnabled )
		{
			//use a percentage from the difference between flying and boosting FOV's
			float fovSpread = m_boostFOV - m_flyingFOV;

			float calculatedFOV = m_flyingFOV + ( wantedToPlayerRatio * fovSpread );
			m_chaseCameraController.FOVLerpTo( calculatedFOV );
		}
		else
		{
			// With controls disabled, the camera always widens to the full boost FOV.
			m_chaseCameraController.FOVLerpTo( m_boostFOV );
		}

		//boost audio
		if( m_boostAudioElem == null )
		{
			m_boostAudioElem = GameManager.Instance.AudioManager.Play( "Player Flight", "Boost", Vector3.zero, m_myTransform );
		}
	}

	private void UpdateSpeedEffects()
	{
		// Same 0-to-1 ratio as GetSpeedLevel. Emission never drops below 1, even when the ratio is
		// negative after a crash.
		float range = ( m_playerCurrentSpeed - m_playerSpeed ) / ( m_boostSpeed - m_playerSpeed );

		m_boostJetParticleSystem.emissionRate = Mathf.Max( 1.0f, ( range * m_jetpackTrailAtMaxBoost ) );

		//update the boost volume
		GameManager.Instance.AudioManager.UpdateVolume( m_boostAudioElem, range );
	}
	


	#endregion

	private void ProcessCollision( Collider coll )
	{
		//on a crash ...
		//slow down but not to zero
		if( m_lastHitTimer <= 0 )
		{
			if( m_hitObstacleEffect != null )
			{
				GameObject effect = Instantiate( m_hitObstacleEffect, m_myTransform.position, Quaternion.identity ) as GameObject;
				// The effect prefab must carry an ObjectTracker so it can follow the flyer.
				effect.GetComponent<ObjectTracker>().SetTarget( m_myTransform );
			}

			m_lastHitTimer = m_timeToDisableCollisionsOnObstacle;
			// Speed drops straight to m_speedOnCollision. The wanted speed is unchanged, so
			// FixedUpdate eases back up from here.
			m_playerCurrentSpeed = m_speedOnCollision;
			m_tetherController.BlendToNoOffset();

			CameraShakeAnimation shaker = FindObjectOfType( typeof( CameraShakeAnimation ) ) as CameraShakeAnimation;
			if( shaker != null )
			{
				shaker.OnTriggerShake();
			}
			
			//Trigger the crash state in the animator that will return to flying
			m_animator.SetBool( "Crash", true );			
			// Each accepted crash also tells the fly boss to unlock from the player.
			m_flyBoss.UnlockFromPlayer();
		}
	}
	
	private void OnCheckPointEntered( Checkpoint checkpoint )
	{
		//save the current position for the fly tracker
		m_tracker.StoreCurrentState();
	}

	private float m_bankingAngle;

	/// <summary>
	/// While disabled, input is ignored, roll holds this angle, and the FOV targets boost.
	/// </summary>
	private void DisableControls( float bankingAngle )
	{		
		m_controlEnabled = false;
		m_bankingAngle = bankingAngle;
	}

	private void EnableControls()
	{
		m_controlEnabled = true;
	}
	
	private void OnEndAnimationTransition( AnimationEventInfo animEvent )
	{
	}

	private void OnBeginAnimationTransition( AnimationEventInfo animEvent )
	{
		// Crash is cleared as the animator enters the death state.
		if( animEvent.NextStateInfo.nameHash == ANIMATION_DEATH )
		{
			m_animator.SetBool( "Crash", false );
		}
	}
    
	private void OnDestroy()
	{
		//stop audio
		if( m_boostAudioElem != null )
		{
			GameManager.Instance.AudioManager.Stop( m_boostAudioElem );
		}
	}
}
