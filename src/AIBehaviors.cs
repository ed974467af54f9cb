/*
 * Runs a bug enemy as a state machine ticked in Update. BugMotor handles movement detection, and
 * an Animator is driven through its Walking, Chasing, Speed, Attack and Dying parameters.
 * ObjectDetected and ObjectUndetected receive sensor messages and keep the chase and attack range
 * flags that Update reads. An attack holds the Attack state until the animator has entered and
 * then left its Attack animation, then waits one second before wandering again. OnDamageTaken
 * enters that same wait with the Health made invincible, and OnDead switches to Dying.
 */
using UnityEngine;

[RequireComponent(typeof(BugMotor))]
public class AIBehaviors : MonoBehaviour {
    /// <summary>
    /// Hash of the full layer-qualified state path, compared against nameHash of the current and
    /// next animator state to tell whether the Attack animation is playing or about to.
    /// </summary>
    private static int AnimationStateBaseAttack = Animator.StringToHash ("Base Layer.Attack");
	
	public enum State
	{
		Wander,
		Chase,
		Wait,
		Climb,
		Attack,
		Dying,
		External
	}
	
	private bool m_enableStateHandler = true;
	private bool m_allowDamageTakenHandler = true;
	/// <summary>
	/// Cooldown in seconds between BeginTurnAround calls while chasing, counted down in
	/// m_turnAroundTimer.
	/// </summary>
	private float m_maxTurnAroundTimer = 0.5f;
	private Animator m_animator;
	private BugMotor m_motor;
	private Attack m_attackDamager;
	private Health m_health;
	private GameObject m_playerBeingChased;
	private State m_aiState;
	private bool m_playerInChaseRange;
	private bool m_playerInAttackRange;
	/// <summary>
	/// True only while the attack sensor has seen an object whose Health is alive; Update clears it
	/// when that Health dies or the range flag drops, and it alone starts attacks.
	/// </summary>
	private bool m_livePlayerInAttackRange;
	private Health m_playerHealth;
	private float m_turnAroundTimer;
	private float m_timer;
	private bool m_enteredAttackAnim;
	
	public State CurrentState
	{
		get
		{
			return m_aiState;
		}
		set
		{
			m_aiState = value;
		}
	}
	
	/// <summary>
	/// Setting false parks the machine in External; setting true again leaves it in External, since
	/// that case does nothing, until CurrentState is assigned.
	/// </summary>
	public bool StateHandlerEnabled
	{
		get
		{
			return m_enableStateHandler;
		}
		set
		{
			m_enableStateHandler = value;
			
			if(value == false)
			{
				m_aiState = State.External;
			}
		}
	}
	
	public bool AllowDamageHandler
	{
		get
		{
			return m_allowDamageTakenHandler;
		}
		set
		{
			m_allowDamageTakenHandler = value;
		}
	}
	
	public bool PlayerInAttackRange
	{
		get
		{
			return m_livePlayerInAttackRange;
		}
	}
	
	void Awake () 
	{
		m_animator = GetComponent<Animator>();
		m_motor = GetComponent<BugMotor>();
		// The damager is searched for among the children and starts disabled; DetectDealDamage
		// later switches it from the animator.
		m_attackDamager = GetComponentInChildren<Attack>();
		
		if(m_attackDamager != null)
		{
			m_attackDamager.EnableAttack(false);
		}
		
		m_health = GetComponent<Health>();
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Map aliases
        UnityEngine.AnimatorStateInfo currentStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        UnityEngine.AnimatorStateInfo nextStateInfo = m_animator.GetNextAnimatorStateInfo(0);
        
		// If player out of range or no longer alive, there is no live player to attack
		if (m_playerInAttackRange == false || m_playerHealth == null || m_playerHealth.IsAlive == false)
		{
			m_livePlayerInAttackRange = false;
		}
		// get detection results from AI motor
		BugMotor.DetectionResults detectorResults = m_motor.RunDetectors();
		
		if(m_enableStateHandler == false)
		{
			return;
		}
		
		switch(m_aiState)
		{
		case State.Wander:
			// Turn-around by the motor is allowed only while wandering; entering Chase turns it
			// off so ChaseState decides when to turn.
			m_motor.m_enableTurnAround = true;
			if(detectorResults.cliffDetected == false)
			{
				m_animator.SetBool("Walking", true);
			}
			if(m_playerInChaseRange == true && detectorResults.cliffDetected == false)
			{
				// change state to chase
				m_aiState = State.Chase;
				m_motor.m_enableTurnAround = false;
				m_animator.SetFloat("Speed", 1);
			}
			DetectAttackTrigger();
			break;
		case State.Chase:
			// ChaseState runs first; if the player has left range, its exit branch sets Walking
			// false and this case then sets it back to true while switching to Wander, all in one
			// frame.
			ChaseState(detectorResults, transform, Time.deltaTime);
			if(m_playerInChaseRange == false)
			{
				// change state to wander
				m_aiState = State.Wander;
				m_animator.SetBool("Walking", true);
				m_motor.m_enableTurnAround = true;
				m_animator.SetFloat("Speed", 0f); 
			}
			else
			{
				DetectAttackTrigger();
			}
			break;
		case State.Wait:
			// m_timer is set to 1 by the end of an attack and by OnDamageTaken, so at 60 frames
			// per second this takes about 60 frames before invincibility ends and the bug wanders.
			m_timer -= Time.deltaTime;
			if(m_timer <= 0)
			{
				m_health.m_invincible = false;
				m_aiState = State.Wander;
				DetectAttackTrigger();
			}
			break;
		case State.Climb:
			break;
		case State.Dying:
			break;
		case State.Attack:
			m_animator.SetBool("Walking", false);
			m_animator.SetBool("Chasing", false);
			DetectDealDamage();
			bool inAttackSate = currentStateInfo.nameHash == AnimationStateBaseAttack || nextStateInfo.nameHash == AnimationStateBaseAttack;
			
			// Latches true on the first frame the Attack animation is current or next, and stays
			// true until the state leaves Attack.
			m_enteredAttackAnim =  m_enteredAttackAnim || (!m_enteredAttackAnim && inAttackSate);
			
			if(inAttackSate)
			{
				// Clearing the trigger once the animation is reached keeps it from starting again
				// when it ends.
				m_animator.SetBool("Attack", false);
			}
			
			// if we're not in any of the attack animation states, switch our state over to Wait
			if(m_enteredAttackAnim && !inAttackSate)
			{
				// The latch is needed for this exit: in the frames before the animator
				// transitions, inAttackSate is false and would otherwise end the attack at once.
				m_aiState = State.Wait;
				m_timer = 1f;
				m_attackDamager.EnableAttack(false);
				m_enteredAttackAnim = false;
			}
			
			break;
		case State.External:
			break;
		}
	}
	
