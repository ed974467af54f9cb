/*
 * Drives a flying enemy across the game plane as a per-physics-step state machine. It wanders back
 * and forth from its spawn point, chases and hovers near a player it can see, and attacks through
 * subclass hooks. It flies back to its spawn point when the player escapes or a safety zone is
 * entered, and falls to the ground once dead. FixedUpdate picks a velocity and a wanted rotation
 * each step, OnAnimatorMove applies that velocity through the rigidbody with z pinned to zero, and
 * Update freezes everything while the electrocution effect reports zapping. The damage, death and
 * safety-zone handlers mostly set flags, animator parameters or the state that those loops read.
 */
using UnityEngine;

public class FlyingMotor : MonoBehaviour
{
	public float m_idleFlightRange = 50f;
	public float m_chaseDistance = 10f;
	public float m_maxDistanceHover = 5f;
	public float m_attackDistance = 2f;

	/// <summary>
	/// Chase gives up once the bug is farther than this from its spawn point, which is also the
	/// left end of the wander range.
	/// </summary>
	public float m_maxDistanceFromHome = 40f;
	public float m_hoverDistance = 5f;
	/// <summary>
	/// Added to the player's position on the up axis to get the point the bug chases, hovers at and
	/// checks sight to.
	/// </summary>
	public float m_targetOffsetHeight;

	public float m_idleSpeed = 5f;
	public float m_chaseSpeed = 10f;
	public float m_rotationBlendRate = 2f;

	static protected float ADT_SWATTER = 0;
	static protected float ADT_ZAPPER = 1;

	static protected int ANIMATOR_STATE_TURN_AROUND	= Animator.StringToHash("Base Layer.Turn Around");
	static protected int ANIMATOR_STATE_ATTACK = Animator.StringToHash("Base Layer.Attack");
	static protected int ANIMATOR_STATE_DAMAGE = Animator.StringToHash("Base Layer.Take Damage");
	static protected int ANIMATOR_STATE_DEAD = Animator.StringToHash("Base Layer.Death");

	protected enum AIState
	{
		IdleWander,
		Chase,
		Hover,
		Attack,
		FlyHome,
		Dead,
		Other
	}

	// Protected variables
	protected Animator m_animator;
	
	protected DirectionUtil.DIRECTION m_direction;
	
	protected bool m_turnAroundStarted;
	
	protected bool m_attackOccured;
	
	/// <summary>
	/// Set by EnteredSafetyZone and also on any chase abort; while true the bug heads home and
	/// won't chase again until the player is beyond m_chaseDistance or the bug reaches home.
	/// </summary>
	protected bool m_enteredSafetyZone;

	protected BugDeath m_bugDeath;
	
	protected AIState m_state;
	
	// Private variables
	private ElectrocutionEffect m_myElecEffect;
	
	private Rigidbody m_rigidBody;

	/// <summary>
	/// Rigidbody velocity saved when a stun starts and restored when it ends.
	/// </summary>
	private Vector3 m_preStunnedVelocity = Vector3.zero;
	
	/// <summary>
	/// Spawn position; it is also the home FlyHome returns to and the origin of the chase leash.
	/// </summary>
	private Vector3 m_leftEnd;

	/// <summary>
	/// Wander turnaround point m_idleFlightRange to the right of the spawn; only its x is compared.
	/// </summary>
	private Vector3 m_rightEnd;
	
	// Velocity we're next going to apply to ourselves
	protected Vector3 m_velocity;

	private float m_hoverCorrectionH;
	
	private float m_hoverCorrectionV;
	
	/// <summary>
	/// Counted down every unstunned physics step; Hover moves to Attack only once it is at or below
	/// zero.
	/// </summary>
	protected float m_attackTimer;

	private bool m_deathByZapper;

	/// <summary>
	/// Vertical speed while falling dead; it grows more negative each step until ground is hit.
	/// </summary>
	float m_gravity;

	/// <summary>
	/// Target orientation that each step's Slerp eases the transform toward, so turns are gradual.
	/// </summary>
	private Quaternion m_wantedRotation;
	
	// Interface-specific functions

	void Start()
	{
		m_animator = GetComponent<Animator>();
		m_myElecEffect = GetComponent<ElectrocutionEffect>();
		
		m_rigidBody = rigidbody;
		
		m_direction = DirectionUtil.DetectDirection(gameObject);
		
		m_leftEnd = transform.position;
		m_rightEnd = m_leftEnd + Vector3.right * m_idleFlightRange;
		
		m_animator.SetBool("Flying", true);
		
		m_bugDeath = GetComponent<BugDeath>();

		OnStart();

		// Read after OnStart, so a rotation set there becomes the first target.
		m_wantedRotation = transform.rotation;
	}

