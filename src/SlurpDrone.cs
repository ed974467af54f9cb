/*
 * Controls a shooting drone that wanders under AIBehaviors until the player is in line of sight
 * within zap range. It then takes over the state machine itself: it charges, fires while the
 * target stays visible, and hands control back with a recovery delay. A zapper hit stuns it
 * instead of damaging it, and an attack zone entry raises a shield that hides again after a timer.
 * One timer, counted down every Update, times charging, recovery and stun. LateUpdate tilts the
 * aim joint toward the target during charge and zap.
 */
using UnityEngine;

[RequireComponent(typeof(BugMotor))]
[RequireComponent(typeof(AIBehaviors))]
[RequireComponent(typeof(Animator))]
public class SlurpDrone : MonoBehaviour 
{
	public float m_zapChargeTime = 2.0f;
	public float m_zapRecoveryTime = 4.0f;
	public float m_zapTime = 1f;
	public float m_stunTime = 2f;
	public float m_zapRadius = 5f;
	public float m_chaseRadius = 10f;
	public Renderer m_shieldRenderer;
	public Attack m_shieldAttack;
	public float m_knockBackEffectTime = 1f;
	public Transform m_gunTip;
	public Transform m_aimJoint;
	public float m_maxAimAngle = 60f;
	
	private BugMotor m_motor;
	private Animator m_animator;
	private Health m_health;
	private FireBullet m_fireBullet;
	private GameObject m_target;
	
	private bool m_targetInRange;
	private bool m_targetInShieldRange;
	private AI_STATE m_state = AI_STATE.IdleWander;
	private float m_timer;
	private float m_knockbackTimer;
	private ElectrocutionEffect m_electroEffect;
	private Vector3 m_vecToTarget;
	private AudioManager.AudioSourceElementMap m_idleAudioSource;
	private AudioManager.AudioSourceElementMap m_moveAudioSource;
	private AudioManager.AudioSourceElementMap m_attackAudioSource;
	private AIBehaviors m_behaviors;
	
	#region Unity methods

	void Start () 
	{
		m_motor = GetComponent<BugMotor>();
		m_animator = GetComponent<Animator>();
		m_behaviors = GetComponent<AIBehaviors>();
		m_health = GetComponent<Health>();
		m_fireBullet = GetComponent<FireBullet>();
		m_electroEffect = GetComponent<ElectrocutionEffect>();
		
		m_fireBullet.FiringEnabled = false;
		m_behaviors.AllowDamageHandler = false;
		m_shieldRenderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_target = GameManager.Instance.PlayerObject;
		
		if (m_target != null)
		{
			float distToTarget = Vector3.Distance(m_target.transform.position, transform.position);
			
			// Starting a zap needs the target within 90% of m_zapRadius, but once zapping the
			// target stays valid out to the full radius. With the default 5, that is 4.5 to start
			// and 5 to keep firing.
			float range = m_state == AI_STATE.Zapping ? m_zapRadius : m_zapRadius * 0.9f;
			
			m_targetInRange = distToTarget <= range;
			
			if (m_targetInRange)
			{
				// Raycast from top of the bug
				Vector3 rayOrigin = m_aimJoint.position;
				// The ray starts at the aim joint, and its goal is raised by the same height
				// offset above the target. The sight line therefore runs parallel to the line
				// between the two bodies.
				float offs = rayOrigin.y - transform.position.y;
				
				Vector3 rayGoal = m_target.transform.position;
				rayGoal.y += offs;
								
				m_vecToTarget = rayGoal - rayOrigin; 
				float length = m_vecToTarget.magnitude;
				
				int mask = 1 << LayerMask.NameToLayer("Terrain") | // mask off anything but terrain & platforms
							1 << LayerMask.NameToLayer("Platform");
				
				// Only terrain and platform layers block the ray, so any hit on them clears
				// m_targetInRange.
				m_targetInRange = !Physics.Raycast(rayOrigin, m_vecToTarget, length, mask);
			}
		}
		else
			m_targetInRange = false;
		
		// While AIBehaviors drives the bug, this branch only watches for a firing chance and swaps
		// the move and idle sounds. Once CheckFiringRange disables the handler, HandleState runs
		// the charge, zap and stun steps instead.
		if (m_behaviors.StateHandlerEnabled) // If state machine manages behavior
		{
			switch(m_behaviors.CurrentState)
			{
				case AIBehaviors.State.Wander:
					CheckFiringRange();
					
					GameManager.Instance.AudioManager.Play("Slurp Elite", "Move", Vector3.zero, transform, ref m_moveAudioSource); 
					GameManager.Instance.AudioManager.Stop(m_idleAudioSource); 
					break;
				case AIBehaviors.State.Chase:
					// Losing sight during a chase drops back to Wander and resets the chase
					// animator parameters.
					if (!m_targetInRange)
					{
						m_behaviors.CurrentState = AIBehaviors.State.Wander;
						m_animator.SetBool("Chasing", false);
						m_animator.SetFloat("Speed", 0);
					}
					
					CheckFiringRange();
					break;
				default:

					GameManager.Instance.AudioManager.Play("Slurp Elite", "Idle", Vector3.zero, transform, ref m_idleAudioSource); 
					GameManager.Instance.AudioManager.Stop(m_moveAudioSource); 
					break;
			}
		}
		else // Handle state manually
			 HandleState();


		if (m_knockbackTimer > 0)
		{
			m_knockbackTimer -= Time.deltaTime;
			if (m_knockbackTimer <= 0)
				m_shieldRenderer.enabled = false;
		}
		
		// The timer falls in every state, so while wandering it serves as the recovery countdown
		// set when zapping ends.
		m_timer -= Time.deltaTime;
		
		// The shield's attack is live in every state except Stunned.
		m_shieldAttack.EnableAttack(m_state != AI_STATE.Stunned);
	}

