/*
 * Runs a termite that blows itself up. Entering an attack zone or taking a zapper hit starts the
 * swelling animation and turns off AIBehaviors' state handler. Once the explode animation is 70%
 * through, it deals itself the largest int damage, spawns an explosion, enables its attack zones
 * and marks itself dead. A dead termite disables those zones once the current animation has
 * finished, deactivates after five seconds, and destroys itself on disable.
 */
using UnityEngine;

public class TermiteAI : MonoBehaviour 
{
	// Animation states
	int m_animationStateExplode = Animator.StringToHash("Base Layer.Explode");
	
	// Components
	BugMotor m_motor;
	Animator m_animator;
	Health m_health;
	AIBehaviors m_behaviors;
	
	// States
	enum AIState
	{
		IdleWander,
		Chase,
		Explode
	};
	
	bool m_dead = false;
	float m_deadTimer = 5f;
	bool m_zappedToDeath = false;
	bool m_exploding = false;

	Attack[] m_attackZones;
	
	void OnDisable()
	{
		// if dead, remove the object
		if (!m_dead)
			return;
		
		Destroy(gameObject);
	}

	// Use this for initialization
	void Start () 
	{
		m_motor = GetComponent<BugMotor>();
		m_animator = GetComponent<Animator>();
		m_behaviors = GetComponent<AIBehaviors>();
		m_health = GetComponent<Health>();
		
		// Allow falling
		m_motor.m_enableClimb = false;
		m_attackZones = GetComponentsInChildren<Attack>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_dead)
		{
			m_deadTimer -= Time.deltaTime;
			if (m_deadTimer <= 0)
			{
				gameObject.SetActive(false);
			}
			
			if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
			{
				SetAttackState(false);
			}
		}
		
		// The explode sequence is stepped only after a zapper hit or while AIBehaviors reports
		// External, and never once the termite is dead.
		if( (!m_zappedToDeath && m_behaviors.CurrentState != AIBehaviors.State.External) || m_dead)
			return;
		
		ExplodingState();
	}
	
	void ExplodingState()
	{
		AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
		
		// Cancel explode
		AnimatorStateInfo nextInfo = m_animator.GetNextAnimatorStateInfo(0);
		// Explode is cleared as soon as the transition into the explode state is queued, so the
		// bool acts as a one-shot request.
		if (nextInfo.nameHash == m_animationStateExplode)
		{
			m_animator.SetBool("Explode", false);
		}
			
		// Current animation state
		bool explode = (info.nameHash == m_animationStateExplode);
		if (explode && info.normalizedTime >= 0.7f)
		{
			m_animator.SetBool("Explode", false);
				
			// About to explode, apply damage and self destruct
			DamageInfo damageInfo = new DamageInfo();
			// BugDeath's biomass and destroy-on-death are switched off before the damage lands, so
			// removal is left to the dead timer and OnDisable.
			damageInfo.damageAmount = int.MaxValue;
			damageInfo.damageType = DamageInfo.DamageType.Explosion;

			BugDeath bugDeath = GetComponent<BugDeath>();
			bugDeath.BiomassEnabled = false;
			bugDeath.EnableDestroyOnDeath = false;
			
			// Apply
			m_health.TakeDamage(damageInfo);
			
			Instantiate(Resources.Load("TermiteExplosion"), transform.position, transform.rotation);
			
			// Enable attack colliders
			SetAttackState(true);
			
			// Dead dead
			m_dead = true;
		}
	}
	
	void SetAttackState(bool enable)
	{
		foreach (Attack a in m_attackZones)
		{
			a.EnableAttack(enable);
		}
	}
	
	void OnAttackZoneEntered(Attack attackZone)
	{
		ExplodeMe();
	}
	
	void ExplodeMe()
	{
		// This guard makes repeated zone entries or zaps start the swelling only once.
		if (m_dead || m_exploding)
			return;
		
		m_exploding = true;
		m_behaviors.StateHandlerEnabled = false;
		
		// If ready to explode, self destruct
		m_animator.SetBool("Explode", true);
			
		GameManager.Instance.AudioManager.Play("Termite", "Swelling", transform.position);
		
	}
	
	void OnDamageTaken(DamageInfo damageInfo)
	{
		// Self destruct when hit by zapper
		if (DamageInfo.DamageIsZapper(damageInfo.damageType))
		{
			ExplodeMe();
			// This flag lets Update step the explode sequence even when AIBehaviors is not
			// reporting External.
			m_zappedToDeath = true;
		}
	}
	
	void OnDead(DamageInfo damageInfo)
	{
		m_dead = true;
	}
}