	protected virtual void OnStart() {}
	protected virtual void OnEnable() {}
	/// <summary>
	/// A dead bug that is disabled is destroyed rather than left inactive.
	/// </summary>
	protected virtual void OnDisable()
	{
		if (m_state == AIState.Dead)
		{
			Destroy(gameObject);
		}
	}
	
	protected bool IsStunned()
	{
		if(m_myElecEffect != null)
		{
			return m_myElecEffect.IsBeingZapped();
		}
		
		return false;
	}
	
	void FixedUpdate()
	{				
		// While zapped, no state runs, the attack timer doesn't count down and rotation is held.
		if(IsStunned()) return;
		
		// Get information from animator
		AnimatorStateInfo curAnimState = m_animator.GetCurrentAnimatorStateInfo(0);
	
		// Find out if I need to turn around
		if(m_state == AIState.IdleWander)
		{
			// Direction flips only after the bug passes the end it is heading toward; e.g. with
			// spawn x 0 and range 50, a bug flying right turns once x exceeds 50.
			if((m_direction == DirectionUtil.DIRECTION.RIGHT && transform.position.x > m_rightEnd.x) ||
				m_direction == DirectionUtil.DIRECTION.LEFT && transform.position.x < m_leftEnd.x)
			{
				m_direction = DirectionUtil.ReverseDirection(m_direction);
			}
		}		
		
		// Get player information
		GameObject player = GameManager.Instance.PlayerObject;
		Vector3 targetCenter = player.transform.position + Vector3.up * m_targetOffsetHeight;
		Vector3 targetDelta = targetCenter - transform.position;
		bool playerAlive = player.GetComponent<Health>().IsAlive;
		// A dead player counts as infinitely far, so no distance test can start a chase, hover or
		// attack.
		float playerDistance = playerAlive ? targetDelta.magnitude : Mathf.Infinity;
			
		// Reset our velocity. If it's not set again later, we don't move
		m_velocity = Vector3.zero;
		
		switch (m_state)
		{
		case AIState.IdleWander:
			m_animator.SetBool("Chase", false);
			m_animator.SetBool("Flying", true);

			m_velocity = (m_direction == DirectionUtil.DIRECTION.RIGHT ? Vector3.right : Vector3.left) * m_idleSpeed;

			m_wantedRotation = DirectionUtil.GetDirectionRotation(m_direction);

			// Chase needs both range and sight; HasLineOfSight also rejects a player behind the
			// bug's facing.
			if(playerDistance <= m_chaseDistance && HasLineOfSight(targetCenter))
			{
				m_state = AIState.Chase;
			}
			
			break;
		case AIState.Chase:
			m_animator.SetBool("Chase", true);
			m_animator.SetBool("Flying", true);
			
			// Speed is along the current facing, which Slerps toward the player, so the path
			// curves in rather than snapping.
			m_velocity = transform.forward * m_chaseSpeed;
			m_wantedRotation = Quaternion.LookRotation(targetDelta, Vector3.up);

			float distanceFromHome = Vector3.Distance(transform.position, m_leftEnd);
			// Any abort also sets the safety flag, so FlyHome won't turn straight back into a
			// chase while the player is still in range.
			if(m_enteredSafetyZone || playerDistance > m_chaseDistance || distanceFromHome > m_maxDistanceFromHome)
			{
				m_state = AIState.FlyHome;
				m_enteredSafetyZone = true;
				
				m_wantedRotation = Quaternion.LookRotation(Vector3.right, Vector3.up);
			}
			else if(playerDistance <= m_maxDistanceHover)
			{
				m_state = AIState.Hover;
			}
			break;
		case AIState.Hover:
			m_animator.SetBool("Chase", false);
			m_animator.SetBool("Flying", false);
		
			bool inAttackAnim	= false;

			// Only the x component of the offset is kept, so the bug faces left or right without
			// pitching toward the player.
			m_wantedRotation = Quaternion.LookRotation(new Vector3(targetDelta.x, 0, 0), Vector3.up);

			if (!m_enteredSafetyZone && playerDistance > m_attackDistance)
			{
				if(playerDistance > m_maxDistanceHover)
				{
					m_state = AIState.Chase;
				}
				else
				{
					// Drifts toward the player at a fixed 4 units per second until within attack
					// range.
					m_velocity = targetDelta.normalized * 4;
				}
			}

			// If we can attack, go back to attacking
			if (!m_enteredSafetyZone && !inAttackAnim && playerDistance <= m_attackDistance)
			{
				if(HasLineOfSight(targetCenter))
				{
					// In range and in sight but still cooling down, the bug keeps hovering.
					if (m_attackTimer <= 0)
					{
						m_state = AIState.Attack;
					}
				}
				// Otherwise, we lost line of sight or the player has moved out of range and hide back behind the plane
				else
				{
					m_state = AIState.FlyHome;
				}
			}

			// Checked last so a safety zone overrides any transition chosen above.
			if (m_enteredSafetyZone)
			{
				m_state = AIState.FlyHome;
			}

			break;
		case AIState.Attack:
			// Implemented by subclasses
			RunAttackState(curAnimState, playerDistance);
			break;
		case AIState.FlyHome:
			FlyHome(playerDistance);
			break;
		case AIState.Dead:

			// Integrates gravity into a fall speed; with gravity -9.81 and a 0.02 step it is about
			// -0.196 after the first step and -0.392 after the second.
			m_gravity += Physics.gravity.y * Time.fixedDeltaTime;
			
			// Now, check to see if we're landing
			RaycastHit hit;
			float offsetUp = 0.25f;
			// The probe length is this step's fall distance plus the start offset, e.g. 0.196 *
			// 0.02 + 0.25 ≈ 0.254, so ground within one step's travel is found before the bug
			// passes it.
			float raycastDist = -m_gravity * Time.fixedDeltaTime + offsetUp;
			if(Physics.Raycast(transform.position + Vector3.up * offsetUp, Vector3.down, out hit,
				raycastDist, 1 << LayerMask.NameToLayer("Terrain")))
			{
				m_animator.SetBool("Hit Ground", true);

				m_gravity = 0;
				
				// Snaps onto the hit point with the fall speed zeroed, so the next step restarts
				// from rest on the ground.
				transform.position = hit.point;
				
				collider.enabled = false;
			}

			m_velocity.y = m_gravity;

			break;
		case AIState.Other:
			RunOtherState(curAnimState, playerDistance);
			break;
		}

		// Runs in every state, but not while stunned.
		m_attackTimer -= Time.fixedDeltaTime;
		
		// Each step covers a fraction fixedDeltaTime * m_rotationBlendRate of the remaining angle,
		// 0.04 with a 0.02 step and rate 2.
		transform.rotation = Quaternion.Slerp(transform.rotation, m_wantedRotation,
			Time.fixedDeltaTime * m_rotationBlendRate);
	}

