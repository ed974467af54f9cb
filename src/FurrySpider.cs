/*
 * Controls a ground spider that wanders idly and attacks a player found by its sensors with either
 * a close strike or a jump. It turns to strike when hit from the side and throws off a player that
 * lands on its back. The sensor, landing and damage handlers only set flags and the player
 * reference. Update reads them to advance a state machine whose transitions wait on animator
 * states, while BugMotor and IdleWanderState do the movement. m_timer is shared by the states as a
 * countdown to the next attack or jump.
 */
using UnityEngine;

[RequireComponent (typeof (Animator))]
[RequireComponent (typeof (IdleWanderState))]
[RequireComponent (typeof (BugMotor))]
public class FurrySpider : MonoBehaviour
{
	const float ANIMATION_ATTACK_STRIKE	= 0;
	const float ANIMATION_ATTACK_JUMP	= 1;

	public Attack m_damageZoneForJump;
	public Transform m_playerSnapPosition;
	public float m_timeUntilJump = 2;
	public float m_timeAfterAttack = 3;

	private BugMotor m_motor;

	private IdleWanderState m_idleWander;

	private Animator m_animator;

	// Timer for each state
	private float m_timer;

	/// <summary>
	/// Set while a jump attack animation plays; Update enables the jump damage zone only while this
	/// is true and the motor isn't stunned.
	/// </summary>
	private bool m_damageZoneForJumpActive;

	public enum State
	{
		Idle,
		Attack,
		ThrowDown,
		Strike,
		Jump
	}

	private State m_state;

	private GameObject m_player;

	private bool m_attackAnimStarted;
	private bool m_throwDownAnimStarted;

	private bool m_playerInAttackRange;

	private bool m_playerInStrike;

	private bool m_playerOnBack;

	private bool m_damageTaken;

	private static int ANIMATION_GRAB	= Animator.StringToHash("Base Layer.Grab");
	private static int ANIMATION_ATTACK	= Animator.StringToHash("Base Layer.Attack");
			
	// Use this for initialization
	void Start ()
	{
		m_motor = GetComponent<BugMotor>();
		m_idleWander = GetComponent<IdleWanderState>();
		m_animator = GetComponent<Animator>();

		m_damageZoneForJumpActive = false;

	}