	void LateUpdate()
	{
		// Aim gun joint at Zak
		if (m_state != AI_STATE.Charging && m_state != AI_STATE.Zapping)
			return;

		// Targets more than m_maxAimAngle off the forward axis leave the joint as animated.
		// Vector3.Angle is unsigned (0 to 180), so the sign is added below.
		float angle = Vector3.Angle(transform.forward, m_vecToTarget);
		
		if (angle > m_maxAimAngle)
			return;
		
		
		// The rotation axis is reversed when facing left, and the angle is negated when the target
		// is below the joint.
		bool facingRight = (m_motor.FacingDirection == DirectionUtil.DIRECTION.RIGHT);
		Vector3 axis = facingRight ? Vector3.forward : Vector3.back;
		bool flip = m_vecToTarget.y < 0;
		
		if (flip)
			angle = -angle;
		
		m_aimJoint.RotateAround(m_aimJoint.position, axis, angle);
	}

	#endregion
	
	void CheckFiringRange()
	{		
		// A charge starts only when the target is in sight and the timer has run out. Disabling
		// AIBehaviors here makes the next Update go to HandleState.
		if (m_targetInRange && m_timer <= 0)
		{
			m_behaviors.StateHandlerEnabled = false;
			m_state = AI_STATE.Charging;
			m_timer = m_zapChargeTime;
			m_animator.SetBool("Firing", true);
			TurnTowardsPlayerIfRequired();
		}
	}
	
	void TurnTowardsPlayerIfRequired()
	{
		Vector3 vecToTarget = m_target.transform.position - transform.position;
		// Only the x component decides the side, so a target level with the bug on x (dot 0)
		// counts as left.
		float sign = Vector3.Dot(Vector3.right, vecToTarget);
		
		DirectionUtil.DIRECTION targetDir = (sign > 0) ? DirectionUtil.DIRECTION.RIGHT : DirectionUtil.DIRECTION.LEFT;
		// Turn around if required
		DirectionUtil.DIRECTION currentDir = DirectionUtil.DetectDirection(this.gameObject);
		
		if (currentDir != targetDir)
		{
			m_motor.BeginTurnAround();
		}
	}
	
