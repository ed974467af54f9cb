/*
 * Handles the player's swat attack during the fly boss chase. Update turns an edge-triggered swat
 * press into the animator's Attack flag, plays the swish once per attack animation, and enables
 * damage from the animator's EnableAttackDamage value. EnterAttackMode hands movement from
 * PlayerFlyChaseController to FixedUpdate, which holds the player a set distance behind the boss
 * and steers the flight tracker to match. OnDead hands movement back and starts a two-second
 * lockout, which both Update and EnterAttackMode respect.
 */
using UnityEngine;

public class FlightFlyAttackController : MonoBehaviour {

	private static int ANIMATION_STATE_ATTACK = Animator.StringToHash("Attack.Swat01");
	private static int ANIMATION_STATE_NONE = Animator.StringToHash("Attack.Nothing");
	private static int ANIMATION_LAYER_ATTACK = 1;	//	Layer 1 is attack

	private Animator m_animator;

	/// <summary>
	/// The attack sprite.
	/// </summary>
	public GameObject m_AttackSprite;
	public Attack m_attack;
	public GameObject m_hitEffect;

	[HideInInspector]
	public bool zakCollidedWithFlyBoostZone = false;

	private GameObject m_fly;
	private FlyBossFlight m_BossFlight;
	private float m_attackZoneTimer = 0;

	public float m_attackDurationInSeconds = 5.0f;

	public float m_lockOnDistance = 10.0f;
	
	public float m_AttackCounter = 1;

	private PlayerFlyChaseController m_playerChaseController;
	private TetheredObjectController m_tetherController;

	
	private GameObject m_tracker;
	private PathFollow m_trackerPathFollowComp;

	private bool m_attackAnimStarted;

	private bool m_zakCollidedWithFlySwatZone = false;
	/// <summary>
	/// Seconds left of the lockout after death; swats and attack mode are refused while this is
	/// positive.
	/// </summary>
	private float m_allowSwatTimer = 0;
	/// <summary>
	/// Time left for the attack sprite to stay shown; it is reset to m_AttackCounter each time it
	/// runs out.
	/// </summary>
	private float m_counter;
	private bool m_showingAttackSprite = false;

	public bool InAttackMode{
		get{return m_zakCollidedWithFlySwatZone;}
	}
	void Start()
	{
		m_counter = m_AttackCounter;

		m_playerChaseController = GetComponent<PlayerFlyChaseController>();
		m_tetherController = GetComponent<TetheredObjectController> ();

		m_fly = GameObject.FindGameObjectWithTag ("FlyBoss");

		m_BossFlight = m_fly.GetComponent<FlyBossFlight>();
		m_zakCollidedWithFlySwatZone = false;

		m_attack.EnableAttack (false);
	}

	void Awake()
	{
		m_animator = GetComponent<Animator>();
		m_tracker = GameObject.FindGameObjectWithTag("Flight Tracker");
		m_trackerPathFollowComp = m_tracker.GetComponent<PathFollow>();
	}

	private bool m_attackReleased = true;
	// Update is called once per frame
	void Update () 
	{
		AnimatorStateInfo animState = m_animator.GetCurrentAnimatorStateInfo(ANIMATION_LAYER_ATTACK);
		bool input = GameManager.Instance.InputManager.SwatPressed;
		// A press counts only if the button was up on the previous frame, so holding the button
		// down does not repeat swats.
		if (input && m_attackReleased && m_allowSwatTimer <= 0) 
		{
			m_animator.SetBool("Attack", true);
		}

		// The Attack flag is cleared as soon as the animator enters the swing state.
		// m_attackAnimStarted keeps the swish to one play until the layer returns to its empty
		// state.
		if(!m_attackAnimStarted && animState.nameHash == ANIMATION_STATE_ATTACK)
		{
			//Turn off attack
			m_animator.SetBool("Attack", false);
			GameManager.Instance.AudioManager.Play("Swatter", "Swish", transform.position);
			m_attackAnimStarted = true;
		}
		else if(m_attackAnimStarted && animState.nameHash == ANIMATION_STATE_NONE)
		{
			m_attackAnimStarted = false;
		}

		m_attackZoneTimer -= Time.deltaTime;

		// Damage is on only while the animator's EnableAttackDamage parameter is nonzero, so the
		// animation itself sets the hit window.
		bool attackEnabled = m_animator.GetFloat("EnableAttackDamage") != 0;
		m_attack.EnableAttack(attackEnabled);

		m_attackReleased = !input;
	}

