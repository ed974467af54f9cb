using UnityEngine;

public class Bee : MonoBehaviour 
{
	private enum State
	{
		Patrol,
		Chase,
		PreAttack,
		Attack,
		Strike,
		ReturnHome,
		AttackingAbove
	}

	public float m_patrolRange = 5.0f;
	public float m_attackRange = 10.0f;
	public float m_detectRange = 20.0f;
	public float m_patrolSpeed = 5.0f;
	public float m_chaseSpeed = 10.0f;
	public float m_attackSpeed = 20.0f;
	public float m_attackTargetVariation = 3.0f;
	public Attack m_attack;
	private AudioManager.AudioSourceElementMap m_buzzingAudio;

	private Animator	m_animator;
	private Rigidbody 	m_rigidBody;
	private Health 		m_playerHealth;
	private ElectrocutionEffect m_myElecEffect;
	

	private Vector3 			m_leftEnd, m_rightEnd;
	private Vector3 			m_patrolZoneCenter;
	private Vector3				m_velocity;
	private Vector3 			m_targetStartAttackPosition;
	
	private DirectionUtil.DIRECTION m_direction; // current direction bug is facing relative to camera's perspective
	
	private State 				m_state;
	
	private bool m_turnAroundStarted;
	private bool m_attackAnimStarted;
	private bool m_turningAround; // used to prevent any further state change from occuring until turn around animation is finished
	private bool m_damageGivenToPlayer;
	private bool m_dead;
	
	private Quaternion			m_startTurnRotation;
	private Quaternion			m_endTurnRotation;

	// key animation states
	private static int ANIMATION_TURN_AROUND	= Animator.StringToHash("Base Layer.Turn Around");
	private static int ANIMATION_ATTACK			= Animator.StringToHash("Base Layer.Attack");
	private static int ANIMATION_ATTACK_ABOVE	= Animator.StringToHash("Base Layer.Attack Above");
	private static int ANIMATION_BEGIN_ATTACK	= Animator.StringToHash("Base Layer.Begin Attack");
	private static int ANIMATION_TAKE_DAMANGE	= Animator.StringToHash("Base Layer.Take Damage");
	private static int ANIMATION_DEATH			= Animator.StringToHash("Base Layer.Death");

	void Start () 
	{
		m_animator 		= GetComponent<Animator>();
		m_rigidBody 	= rigidbody;
		m_myElecEffect 	= GetComponent<ElectrocutionEffect>();
		
		// ensure z is 0
		Vector3 initialPos = transform.position;
		initialPos.z = 0;
		transform.position = initialPos;
		
		m_leftEnd	= transform.position;
		m_rightEnd	= m_leftEnd + (Vector3.right * m_patrolRange);
		m_patrolZoneCenter = m_leftEnd + (Vector3.right * (m_patrolRange)/2);
		
		m_direction = DirectionUtil.DetectDirection(gameObject);
		
		m_attack.EnableAttack(false);
	}
	
	void OnEnable()
	{	
		m_buzzingAudio = GameManager.Instance.AudioManager.Play("Bee", "Flying", Vector3.zero, transform);
	}
	
	void OnDisable()
	{
		ResetBee();
		GameManager.Instance.AudioManager.Stop(m_buzzingAudio);
	}
	
	/// <summary>
	/// Reset parameters used for playing animations
	/// </summary>
	void ResetBee(){
		m_turningAround 	= false;
		m_turnAroundStarted = false;
		m_attackAnimStarted	= false;
		m_state = State.ReturnHome;
		
		if (m_animator != null)
		{
			// force into idle animation
			m_animator.SetBool("Chase", false);
			m_animator.SetBool("TurnAround", false);
			m_animator.SetBool("Flying", false);
			m_animator.SetBool("Hit Target", false);
			m_animator.SetBool("Kill", false);
			m_animator.SetBool("Attack", false);
			m_animator.SetBool("Attack Above", false);
		}

	}