	/// <summary>
	/// Flies straight back to the spawn point in the game plane at idle speed, then resumes
	/// wandering; the safety flag clears once the player is beyond chase range, after which a
	/// nearby player restarts the chase.
	/// </summary>
	private void FlyHome(float distanceToPlayer)
	{
		Vector3 homePosition = m_leftEnd;
		Vector3 toHome = homePosition - transform.position;
		toHome.z = 0;

		m_wantedRotation = Quaternion.LookRotation(toHome, Vector3.up);

		m_velocity = toHome.normalized * m_idleSpeed;

		// Arrival means within one step of travel, e.g. 5 * 0.02 = 0.1 units, and the bug is then
		// snapped home instead of stepping past it.
		if (toHome.magnitude <= m_idleSpeed * Time.fixedDeltaTime)
		{
			m_direction = DirectionUtil.DetectDirection(gameObject);
			transform.position = homePosition;
			m_state = AIState.IdleWander;
			m_enteredSafetyZone = false;
		}

		if(m_enteredSafetyZone && distanceToPlayer > m_chaseDistance)
		{
			m_enteredSafetyZone = false;
		}

		// This can override the IdleWander just set when the player is within range on arrival.
		if (!m_enteredSafetyZone && distanceToPlayer <= m_chaseDistance)
		{
			m_state = AIState.Chase;
		}
	}