	void Update ()
	{
		
		bool jumpAttackActive = m_damageZoneForJumpActive && !m_motor.IsStunned();
		// Toggles the zone only when its current state differs from the wanted one.
		if(m_damageZoneForJump.IsAttackEnabled() != jumpAttackActive)
		{
			m_damageZoneForJump.EnableAttack(jumpAttackActive);
		}

		m_motor.RunDetectors();

		AnimatorStateInfo curAnimState = m_animator.GetCurrentAnimatorStateInfo(0);
		int currentAnimationHash = curAnimState.nameHash;

		// A dead player clears both range flags, so no further attack starts against it.
		if(m_playerInStrike || m_playerInAttackRange)
		{
			Health playerHealth = m_player.GetComponent<Health>();
			
			if(!playerHealth.IsAlive)
			{
				m_playerInStrike = false;
				m_playerInAttackRange = false;
			}
		}

		switch (m_state)
		{
		case State.Idle:

			m_idleWander.RunState();

			m_animator.SetBool("Attack Mode", false);

			if(m_playerOnBack)
			{
				m_animator.SetBool("Grab", true);

				m_state = State.ThrowDown;
				m_timer = 2;
			}
			else
			{
				// Attack
				if(m_timer <= 0 || m_playerInStrike)
				{
					if(m_playerInAttackRange)
					{
						m_timer = m_timeUntilJump;
						m_state = State.Attack;
						break;
					}
				}

				// Check if attacked from the side
				if(m_damageTaken)
				{
					// Damage from the side the spider isn't facing makes it turn and strike; the
					// flag is consumed either way.
					DirectionUtil.DIRECTION directionToPlayer = m_motor.DirectionOfObject(m_player);

					if(directionToPlayer != m_motor.FacingDirection)
					{
						m_motor.BeginTurnAround();

						m_state = State.Strike;
					}

					m_damageTaken = false;
				}
			}

			break;
		case State.ThrowDown:

			m_animator.SetBool("Walking", false);

			// The throw happens once, on the first frame the Grab animation is current; leaving
			// that animation returns to Idle.
			if(currentAnimationHash == ANIMATION_GRAB)
			{
				if(!m_throwDownAnimStarted)
				{
					// 	throw down the player
					m_player.SendMessage("TakeDamage", new DamageInfo()
			        {damageType = DamageInfo.DamageType.FurrySpiderGrab, attackingObject = gameObject});

					m_player.transform.position = m_playerSnapPosition.position;

					GameManager.Instance.AudioManager.Play("FurrySpider", "Throw", Vector3.zero, transform);

					m_throwDownAnimStarted = true;
				}


				m_animator.SetBool("Grab", false);
			}
			else
			{
				if(m_throwDownAnimStarted)
				{
					m_throwDownAnimStarted = false;
					m_playerOnBack = false;
					m_state = State.Idle;
				}
			}

			break;
		case State.Attack:
			m_animator.SetBool("Attack Mode", true);

			if(m_playerInStrike)
			{
				m_state = State.Strike;
			}

			// If the countdown has also run out, this Jump check wins over the Strike set just
			// above.
			if(m_timer <= 0)
			{
				m_state = State.Jump;
			}
			break;
		case State.Strike:

			ProcessAttack(currentAnimationHash);

			// Attack Type picks the animation: 0 for a strike, 1 for a jump.
			m_animator.SetFloat("Attack Type", ANIMATION_ATTACK_STRIKE);

			break;
		case State.Jump:
			ProcessAttack(currentAnimationHash);
			m_animator.SetFloat("Attack Type", ANIMATION_ATTACK_JUMP);
			break;
		}

		// Only decremented while positive, so it stops at or just below zero.
		if(m_timer > 0)
		{
			m_timer -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Holds Attack true until the animator enters the Attack state, acts once on entering it, and
	/// when it leaves returns to Idle with m_timeAfterAttack as the cooldown before the next
	/// attack.
	/// </summary>
	private void ProcessAttack(int currentAnimationStateHash)
	{
		if(currentAnimationStateHash == ANIMATION_ATTACK)
		{
			if(!m_attackAnimStarted)
			{
				string soundName = m_state == State.Jump ? "Jump" : "Attack";

				GameManager.Instance.AudioManager.Play("FurrySpider", soundName, Vector3.zero, transform);

				// Knockback lands only if the player is in strike range when the animation starts;
				// a jump also enables the damage zone below.
				if(m_playerInStrike)
				{
					m_player.SendMessage("TakeDamage", new DamageInfo()
			        {damageType = DamageInfo.DamageType.Knockback, attackingObject = gameObject, damageAmount=1},
			     		SendMessageOptions.DontRequireReceiver);
				}
			}

			if(m_state == State.Jump)
			{
				// Jump is special in that we need to wait for it to land before we enable the
				// damage zone
				m_damageZoneForJumpActive = true;
			}

			m_attackAnimStarted = true;
			m_animator.SetBool("Attack", false);
		}
		else if(m_attackAnimStarted)
		{
			if(m_state == State.Jump)
			{
				m_damageZoneForJumpActive = false;
			}

			m_attackAnimStarted = false;
			m_state = State.Idle;
			m_timer = m_timeAfterAttack;
		}
		else
		{
			m_animator.SetBool("Attack", true);
		}
	}

	/// <summary>
	/// A player landing on the spider triggers ThrowDown on the next Idle update.
	/// </summary>
	private void ObjectHasLanded(LandedParams landedParams)
	{
		if(landedParams.gameObject.tag == "Player")
		{
			m_player = landedParams.gameObject;
			m_playerOnBack = true;
		}
	}

	private void ObjectHasLeft(GameObject landedObject)
	{
		m_playerOnBack = false;
	}
	
	private void ObjectDetected(ObjectSensor sensor)
	{
		if(sensor.sensorName == "Attack Sensor")
		{
			m_player = sensor.LastDetectedObject;
			// Entering the attack sensor restarts the jump countdown.
			m_timer = m_timeUntilJump;
			
			m_playerInAttackRange = true;
		}
		else if(sensor.sensorName == "Strike Sensor")
		{
			m_player = sensor.LastDetectedObject;
			m_playerInStrike = true;

		}
	}
	
	private void ObjectUndetected(ObjectSensor sensor)
	{
		if(sensor.sensorName == "Attack Sensor")
		{
			m_playerInAttackRange = false;

			m_animator.SetBool("Attack Mode", false);

		}
		else if(sensor.sensorName == "Strike Sensor")
		{
			m_playerInStrike = false;

		}
	}

	private void OnDamageTaken(DamageInfo damageInfo)
	{
		m_player = damageInfo.attackingObject;
		m_damageTaken = true;
	}

	/// <summary>
	/// Resets the state and flags so a re-enabled spider starts idle; m_timer and m_player keep
	/// their values.
	/// </summary>
	void OnDisable()
	{
		m_state = State.Idle;
		m_playerInStrike = false;
		m_playerInAttackRange = false;
		m_playerOnBack = false;
		m_damageZoneForJumpActive = false;
		m_attackAnimStarted = false;
	}


}