	void Update () 
	{
		// cut out early if we're dead
		if (m_dead == true)
		{
			m_velocity.z = m_velocity.x = 0.0f;
			m_velocity.y += Physics.gravity.y * Time.deltaTime;
			
			bool groundDetected = Physics.Raycast(transform.position, Vector3.down, 
                0.1f, ~(1 << LayerMask.NameToLayer("Enemy")));
			
			if (groundDetected == true)
			{
				m_animator.SetBool("Hit Ground", true);
				m_velocity.y = 0.0f;
			}
			
			return;
		}
		
		if (m_myElecEffect.IsBeingZapped() == true)
		{
			return;
		}
			
		AnimatorStateInfo curAnimatorState = m_animator.GetCurrentAnimatorStateInfo(0);
		
		Vector3 curPos = transform.position;
		GameObject player = GameManager.Instance.PlayerObject;
		Vector3 playerPosition = GetPlayerPosition(player);
		
		if (m_playerHealth == null)
		{
			m_playerHealth = player.GetComponent<Health>();
		}
		
		if(m_playerHealth.IsAlive == false)
		{
			// move back to home position
			ResetBee();
		}
		
		// current player position relative to bee
		Vector3 relativePlayerPos	= player.transform.position - curPos;
		
		switch(m_state)
		{
		case State.Patrol:	
		{
			m_velocity = transform.forward*m_patrolSpeed;
			// change to chase mode if player in visible range
			float playerDistFromCenter = GetPlayerDistanceFromPatrolCenter(player.transform.position);
			if(playerDistFromCenter < m_detectRange)
			{	m_state = State.Chase;
			} 
			
			// only process turning around if we're not blocked by a turnaround animation
			if(m_turningAround == false)
			{
				// if bee is near either ends of patrol, flip around
				if((m_direction == DirectionUtil.DIRECTION.LEFT && curPos.x < m_leftEnd.x)
					|| (m_direction == DirectionUtil.DIRECTION.RIGHT && curPos.x > m_rightEnd.x))
				{
					m_animator.SetBool("TurnAround", true);
					m_turningAround = true;
				}
			}
		}
			break;
		case State.Chase:
		{
			m_velocity = relativePlayerPos.normalized * m_chaseSpeed;
			SetDirectionFromVector(m_velocity);
			
			float playerDistFromCenter = GetPlayerDistanceFromPatrolCenter(player.transform.position);
			
			if(playerDistFromCenter > m_detectRange)
			{
				m_state = State.ReturnHome;
				break; // prevent further processing of this state
			}
			
			float playerDistance = relativePlayerPos.magnitude;
	
			
			if(m_turningAround == false && playerDistance < m_attackRange)
			{
				m_animator.SetBool("Chase", true);
				m_state = State.PreAttack;
			}
			
			break;
		}
		case State.PreAttack:
			// Animation handles this logic. Prevent movement during the animation.
			m_velocity = Vector3.zero;
			break;
		case State.Attack:	
		{
			// target the raised player position
			Vector3 attackTargetPosition = playerPosition;
			
			// Take player offset from initial attack target; limit attack to a certain range of target
			Vector3 playerDelta = attackTargetPosition - m_targetStartAttackPosition;
			if(Mathf.Abs(playerDelta.x) > m_attackTargetVariation
				|| Mathf.Abs(playerDelta.y) > m_attackTargetVariation)
			{
				attackTargetPosition = m_targetStartAttackPosition + playerDelta.normalized * m_attackTargetVariation;
			}
			
			Vector3 attackTarget = attackTargetPosition - transform.position;
			m_velocity = attackTarget.normalized * m_attackSpeed;
			
			float distPerFrame = m_attackSpeed * Time.fixedDeltaTime;
			float distanceFromPlayer = attackTarget.magnitude;
			
			// must be within half the distance it'll travel per frame; checking against multiple thresholds
			if(distanceFromPlayer < distPerFrame * 3) // always check strike first in-case bee moves to an undetectable state (e.g, outside of collider sensors)
			{	m_state = State.Strike;
			}
			else if(distanceFromPlayer < distPerFrame * 10)
			{	
				GameManager.Instance.AudioManager.Play("Bee", "Attack", transform.position);
				m_animator.SetBool("Attack", true);
				m_animator.SetBool("Chase", false);
			}
		}
			break;
		case State.AttackingAbove:
			m_velocity = Vector3.zero;
		
			// enable damage above
			bool damageAbove = m_animator.GetFloat("EnableDamage") != 0.0f;
			
			if(damageAbove == true && m_damageGivenToPlayer == false)
			{
				m_damageGivenToPlayer = true;
				player.SendMessage("TakeDamage", 
				                   new DamageInfo()
				                   {
					damageAmount = 1, 
					attackingObject = gameObject,
					damageType = DamageInfo.DamageType.Knockback,
				});
			}
			break;
			
		case State.Strike:
			// animation dictates behavior
			m_velocity = Vector3.zero;
			
			bool inAttackState = curAnimatorState.nameHash == ANIMATION_ATTACK;
			
			// attack hit target. Return home.
			if(inAttackState == true)
			{
				m_animator.SetBool("Attack", false);
				m_attackAnimStarted = true;
				bool enableDamage = (m_animator.GetFloat("EnableDamage") > 0);
				m_attack.EnableAttack(enableDamage);
			}
			else if(m_attackAnimStarted == true) // we've left attack animation and at the correct spot; return to home
			{
				m_attackAnimStarted = false;
				
				// exit state
				m_state = State.ReturnHome;
				m_attack.EnableAttack(false);
			}
			
			break;
		case State.ReturnHome:
			Vector3 vHome = m_leftEnd - transform.position;
			SetDirectionFromVector(vHome);
			
			if(vHome.magnitude <= m_patrolSpeed*Time.fixedDeltaTime)
			{
				transform.position = m_leftEnd;
				m_state = State.Patrol;
			}
			
			m_velocity = vHome.normalized*m_patrolSpeed;
			break;
		}
		
		HandleTurnAroundAnimState();
	}
	
	void OnAnimatorMove()
	{	
		if (m_myElecEffect.IsBeingZapped() == true)
		{
			return;
		}

		Vector3 position = m_rigidBody.position + (m_velocity*Time.fixedDeltaTime);
		position.z = 0; // lock z axis
		m_rigidBody.MovePosition(position);
	}
	
