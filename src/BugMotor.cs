/*
 * Drives a wall-crawling enemy whose motion mostly comes from root animation. RunDetectors casts
 * rays for ground, cliffs and walls; it clamps the body to the floor, builds up gravity when
 * airborne, and sets animator bools to request a turn-around or climb. FixedUpdate watches the
 * animator state to confirm those requests and, when a turn ends, flips the facing direction.
 * OnAnimatorMove turns root motion, climb interpolation and gravity into rigidbody velocity. Stun,
 * damage and a rider standing on the bug are handled through the animator and messages.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class BugMotor : MonoBehaviour 
{
	public bool m_enableGroundDetection = true;
	public Vector3 m_groundDetectOrigin;
	public float m_groundDetectLength = 1.0f;
	public bool m_enableWallDetection = true;	
	public Vector3 m_wallDetectOrigin;
	public float m_wallDetectLength = 1.0f;
	public bool m_enableCliffDetection = true;
	public bool m_enableCliffDetectRotation = true;
	public float m_groundOffset = 0f;
	public Vector3 m_cliffDetectOrigin;
	public float m_cliffDetectLength = 1.0f;		
	public Vector3 m_cliffWallDetectOrigin;
	public float m_cliffWallDetectLength = 1.0f;		
	public bool m_enableTurnAround = false;
	public bool m_enableClimb = false;	
	public bool m_enableClampToGround = true;
	public bool m_enableRotationToGround = true;
	public bool m_enableGravity = true;
	public bool m_enableAnimationControlledRootPosition = true;
	public bool m_snapToPlane = true;
	public bool m_allowColliderMotion = false;
	public bool m_turnAroundWhenPlayerSpotted = true;
	public Transform m_rootNode = null;
	public bool m_enableAttackOnBack = false;
	public DamageInfo m_attackOnBackInfo;
		
	public float m_velocityToleranceForAudio = 0.2f;
	public string m_moveAudioCategory = string.Empty;
	public string m_moveAudioEffect = string.Empty;
	AudioManager.AudioSourceElementMap m_moveAudio = null;
	
	private Rigidbody m_rigidBody;
	private Vector3 m_wallTarget = Vector3.zero;
	private Vector3 m_climbStartPos = Vector3.zero;
	private Vector3 m_velocity = Vector3.zero;
	private Vector3 m_preStunnedVelocity = Vector3.zero;
	private float m_gravity = 0.0f;
	private bool m_isStunned = false;
	private Animator m_animator;
	private Health m_health;
	
	/// <summary>
	/// Hashes of full state paths, compared against AnimatorStateInfo.nameHash to tell which state
	/// layer 0 is in or entering.
	/// </summary>
	private	static int	m_animationTurnAround = Animator.StringToHash("Base Layer.Turn Around");
	private static int	m_animationClimbUp = Animator.StringToHash("Base Layer.Climb Up");
	private static int	m_animationClimbDown = Animator.StringToHash("Base Layer.Climb Down");
	private static int	m_animationWalking = Animator.StringToHash("Base Layer.Walking");
	private static int  m_animationTakeDamage = Animator.StringToHash("Base Layer.Take Damage");
	private static int  m_animationDying = Animator.StringToHash("Base Layer.Death");
	private static int m_animationAttackAbove = Animator.StringToHash("Base Layer.Attack Above");
	private Transform m_myTransform;
	
	private bool m_turnAroundStarted = false;
	private bool m_climbStarted = false;
	private GameObject m_currentPlatform = null;
	private DirectionUtil.DIRECTION m_currentDirection = DirectionUtil.DIRECTION.RIGHT;
	/// <summary>
	/// When the Health component starts invincible, FixedUpdate leaves its invincible flag alone;
	/// otherwise it is turned on only while the Take Damage state plays.
	/// </summary>
	private bool m_initialInvincibility = true;

	public bool TurningAround { get { return m_turnAroundStarted; } }

	private BoxCollider	m_boxCollider = null;
	private Vector3 m_colliderInitialPosition;

	private static float	ADT_SWATTER = 0.0f;

	/// <summary>
	/// Static and filled in every Awake, so all bugs share the same masks.
	/// </summary>
	static int	m_terrainLayerMask = 0;
	static int	m_ignoreRaycastLayer = 0;
	static int  m_enemyLayerMask = 0;
	static int m_playerLayerMask = 0;
	GameObject m_objectOnBug = null;
	bool m_dealtDamageToPlayer = false;

	Vector3 m_initialPosition;
	Quaternion m_initialRotation;
	DirectionUtil.DIRECTION m_initialDirection;
	Quaternion m_spineInitial;

	ElectrocutionEffect m_myElecEffect;

	bool m_lastFrame = false;
	Quaternion m_targetRotation = Quaternion.identity;
	Quaternion m_startRotation = Quaternion.identity;
	
	/// <summary>
	/// One instance per bug is reused and returned by RunDetectors, so callers see later updates to
	/// the same object.
	/// </summary>
	public class DetectionResults
	{
		public bool groundDetected = false;
		public bool wallDetected = false;
		public bool cliffDetected = false;
	}
	
	public enum CLIMB_DIRECTION
	{
		UP,
		DOWN
	}
	
	public enum PLANE
	{
       	PLANE_0,
		PLANE_1,
		PLANE_2,
		NONE
	}

	public Vector3 Velocity
	{
		get 
		{
			return m_velocity;
		}
		set
		{
			m_velocity = value;
		}
	}
	
	public bool Stunned
	{
		get
		{ 
			return m_isStunned; 
		}
	
		set
		{
			m_isStunned = value;
		}
	}

	public DirectionUtil.DIRECTION FacingDirection
	{
		get
		{
			return m_currentDirection;
		}
	}

	/// <summary>
	/// Keeps the detectors reporting but stops them from turning or rotating the bug themselves.
	/// </summary>
	public void EnableOnlySignals()
	{
		m_enableTurnAround = false;
		m_enableCliffDetectRotation = false;
		m_enableRotationToGround = false;
	}

	/// <summary>
	/// Uses the sign of the forward dot product: an object behind the bug gets the reverse of the
	/// current facing. A dot of exactly zero counts as in front.
	/// </summary>
	public DirectionUtil.DIRECTION DirectionOfObject( GameObject gameObject )
	{
		Vector3 direction = gameObject.transform.position - m_myTransform.position;
		float dot = Vector3.Dot( m_myTransform.forward, direction );

		if ( dot < 0 )
		{
			return DirectionUtil.ReverseDirection( m_currentDirection );
		}
		else
		{
			return m_currentDirection;
		}
	}
	
	void Awake()
	{	
		// Ignore Raycast is kept as a layer index because it is assigned to gameObject.layer; the
		// others become bit masks for casts.
		m_ignoreRaycastLayer = LayerMask.NameToLayer( "Ignore Raycast"); 
		m_terrainLayerMask = 1 << LayerMask.NameToLayer( "Terrain"); 
		m_enemyLayerMask = 1 << LayerMask.NameToLayer( "Enemy");
		m_playerLayerMask = 1 << LayerMask.NameToLayer( "Zak" );
		
		// get rigid body
		m_rigidBody = rigidbody;
		m_rigidBody.useGravity = false;
		
		m_myTransform = transform;

		m_animator = GetComponentInChildren<Animator>();

		m_myElecEffect = GetComponent<ElectrocutionEffect>();		
		m_health = GetComponent<Health>();
		if ( m_health != null )
		{
			m_initialInvincibility = m_health.m_invincible;
		}

		if ( m_rootNode != null ) 
		{
			m_spineInitial = m_rootNode.localRotation;
		}

		m_boxCollider = collider as BoxCollider;
		if ( m_boxCollider != null )
		{
			m_colliderInitialPosition = m_boxCollider.center;
		}

		// Facing is taken from world X when forward is mostly horizontal, for example forward
		// (1,0,0) gives 1 and RIGHT. Otherwise the bug is on a wall: with up (-1,0,0) and forward
		// (0,1,0), dotUp is -1, down is used, dotForward is -1, so RIGHT.
		float dotRight = Vector3.Dot( Vector3.right, m_myTransform.forward );
		
		if ( dotRight > 0.5f || dotRight < -0.5f )
		{
			m_currentDirection = ( dotRight > 0.0f ? DirectionUtil.DIRECTION.RIGHT : DirectionUtil.DIRECTION.LEFT );
		}
		else
		{
			float dotUp = Vector3.Dot( Vector3.right, m_myTransform.up );
			float dotForward = Vector3.Dot( ( dotUp > 0.0f ) ? Vector3.up : Vector3.down, m_myTransform.forward );
			m_currentDirection = ( dotForward > 0.0f ? DirectionUtil.DIRECTION.LEFT : DirectionUtil.DIRECTION.RIGHT );
		}

		// Snaps to exactly 90 or 270 degrees before the spawn pose is stored, so OnEnable restores
		// the snapped pose.
		ClampRotationToDirection();
		
		m_initialDirection = m_currentDirection;
		m_initialPosition = m_myTransform.position;
		m_initialRotation = m_myTransform.rotation;

		m_attackOnBackInfo.attackingObject = gameObject;
	}	

	/// <summary>
	/// Re-enabling puts the bug back at its Awake pose and clears pending turn and climb requests
	/// on the animator.
	/// </summary>
	void OnEnable()
	{
		m_myTransform.position = m_initialPosition;
		m_myTransform.rotation = m_initialRotation;
		m_currentDirection = m_initialDirection;

		m_turnAroundStarted = false;
		m_climbStarted = false;

		m_animator.SetBool( "Turn Around", false );
		m_animator.SetBool( "Climb Up", false );
		m_animator.SetBool( "Climb Down", false );
	}
	
	/// <summary>
	/// True only when the Match Ground curve is exactly 1.
	/// </summary>
	bool AllowMatchGround()
	{
		return m_animator.GetFloat( "Match Ground" ) == 1.0f;
	}

	void ApplyRotationToGround( Vector3 desiredUpVector )
	{
		// Removes the part of forward that lies along the new up vector, then looks along what is
		// left, so the bug keeps heading the same way while aligning to the surface.
		float dot = Vector3.Dot( desiredUpVector, m_myTransform.forward );
		Vector3 parallelVec = m_myTransform.forward - dot * desiredUpVector;
		m_myTransform.rotation = Quaternion.LookRotation( parallelVec, desiredUpVector );
	}

	public DetectionResults RunDetectors()
	{
		// find out ground normal
		int oldLayer = gameObject.layer;
		// The bug's own layer is swapped for the ground cast only and restored before the cliff
		// and wall casts.
		gameObject.layer = m_ignoreRaycastLayer;
		RaycastHit	hitFloorInfo;
		Vector3		floorNormal = Vector3.up;

		bool debugDetectLessInvincibility = false;
		
		if ( !m_climbStarted || debugDetectLessInvincibility )
		{
			Ray		rayFloor;

			// While gravity is building up (negative), the cast points straight down in world
			// space; on the ground it goes down the bug's local up from the offset origin.
			if ( m_gravity != 0.0f )
			{
				rayFloor = new Ray( m_myTransform.position, new Vector3( 0.0f, m_gravity, 0.0f ) );
			}
			else
			{
				rayFloor = new Ray( m_myTransform.position + m_myTransform.rotation*m_groundDetectOrigin, -m_myTransform.up ); 
			}

			if ( Physics.SphereCast ( rayFloor, 0.25f, out hitFloorInfo, m_groundDetectLength, m_terrainLayerMask ) )
			{
				// OnLanded is sent only on the step from airborne to grounded, not every frame the
				// ground is found.
				if ( !m_detectionResult.groundDetected )
				{
					// send message that the bug has landed in pushers
					SendMessage( "OnLanded", SendMessageOptions.DontRequireReceiver );
				}

				m_detectionResult.groundDetected = true;

				if ( m_currentPlatform != hitFloorInfo.collider.gameObject )
				{
					m_currentPlatform = hitFloorInfo.collider.gameObject;
				}

				floorNormal = hitFloorInfo.normal;

				m_colorForGroundDetector = Color.green;

				if ( m_enableClampToGround )
				{
					Vector3 pos = m_myTransform.position;
					
					// Only the part of the offset to the hit point that lies along the bug's up is
					// applied. Example: hit 0.3 below along up and 0.1 ahead moves the bug 0.3
					// down and not forward.
					Vector3 diff = hitFloorInfo.point - m_myTransform.position;
					diff = Vector3.Dot( diff, m_myTransform.up) * m_myTransform.up;

					pos += diff;
	
					m_myTransform.position = pos;
				}

				// Grounded resets gravity; while airborne it gains Physics.gravity.y per second,
				// and OnAnimatorMove adds it as world-up velocity.
				m_gravity = 0.0f;
			}
			else
			{
				m_detectionResult.groundDetected = false;

				if ( m_enableGravity )
				{
					m_gravity += Physics.gravity.y * Time.deltaTime;
				}
			}
		}
		else
		{
			m_gravity = 0.0f;
			m_colorForGroundDetector = Color.grey;
		}
	
		gameObject.layer = oldLayer;
	
		if ( m_enableCliffDetection && !m_turnAroundStarted && ( !m_climbStarted || debugDetectLessInvincibility ) )
		{		
			// check if we need to turn around according to the ray cast
			Ray		rayCliff = new Ray( m_myTransform.position + m_myTransform.rotation*m_cliffDetectOrigin, -m_myTransform.up );

			bool	detectedRay = Physics.SphereCast( rayCliff, 0.25f, out hitFloorInfo, m_cliffDetectLength, m_terrainLayerMask );
			// A cliff is the absence of ground under the cliff-detect origin, usually set ahead of
			// the body.
			m_detectionResult.cliffDetected = !detectedRay;

			if ( detectedRay )
			{
				m_colorForCliffDetector = Color.green;
			
				if ( m_enableCliffDetectRotation && m_detectionResult.groundDetected )
				{
					Vector3		deltaVector = hitFloorInfo.point - m_myTransform.position;
					// Z is dropped so the turn toward the hit stays in the XY play plane.
					deltaVector.z = 0.0f;

					if ( deltaVector != Vector3.zero )
					{
						m_myTransform.rotation = Quaternion.LookRotation( deltaVector, floorNormal );
					}
				}
			}
			else if ( !m_climbStarted )
			{
				// here we know we have no floor
				// check if we need to climb on a wall
				m_colorForCliffDetector = Color.red;

				if ( m_enableClimb )
				{
					// With no floor ahead, a ray backward from the cliff-wall origin looks for the
					// face below the edge; if hit, the bug climbs down onto it.
					Ray		rayWall = new Ray( m_myTransform.position + m_myTransform.rotation*m_cliffWallDetectOrigin, -m_myTransform.forward );

					bool	detectedWall = Physics.Raycast( rayWall, out hitFloorInfo, m_cliffWallDetectLength, m_terrainLayerMask );

					// detect an implicit wall
					if ( detectedWall )
					{
						m_climbStartPos = m_myTransform.position;
						m_wallTarget = hitFloorInfo.point;	
						BeginClimb( BugMotor.CLIMB_DIRECTION.DOWN );

						// set that we are going to climb down because no floor
					}
				}
				else if ( m_enableTurnAround )
				{
					BeginTurnAround();
				}
			}
		}
		else
		{
			ApplyRotationToGround( floorNormal );
			m_colorForCliffDetector = Color.grey;
		}

		// check wall over bug
		if ( m_enableWallDetection && !m_turnAroundStarted && !m_climbStarted )
		{
			Ray		rayWall = new Ray( m_myTransform.position + m_myTransform.rotation*m_wallDetectOrigin, m_myTransform.forward );
	
			// Walls also count enemies and the player, so bugs turn at each other and at the
			// player.
			m_detectionResult.wallDetected = Physics.Raycast( rayWall, out hitFloorInfo, m_wallDetectLength, m_terrainLayerMask | m_enemyLayerMask | m_playerLayerMask );
		
			if ( m_detectionResult.wallDetected ) 
			{
				// send message that a wall was hit
				SendMessage( "WallDetected", hitFloorInfo, SendMessageOptions.DontRequireReceiver );

				// Player, Bug and Enemy tags only cause a turn-around, and the player only when
				// m_turnAroundWhenPlayerSpotted is set; other hits are treated as terrain.
				string tag = hitFloorInfo.collider.tag;
				bool detectPlayer = tag == "Player";
				bool detectBaddie = detectPlayer || tag == "Bug" || tag == "Enemy";

				if ( detectBaddie && m_enableTurnAround )
				{
					if ( !detectPlayer || m_turnAroundWhenPlayerSpotted )
					{
						BeginTurnAround();
					}
				}
				else if ( !detectBaddie )
				{
					if ( m_enableTurnAround || m_enableClimb )
					{
						// Below -0.5 the wall normal points back against the heading by more than
						// 120 degrees, so glancing surfaces are ignored.
						float planeDot = Vector3.Dot( hitFloorInfo.normal, m_myTransform.forward );
					
						if ( planeDot < -0.5 )
						{
							m_colorForWallDetector = Color.red;
	
							if ( m_enableTurnAround && !m_enableClimb )
							{
								BeginTurnAround();
							}
							else if ( m_enableClimb && !m_climbStarted ) 
							{
								m_wallTarget = hitFloorInfo.point;
								m_climbStartPos = m_myTransform.position;
								BeginClimb( BugMotor.CLIMB_DIRECTION.UP );
							}
						}
					}
				}
			}
			else
			{
				m_colorForWallDetector = Color.green;
			}
		}
		else
		{
			m_colorForWallDetector = Color.grey;
		}

		// Returns the shared instance; grounded state also feeds the OnLanded check on the next
		// call.
		return m_detectionResult;

	}
	
	public void BeginTurnAround()
	{
		if ( m_turnAroundStarted)
		{
			return;
		}

		// Only requests the turn; FixedUpdate sets m_turnAroundStarted once the animator actually
		// enters the Turn Around state.
		m_animator.SetBool( "Turn Around", true );
	}

	public void BeginClimb( CLIMB_DIRECTION direction )
	{
		if ( m_climbStarted )
		{
			return;
		}
		
		m_startRotation = m_myTransform.rotation;
		// Climbing up pitches -90 degrees about local X and down +90; OnAnimatorMove lerps between
		// these rotations by the Match Ground curve.
		float rotationDegrees = ( direction == CLIMB_DIRECTION.UP ) ? -90.0f : 90.0f;
		m_targetRotation = m_startRotation * Quaternion.Euler( rotationDegrees, 0.0f, 0.0f ); 

		m_animator.SetBool( "Climb Up", direction == CLIMB_DIRECTION.UP );
		m_animator.SetBool( "Climb Down", direction == CLIMB_DIRECTION.DOWN );
	}

	void FixedUpdate()
	{

		if ( IsStunned() )
		{
			return;
		}
		AnimatorStateInfo	stateInfo = m_animator.GetCurrentAnimatorStateInfo( 0 );
		AnimatorStateInfo	nextStateInfo = m_animator.GetNextAnimatorStateInfo( 0 );
		
		// Take Damage is cleared once a transition is under way so the hit does not retrigger.
		if ( m_animator.IsInTransition( 0 ) )
		{
			m_animator.SetBool( "Take Damage", false );
		}

		bool takingDamage = ( stateInfo.nameHash == m_animationTakeDamage || nextStateInfo.nameHash == m_animationTakeDamage );
				
		// while taking damage, make ourselves invincible
		if ( !m_initialInvincibility && m_health != null )
		{
			// Invincibility follows the Take Damage state, current or next, frame by frame.
			m_health.m_invincible = takingDamage;
		}

		bool turnAround = ( stateInfo.nameHash == m_animationTurnAround || nextStateInfo.nameHash == m_animationTurnAround );
		bool climbing = ( stateInfo.nameHash == m_animationClimbUp || stateInfo.nameHash == m_animationClimbDown );

		// Turn handshake: in the state, the request bool is cleared and the turn is marked
		// started; on the first tick after leaving it, facing flips and the rotation snaps to the
		// new side.
		if ( turnAround )
		{
			m_animator.SetBool( "Turn Around", false );
			m_turnAroundStarted = true;
		}
		else if ( m_turnAroundStarted && !turnAround )
		{
			m_currentDirection = ( m_currentDirection == DirectionUtil.DIRECTION.LEFT ? DirectionUtil.DIRECTION.RIGHT : DirectionUtil.DIRECTION.LEFT );
			ClampRotationToDirection();
			m_turnAroundStarted = false;
		}

		// Climb bools are cleared once a climb state is current; m_climbStarted then tracks that
		// state and turns off detection and gravity in RunDetectors.
		if ( climbing && !m_climbStarted )
		{
			m_animator.SetBool( "Climb Up", false );
			m_animator.SetBool( "Climb Down", false );

			m_climbStarted = true;
		}
		else if ( m_climbStarted && !climbing )
		{
			m_climbStarted = false;
		}
	}
	


	void Update()
	{		
		if ( IsStunned() )
		{
			// The animator's enabled flag doubles as a latch, so velocity is saved and zeroed once
			// when stun begins and restored once when it ends.
			if ( m_animator.enabled )
			{
				// the bug is being stunned, freeze velocity
				m_preStunnedVelocity = m_rigidBody.velocity;
				m_rigidBody.velocity = Vector3.zero;

				m_animator.enabled = false;
			}

			return;
		}
		else 
		{
			if ( !m_animator.enabled )
			{
				m_rigidBody.velocity = m_preStunnedVelocity; 
				m_animator.enabled = true;
			}
		}


		AnimatorStateInfo	nextStateInfo = m_animator.GetNextAnimatorStateInfo( 0 );
		if (nextStateInfo.nameHash != 0)
			OnAnimationTransition( nextStateInfo );

		// Damage reaches the rider only once while DamageEnable is nonzero; the flag is reset in
		// OnBeginAnimationTransition when Attack Above is left.
		if ( m_animator.GetFloat("DamageEnable") != 0 )
		{
			if (!m_dealtDamageToPlayer && m_objectOnBug != null)
			{
				m_dealtDamageToPlayer = true;
				m_objectOnBug.SendMessage("TakeDamage", m_attackOnBackInfo);
			}
		}

		bool dying = ( nextStateInfo.nameHash == m_animationDying );
		if (dying)
			m_animator.SetBool("Dead", true);

		var renderers = GetComponentsInChildren<Renderer>();
		foreach (var renderer in renderers) 
		{
			// Shadows are cast and received only while a renderer is visible to some camera,
			// checked every frame.
			renderer.castShadows = renderer.receiveShadows = renderer.isVisible;
		}
	}

	void OnAnimationTransition( AnimatorStateInfo nextAnimationState )
	{
	}

	/// <summary>
	/// Entering Attack Above clears its request bool; leaving it allows the next attack to deal
	/// damage again.
	/// </summary>
	void OnBeginAnimationTransition(AnimationEventInfo evt)
	{
		if (m_enableAttackOnBack)
		{
			if (evt.NextStateInfo.nameHash == m_animationAttackAbove)
			{
				m_animator.SetBool("Attack Above", false);
				return;
			}
		}

		if (m_enableAttackOnBack)
		{
			if (evt.CurrentStateInfo.nameHash == m_animationAttackAbove)
			{
				m_dealtDamageToPlayer = false;
			}
		}

	}

	void LateUpdate()
	{
		if ( IsStunned() )
		{
			return;
		}

		AnimatorStateInfo	stateInfo = m_animator.GetCurrentAnimatorStateInfo( 0 );
		AnimatorStateInfo	nextStateInfo = m_animator.GetNextAnimatorStateInfo( 0 );
		bool climbing = ( stateInfo.nameHash == m_animationClimbUp || stateInfo.nameHash == m_animationClimbDown );
		bool climbingNext = ( nextStateInfo.nameHash == m_animationClimbUp || nextStateInfo.nameHash == m_animationClimbDown );

		if ( m_rootNode != null && ( climbing || climbingNext ) )
		{
			// Sometimes, between blends, the local rotation gets modified, to fix that issue. every new animation we store the current rtoation
			// of the spine, after that, we lock the rotation until a new animation like this comes.
			if ( !m_lastFrame )
			{
				m_lastFrame = true;
				m_spineInitial = m_rootNode.localRotation; 
				m_spineInitialPos = m_rootNode.localPosition;
			}
			// The spine pose captured on the first climbing LateUpdate is held until climbing
			// ends; m_lastFrame also gates the climb interpolation in OnAnimatorMove, so that
			// starts a frame later.
			m_rootNode.localRotation = m_spineInitial;
			m_rootNode.localPosition = m_spineInitialPos;

		}
		else
		{
			m_lastFrame = false;
		}
	}
	
	/// <summary>
	/// When an electrocution effect is attached it alone decides the stun; the Stunned property is
	/// then ignored.
	/// </summary>
	public bool IsStunned()
	{
		if ( m_myElecEffect != null )
		{
			return ( m_myElecEffect.IsBeingZapped() );
		}

		return m_isStunned;
	}

	void OnAnimatorMove()
	{
		// this is a event from the animator
		if ( !this.enabled || IsStunned())
		{
			return;
		}

		// Root motion is ignored during a turn; the turn state applies rotation only, through the
		// rigidbody.
		bool shouldUseAnimationMotion =  m_enableAnimationControlledRootPosition && !m_turnAroundStarted;

		Vector3		newPosition = ( shouldUseAnimationMotion ) ? m_animator.rootPosition : m_myTransform.position;	
		Vector3		deltaPostion = newPosition - m_myTransform.position;
		
		AnimatorStateInfo	stateInfo = m_animator.GetCurrentAnimatorStateInfo( 0 );
		AnimatorStateInfo	nextStateInfo = m_animator.GetNextAnimatorStateInfo( 0 );
		
		bool	turningAround = ( stateInfo.nameHash == m_animationTurnAround );
		bool	climbing = ( stateInfo.nameHash == m_animationClimbUp || stateInfo.nameHash == m_animationClimbDown );
		bool	climbingNext = ( nextStateInfo.nameHash == m_animationClimbUp || nextStateInfo.nameHash == m_animationClimbDown );

		bool	walkingNext = ( nextStateInfo.nameHash == m_animationWalking );
		

		if ( turningAround )
		{
			Quaternion	newRotation = m_animator.rootRotation;
			m_rigidBody.MoveRotation( newRotation );
		}

		if ( climbing || climbingNext )
		{
			// the walking state is to finish all pending climbs that don't have a pause
			if ( !walkingNext && m_lastFrame)
			{
				// get the destination normalized time
				Quaternion	newRotation = Quaternion.identity;
				// Match Ground runs 0 to 1 across the climb; for example 0.5 puts the bug halfway
				// between the start position and the wall hit point, with half the rotation.
				float alpha = m_animator.GetFloat( "Match Ground" );
				newRotation = Quaternion.Lerp( m_startRotation, m_targetRotation, alpha );
				m_rigidBody.MoveRotation( newRotation );

				deltaPostion = Vector3.zero;

				Vector3 newPos = Vector3.Lerp( m_climbStartPos, m_wallTarget, alpha );
				m_myTransform.position = newPos;
			}
		}
		
		if ( m_snapToPlane )
		{
			// Z is zeroed in both the position and the velocity, keeping the bug on the Z = 0
			// plane.
			deltaPostion.z = 0.0f;
			Vector3		position = m_myTransform.position;
			position.z = 0.0f;

			m_myTransform.position = position;
		}

		if ( m_allowColliderMotion )
		{
			// The box collider center rises by the animated Collider Offset above its Awake value,
			// and a rider is moved by the same change so it stays on top.
			float	colliderOffset = m_animator.GetFloat("Collider Offset");
			Vector3 moveToPos = m_colliderInitialPosition + new Vector3( 0.0f, colliderOffset, 0.0f );
			Vector3 deltaColliderPos = moveToPos - m_boxCollider.center;
			
			m_boxCollider.center = moveToPos;
			if ( m_objectOnBug != null )
			{
				m_objectOnBug.transform.position += deltaColliderPos; 
			}
		}

		if ( m_enableAnimationControlledRootPosition )
		{
			// Root-motion offset becomes velocity; for example 0.02 units over a 0.02 s step gives
			// 1 unit per second.
			m_velocity = deltaPostion / Time.deltaTime;
		}

		// At a cliff the bug stops unless it is turning or climbing, which waits for a turn or
		// climb to start.
		if ( m_detectionResult.cliffDetected && !turningAround && !climbing )
		{
			m_velocity = Vector3.zero;
		}

		// Gravity is added along world up, independent of the bug's orientation.
		m_rigidBody.velocity = m_velocity + Vector3.up * m_gravity;
		
		// The move loop starts once speed reaches the tolerance with a category set, and stops
		// when speed drops below it.
		bool playEffect = m_rigidBody.velocity.magnitude >= m_velocityToleranceForAudio;
		if (playEffect)
		{
			if (m_moveAudio == null && m_moveAudioCategory != string.Empty)
			{
				m_moveAudio = GameManager.Instance.AudioManager.Play( m_moveAudioCategory, m_moveAudioEffect, Vector3.zero, m_myTransform );
			}
		}
		else
		{
			if (m_moveAudio != null)
			{
				GameManager.Instance.AudioManager.Stop( m_moveAudio );
				m_moveAudio = null;
			}
		}
	}
	
	void OnDead( DamageInfo damageInfo )
	{
		m_animator.SetBool( "Death", true );
		// Disables the collider on the rigidbody, tells the game manager a baddie died, and stops
		// the movement sound.
		rigidbody.collider.enabled = false;
		GameManager.Instance.NotifyBaddieKilled();

		if (m_moveAudio != null)
		{
			GameManager.Instance.AudioManager.Stop( m_moveAudio );
			m_moveAudio = null;
		}
	}

	void OnDestroy()
	{
		if (m_moveAudio != null)
		{
			GameManager.Instance.AudioManager.Stop( m_moveAudio );
			m_moveAudio = null;
		}
	}

	void OnDamageTaken( DamageInfo damageInfo )
	{	
		// Zapper damage does not trigger the Take Damage animation; other damage uses damage type
		// ADT_SWATTER.
		bool playExplodeAnim = DamageInfo.DamageIsZapper( damageInfo.damageType );
		
		if ( !playExplodeAnim )
		{
			m_animator.SetBool( "Take Damage", true );
			m_animator.SetFloat( "Damage Type", ADT_SWATTER );
		}
	}
	
	Color m_colorForCliffDetector = Color.green;
	Color m_colorForWallDetector = Color.green;
	Color m_colorForGroundDetector = Color.green;

	/// <summary>
	/// Stores the landed object so damage and collider motion can act on it.
	/// </summary>
	void ObjectHasLanded( LandedParams landedParams )
	{
		m_animator.SetBool( "Weight On", true );
		if (m_enableAttackOnBack) m_animator.SetBool("Attack Above", true);
		
		m_objectOnBug = landedParams.gameObject;
	}

	void ObjectHasLeft( GameObject obj )
	{
		m_animator.SetBool( "Weight On", false );
		m_objectOnBug = null;
	}

	float GetYAxisRotation()
	{
		if ( m_currentDirection == DirectionUtil.DIRECTION.RIGHT )
		{
			return 90.0f;
		}
		else
		{
			return 270.0f;
		}
	}
	
	void ClampRotationToDirection()
	{
		// Rotates world forward about the bug's current up by 90 or 270 degrees; with world up, 90
		// gives forward (1,0,0), facing right.
		Vector3 initialForward = Quaternion.AngleAxis( GetYAxisRotation(), m_myTransform.up ) * Vector3.forward;
		m_rigidBody.MoveRotation( Quaternion.LookRotation( initialForward, m_myTransform.up ) );
	}

	DetectionResults	m_detectionResult = new DetectionResults();
	Vector3 m_spineInitialPos = Vector3.zero;

	/// <summary>
	/// The floor ray is cast again here for its colour, while the wall and cliff colours come from
	/// the last RunDetectors call.
	/// </summary>
	void OnDrawGizmos()
	{
		Color oldColor = Gizmos.color;

		Vector3		rayFloor = transform.position + transform.rotation*m_groundDetectOrigin;
		Vector3		floorDir = transform.up * -m_groundDetectLength;
		
		bool detectedFloor = Physics.Raycast( new Ray( rayFloor, floorDir ), m_groundDetectLength, 1<<LayerMask.NameToLayer("Terrain") );
		
		Gizmos.color = detectedFloor ? m_colorForGroundDetector : Color.red;
		Gizmos.DrawRay( rayFloor, floorDir );
		

		Gizmos.color = m_colorForWallDetector;
		Gizmos.DrawRay( transform.position + transform.rotation*m_wallDetectOrigin, transform.forward * m_wallDetectLength  );

		
		Gizmos.color = m_colorForCliffDetector;
		Gizmos.DrawRay( transform.position + transform.rotation*m_cliffDetectOrigin, transform.up * -m_cliffDetectLength  );
		
		Gizmos.color = Color.green;
		Gizmos.DrawRay( transform.position + transform.rotation*m_cliffWallDetectOrigin, -transform.forward );

		Gizmos.color = oldColor;
	}
}