	void FixedUpdate()
	{
		if(m_zakCollidedWithFlySwatZone)
		{
			// The target point is m_lockOnDistance units behind the boss along its facing, and the
			// player closes on it at the boss's own speed.
			Vector3 offsetPos = m_fly.transform.position - m_fly.transform.forward * m_lockOnDistance;

			Vector3 direction = offsetPos - transform.position;
    		transform.position += direction.normalized * m_BossFlight.Speed * Time.deltaTime;
			transform.LookAt(m_fly.transform.position);

			AdjustTetherSpeed();
		}

		if(m_allowSwatTimer > 0)
		{
			m_allowSwatTimer -= Time.fixedDeltaTime;
		}

		// The sprite stays shown for m_AttackCounter seconds of fixed time, then hides and re-arms
		// the counter.
		if (m_showingAttackSprite) {

			m_AttackSprite.SetActive(true);

			m_counter -= Time.fixedDeltaTime;
			if (m_counter <= 0) {
				m_AttackSprite.SetActive(false);
				m_counter = m_AttackCounter;
				m_showingAttackSprite = false;
			}
		}
	}

	public void EnterAttackMode()
	{
		if(m_allowSwatTimer > 0)
			return;

		m_zakCollidedWithFlySwatZone = true;
		// With the chase controller disabled, FixedUpdate moves the player until OnDead turns the
		// controller back on.
		m_playerChaseController.enabled = false;
		m_showingAttackSprite = true;
	}
	
	private void AdjustTetherSpeed()
	{
		Vector3 positionDifference = m_tracker.transform.position - transform.position;
		// Distance is measured along the tracker's forward axis only; any sideways offset is
		// ignored.
		float distance = Vector3.Dot(positionDifference, m_tracker.transform.forward);

		// This is the speed needed to close the distance gap within one fixed step, on top of
		// matching the boss. With m_distanceToTarget 5, distance 4, a step of 0.02 and boss speed
		// 10, it is 1 / 0.02 + 10 = 60. Negative results clamp to 0.
		float requiredVelocity = ((m_tetherController.m_distanceToTarget - distance) / Time.fixedDeltaTime) + m_BossFlight.Speed;
		if(requiredVelocity < 0)
			requiredVelocity = 0.0f;
		
		m_trackerPathFollowComp.m_speed = requiredVelocity;
		
		Vector3 negativeV = -positionDifference;
		// The player's position relative to the tracker, split into its right and up components,
		// becomes the tether offset.
		float offsetRight = Vector3.Dot(negativeV, m_tracker.transform.right);
		float offsetUp = Vector3.Dot(negativeV, m_tracker.transform.up);
		m_tetherController.SetOffset(new Vector2(offsetRight, offsetUp));
	}

	void OnAttackHit(Attack attack)
	{
		if (m_hitEffect != null) {
			GameObject go = Instantiate(m_hitEffect) as GameObject;
			// The spawned effect follows the boss rather than staying at the hit point.
			go.GetComponent<ObjectTracker>().SetTarget(m_fly.transform);	//	just track the boss
		}

		GameManager.Instance.AudioManager.Play("Swatter", "FlyingHit", transform.position);
		m_BossFlight.Hit();
	}

	void ObjectDetected(ObjectSensor sensor)
	{
		m_AttackSprite.SetActive(true);
	}

	void ObjectUndetected(ObjectSensor sensor)
	{
		m_AttackSprite.SetActive(false);
	}

	void OnDead(DamageInfo damageInfo)
	{
		m_zakCollidedWithFlySwatZone = false;
		m_playerChaseController.enabled = true;

		//	Wait for 2 seconds
		m_allowSwatTimer = 2.0f;

		m_animator.SetBool("Attack", false);
		m_attackAnimStarted = false;
	}
}