	void HandleState()
	{
		GameManager.Instance.AudioManager.Stop(m_moveAudioSource); 
		GameManager.Instance.AudioManager.Stop(m_idleAudioSource);
		
		switch (m_state)
		{
			case AI_STATE.Charging:
				
				GameManager.Instance.AudioManager.Play("Slurp Elite", "Attack", Vector3.zero, transform, ref m_attackAudioSource); 

				// After m_zapChargeTime (2 by default) firing starts. Zapping ends only when sight
				// is lost, not when m_zapTime runs out.
				if (m_timer <= 0)
				{
					m_timer = m_zapTime;
					m_state = AI_STATE.Zapping;
					m_fireBullet.FiringEnabled = true;
				}
			break;
			
			case AI_STATE.Zapping:
				TurnTowardsPlayerIfRequired();
				
				if (!m_targetInRange)
				{
					m_fireBullet.FiringEnabled = false;
					m_state = AI_STATE.IdleWander;
					m_behaviors.StateHandlerEnabled = true;
					m_behaviors.CurrentState = AIBehaviors.State.Wander;
					// This recovery delay must pass before CheckFiringRange can start another
					// charge.
					m_timer = m_zapRecoveryTime;
					m_animator.SetBool("Firing", false);
					
					GameManager.Instance.AudioManager.Stop(m_attackAudioSource); 
				}
				break;
			
			case AI_STATE.Stunned:
				m_health.m_invincible = false;
				
				if (m_timer <= 0)
				{
					m_state = AI_STATE.IdleWander;
					m_behaviors.StateHandlerEnabled = true;
					m_behaviors.CurrentState = AIBehaviors.State.Wander;
					m_electroEffect.OnEndZap();
					
					// A shield request that arrived during the stun is acted on now if the
					// attacker is still in the zone.
					if (m_targetInShieldRange)
						DeployShield();
				}
				break;
		}
	}
	
	void OnAboutToTakeDamage(DamageInfo damageInfo)
	{
		bool zapperDamage = DamageInfo.DamageIsZapper(damageInfo.damageType);
		// Every incoming hit is blocked. A zapper hit stuns instead and resets the timer to
		// m_stunTime, which restarts the stun even if the drone is already stunned.
		damageInfo.allowDamage = false;
		
		if (zapperDamage)
		{
			m_electroEffect.OnBeginZap();
			
			m_state = AI_STATE.Stunned;
			m_timer = m_stunTime;
			m_behaviors.StateHandlerEnabled = false;
			m_fireBullet.FiringEnabled = false;
			m_animator.SetBool("Walking", false);
			m_animator.SetBool("Firing", false);
			m_health.m_invincible = false;
			
			GameManager.Instance.AudioManager.Play("Slurp Elite", "Death", transform.position, null);
		}
	}
	
	void OnDead(DamageInfo damageInfo)
	{
		Destroy(gameObject);
		GameManager.Instance.AudioManager.Play("Slurp Elite", "Death", transform.position, null);
	}
	
	void DeployShield()
	{
		m_shieldRenderer.enabled = true;
		m_knockbackTimer = m_knockBackEffectTime;
		GameManager.Instance.AudioManager.Play("Slurp Elite", "DeployShield", transform.position);
	}
	
	void OnAttackZoneEntered(Attack attack)
	{
		// While stunned, no shield is raised; the entry is only remembered for HandleState to act
		// on later.
		if (m_state == AI_STATE.Stunned)
		{
			m_targetInShieldRange = true;
			return;
		}
		
		DeployShield();
	}
	
	void OnAttackZoneExited(Attack attack)
	{
		m_targetInShieldRange = false;
	}

	void OnAttackHit(Attack attack)
	{}
	
	void OnDrawGizmosSelected()
	{
		Color prevCol = Gizmos.color;
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, m_zapRadius);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, m_chaseRadius);
		Gizmos.color = prevCol;
	}
	
	#region Private enums and classes
	enum AI_STATE
	{
		IdleWander,
		Charging,
		Zapping,
		Stunned
	}
	#endregion
}