	void HandleTurnAroundAnimState()
	{
		AnimatorStateInfo curAnimatorState = m_animator.GetCurrentAnimatorStateInfo(0);
		int curAnimatorStateHash = curAnimatorState.nameHash;
		
		// turn around animation has a specific state
		bool inTurnAroundState = curAnimatorStateHash == ANIMATION_TURN_AROUND;
		
		if(inTurnAroundState == true)
		{
			if(m_turnAroundStarted == false)
			{
				m_startTurnRotation = transform.rotation;
				
				Quaternion targetRotation = Quaternion.Euler(0, 180.0f, 0);
	
				m_endTurnRotation = m_startTurnRotation * targetRotation;
			}
			
			transform.rotation = Quaternion.Lerp(m_startTurnRotation, m_endTurnRotation, curAnimatorState.normalizedTime);
			
			m_animator.SetBool("TurnAround", false);
			
			m_turnAroundStarted = true;
		}
		else if(m_turnAroundStarted == true)
		{
			m_turningAround = false; // end of turning around state
			
			m_turnAroundStarted = false;
			
			m_direction = DirectionUtil.ReverseDirection(m_direction);
			
			transform.rotation = DirectionUtil.GetDirectionRotation(m_direction);
		}
		
		if(m_turningAround == true)
		{
			m_velocity = Vector3.zero; // full stop until turning around part of animation is finished
		}
	}
	
	void SetDirectionFromVector(Vector3 travelDirection)
	{
		// do not change direction if our state is being forced to turn around
		if(m_turningAround == true)
		{
			return;
		}
		
		bool turnLeft = travelDirection.x < 0.0f && m_direction != DirectionUtil.DIRECTION.LEFT;
		bool turnRight = travelDirection.x > 0.0f && m_direction != DirectionUtil.DIRECTION.RIGHT;
		
		m_turningAround = turnLeft || turnRight;

		m_animator.SetBool("TurnAround", m_turningAround);
	}
	
	void EnteredSafetyZone()
	{
		// return to start and retreat
		m_state = State.ReturnHome;
		
		// stop attack
		m_animator.SetBool("Attack", false);
		m_attackAnimStarted = false;
	}
	
	float GetPlayerDistanceFromPatrolCenter(Vector3 playerPosition)
	{
		return Vector3.Distance(playerPosition, m_patrolZoneCenter);
	}
	
	void ObjectHasLanded(LandedParams landedParams)
    {	
		m_animator.SetBool("Attack Above", true);
	}
	
	// Hashes don't match up with current animation name; therefore, looking for names we pre-determined
	void OnBeginAnimationTransition(AnimationEventInfo evt)
	{
		if(evt.NextStateInfo.nameHash == ANIMATION_ATTACK_ABOVE)
		{
			m_animator.SetBool("Attack Above", false);
			m_animator.SetBool("Attack", false);
			m_state = State.AttackingAbove;
		}
		else if(evt.CurrentStateInfo.nameHash == ANIMATION_ATTACK_ABOVE)
		{
			m_animator.SetBool("Chase", false);
			m_damageGivenToPlayer = false;
			
			m_state = State.Patrol; // return to patrol
		}
		else if(evt.NextStateInfo.nameHash == ANIMATION_BEGIN_ATTACK)
		{
			m_targetStartAttackPosition = GetPlayerPosition(GameManager.Instance.PlayerObject);
		}
		else if(evt.CurrentStateInfo.nameHash == ANIMATION_BEGIN_ATTACK)
		{
			m_state = State.Attack; // exit preattack phase
		}
		else if(evt.NextStateInfo.nameHash == ANIMATION_TAKE_DAMANGE)
		{
			m_animator.SetBool("Take Damage", false);
		}
		else if(evt.NextStateInfo.nameHash == ANIMATION_DEATH)
		{
			m_animator.SetBool("Death", false);
		}
	}
	
	void OnEndAnimationTransition(AnimationEventInfo evt)
	{
	}
	
	/// <summary>
	/// Handles taking damage. Properly checks damage type to apply the right electrocution effect.
	/// </summary>
	/// <param name='damageInfo'>
	/// Information regarding the damage taken.
	/// </param>
	void OnDamageTaken(DamageInfo damageInfo)
	{
		m_animator.SetBool("Take Damage", true);
		
		if(DamageInfo.DamageIsZapper(damageInfo.damageType) == true)
		{	
			m_animator.SetFloat("Damage Type", 1.0f);
		}
		else
		{
			m_animator.SetFloat("Damage Type", 0.0f);
		}
	}
	
	void OnDead(DamageInfo damageInfo)
	{
		m_dead = true;
	
		m_animator.SetBool("Take Damage", false);
		m_animator.SetBool("Death", true);
	}
	
	Vector3 GetPlayerPosition(GameObject playerObject)
	{
		Vector3 playerPosition = playerObject.transform.position;
		playerPosition.y += 4.0f;
		
		return playerPosition;
	}
}