	/// <summary>
	/// Uses the animator's enabled flag to remember a stun: the first zapped frame saves and zeroes
	/// rigidbody velocity and stops the animator, and the first unzapped frame restores both.
	/// </summary>
	protected virtual void Update()
	{
		if(IsStunned())
		{
			if(m_animator.enabled)
			{
				m_preStunnedVelocity = m_rigidBody.velocity;
				m_rigidBody.velocity = Vector3.zero;
			
				m_animator.enabled = false;
			}
			
			return;
		}
		else if(!m_animator.enabled)
		{
			m_rigidBody.velocity = m_preStunnedVelocity;
			m_animator.enabled = true;
		}
		
		// Use information gained from the animator to control ourselves
		AnimatorStateInfo nextAnimState = m_animator.GetNextAnimatorStateInfo(0);
		
		// Parameters are acted on as the animator starts transitioning into a state; clearing Take
		// Damage there keeps the damage animation from retriggering.
		if (nextAnimState.nameHash == ANIMATOR_STATE_DEAD)
		{
			m_animator.SetBool("Dead", true);
		}
		else if(nextAnimState.nameHash == ANIMATOR_STATE_DAMAGE)
		{
			m_animator.SetBool("Take Damage", false);
		}
	}

	/// <summary>
	/// Switches to the falling Dead state; a zapper kill keeps the object so it can fall, any other
	/// kill destroys it at once, and the kill is reported either way.
	/// </summary>
	protected virtual void OnDead(DamageInfo damageInfo)
	{
		m_deathByZapper = DamageInfo.DamageIsZapper(damageInfo.damageType);

		m_state = AIState.Dead;

		// We want to enable our animation controller,
		// fall to the ground in the physics system,
		// and then die
		m_animator.SetBool("Death", true);
		
		// Only destroy ourselves if we're not getting zapped
		// Otherwise, the electrocution effect will do its thing
		if (!m_deathByZapper)
		{
			Destroy(gameObject);
		}

		GameManager.Instance.NotifyBaddieKilled();
	}

	protected virtual void RunAttackState(AnimatorStateInfo currentAnimationState, float distanceToPlayer) {}
	protected virtual void RunOtherState(AnimatorStateInfo currentAnimationState, float distanceToPlayer) {}

	/// <summary>
	/// Moves by the velocity FixedUpdate chose, scaled by the fixed step whenever the animator
	/// calls this.
	/// </summary>
	protected virtual void OnAnimatorMove()
	{
		if(IsStunned()) return;
		
		Vector3 moveDelta = m_velocity * Time.fixedDeltaTime;
		
		Vector3 newPos = m_rigidBody.position + moveDelta;
		
		// Prevent us from moving on the z-axis, since we should always
		// remain on the plane of the game
		newPos.z = 0;
	
		m_rigidBody.MovePosition(
			newPos);
	}
	
	/// <summary>
	/// Fails for targets behind the bug's facing (negative dot product), otherwise for any
	/// Terrain-layer hit between the bug and the point.
	/// </summary>
	protected bool HasLineOfSight(Vector3 position)
	{
		Vector3 toObject = position - transform.position;
		Vector3 toObjectDir = toObject.normalized;
		
		Vector3 myForward = transform.forward;
		
		float dotProd = Vector3.Dot(toObjectDir, myForward);
		
		if(dotProd < 0)
		{
			return false;
		}
		
		bool hitWall = Physics.Raycast(transform.position, toObject, toObject.magnitude, 1 << LayerMask.NameToLayer("Terrain"));

		return !hitWall;
	}

	/// <summary>
	/// Zapper damage plays no hit animation; any other damage reports the swatter damage type to
	/// the animator.
	/// </summary>
	void OnDamageTaken(DamageInfo damageInfo)
	{
		bool zapperDamage = DamageInfo.DamageIsZapper(damageInfo.damageType);

		// If it's not zapped, play an animation
		if(!zapperDamage)
		{
			m_animator.SetBool("Take Damage", true);

			float damageType = ADT_SWATTER;

			m_animator.SetFloat("Damage Type", damageType);
		}
	}

	void EnteredSafetyZone()
	{
		m_enteredSafetyZone = true;
	}
	
	/// <summary>
	/// Editor lines: white for the wander range, then blue for chase distance and red for attack
	/// distance, both drawn one unit lower.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Color oldColor = Gizmos.color;
		
		Gizmos.color = Color.white;
		Gizmos.DrawLine(transform.position, transform.position + Vector3.right * m_idleFlightRange);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position + Vector3.down, transform.position + Vector3.down + Vector3.right * m_chaseDistance);
		
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position + Vector3.down, 
			transform.position + Vector3.down + Vector3.right * m_attackDistance);

		Gizmos.color = oldColor;
	}

}