	/// <summary>
	/// Only the live-player flag starts an attack, so a dead player in range never triggers one;
	/// Wander, Chase and the end of Wait call this.
	/// </summary>
	void DetectAttackTrigger()
	{
		if(m_livePlayerInAttackRange == false)
		{
			return;
		}
		
		m_animator.SetBool("Attack", true);
		m_aiState = State.Attack;
	}
	
	public void DetectDealDamage()
	{
		// Damage is on while the animator float DamageEnable is at least 0.5, e.g. 0.7 enables and
		// 0.3 disables, checked on every Attack frame.
		bool dealDamage = m_animator.GetFloat("DamageEnable") >= 0.5f;
		m_attackDamager.EnableAttack(dealDamage);
	}
	
	public void ChaseState(BugMotor.DetectionResults detectorResults, Transform transform, float deltaTime)
	{
		if(m_playerInChaseRange == false)
		{
			// exit chase state
			m_animator.SetBool("Chasing", false);
			m_animator.SetFloat("Speed", 0.0f);
			m_animator.SetBool("Walking", false);
			m_turnAroundTimer = 0f;
			return;
		}
		
		// see if player's to the back of this gameobject
		Vector3 relativePlayerPosition = m_playerBeingChased.transform.position - transform.position;
		// Positive when the player is ahead along forward, negative when behind; e.g. a player 2
		// units straight behind gives -2 and asks for a turn.
		float facingDirection = Vector3.Dot(relativePlayerPosition, transform.forward);
		
		if(m_turnAroundTimer > 0)
		{
			m_turnAroundTimer -= deltaTime;
		}
		
		// if player is behind, turn around
		bool turnAroundForPlayer = facingDirection < 0;

		// Once a turn starts, the timer blocks another for m_maxTurnAroundTimer seconds, so a
		// player still behind during the turn does not restart it every frame.
		if(turnAroundForPlayer == true && m_turnAroundTimer <= 0)
		{	
			m_motor.BeginTurnAround();
			m_turnAroundTimer = m_maxTurnAroundTimer;
		}
		
		// if we are facing a cliff and we're not intended to turn around, do not try to move forward
		if(detectorResults.cliffDetected == true && turnAroundForPlayer == false)
		{	
			m_animator.SetBool("Chasing", false);
			m_animator.SetFloat("Speed", 0.0f);
			m_animator.SetBool("Walking", false);
		}
		else // move normally
		{
			m_animator.SetBool("Walking", true);
			m_animator.SetBool("Chasing", true);
			m_animator.SetFloat("Speed", 1);
		}
	}
	
	void ObjectDetected(ObjectSensor sensor)
	{
		// Detections are ignored once dying, so the bug picks up no new chase or attack target.
		if(m_aiState == State.Dying)
		{
			return;
		}
		// Sensors are told apart only by their sensorName strings; any other name is ignored.
		if(sensor.sensorName == "Chase Sensor")
		{
			m_playerInChaseRange = true;
			m_playerBeingChased = sensor.LastDetectedObject;
		}
		
		if(sensor.sensorName == "Attack_Sensor")
		{	
			m_playerHealth = sensor.LastDetectedObject.GetComponent<Health>();
			
			// if player is alive
			if(m_playerHealth != null && m_playerHealth.IsAlive == true)
			{
				// player in attack range
				m_livePlayerInAttackRange = true;
			}
			
			// The range flag is set even for objects without live Health; Update checks it
			// together with m_playerHealth to clear the live flag later.
			m_playerInAttackRange = true;
		}
	}
	
	void ObjectUndetected(ObjectSensor sensor)
	{
		if(sensor.sensorName == "Chase Sensor")
		{
			m_playerInChaseRange = false;
		}
		
		if(sensor.sensorName == "Attack_Sensor")
		{	
			m_playerInAttackRange = false;
			m_livePlayerInAttackRange = false;
		}
	}
	
	void OnDead()
	{	
		m_aiState = State.Dying;
		
		// Disabling the collider takes the dying bug out of further collisions.
		collider.enabled = false;

		m_animator.SetBool("Dying", true);
	}
	
	void OnDamageTaken()
	{
		if(m_allowDamageTakenHandler == false)
		{
			return;
		}
		
		// Damage replaces whatever state was running, and the Wait case later clears the
		// invincibility set here.
		m_aiState = State.Wait;
		m_timer = 1f;
		m_health.m_invincible = true;
	}
}
