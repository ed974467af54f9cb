/*
 * Runs a stationary frog that croaks at random intervals, turns its eye joints toward a player
 * inside one detector area, and grabs a player inside another with its tongue. Update drives the
 * attack and the croak through animator bools, watching the current animator state to know when
 * each animation has begun and ended. LateUpdate then rotates the eyes after animation has posed
 * them. Awake must run before eye tracking, since it caches each eye's rotation offset.
 */
using UnityEngine;

public class Frog : MonoBehaviour
{
	static private float	CROAK_MAX_TIMER		= 15.0f;
	static private float	CROAK_MIN_TIMER		= 5.0f;

	public float m_eyeTrackMaxDistance = 10.0f;
	public DetectPlayer m_beginTrackingDetector;
	public DetectPlayer m_attackPlayerDetector;
	
	public GameObject[] m_eyeJoints;

	public GameObject m_tongueTipJoint;
	
	private Vector3[] m_eyeJointInitialLook;
	private Quaternion[] m_eyeJointInitialLookInv;

	private Animator m_animator;

	private float m_croakTimer;

	private bool m_attacking;

	private bool m_attackingAnimStarted;

	private float m_timerToMaxLookAt;

	private bool m_playerHasDied;

	private bool m_playerGrabbed;

	private GameObject m_playerObjForGrabbing;

	private Health m_playerHealth;

	/// <summary>
	/// Full path hashes compared with the animator's current state to detect the attack and croak
	/// animations.
	/// </summary>
	private int ANIMATION_STATE_ATTACK	= Animator.StringToHash("Base Layer.Attack");
	private int ANIMATION_STATE_CROAK	= Animator.StringToHash("Base Layer.Croak");
	
	public bool Attacking
	{
		get { return m_attacking; }
	}
	
	void Awake()
	{	
		// Cache animator
		m_animator = GetComponent<Animator>();
		
		m_eyeJointInitialLook = new Vector3[m_eyeJoints.Length];
		m_eyeJointInitialLookInv = new Quaternion[m_eyeJoints.Length];
		
		for(int jointCount = 0;
			jointCount < m_eyeJoints.Length;
			++jointCount)
		{
			GameObject eyeJoint = m_eyeJoints[jointCount];
			
			// For all eyejoints, cache they're initial forward vector
			m_eyeJointInitialLook[jointCount] = eyeJoint.transform.forward;
			
			// Cache the inverse rotation of the joint at the beginning of the game
			Quaternion startInv = Quaternion.Inverse(eyeJoint.transform.rotation);
			
			// Cache the eye point's direction
			Transform eyePoint = eyeJoint.transform.FindChild("EyePoint");
			Quaternion eyePointDir = eyePoint == null ? Quaternion.identity : eyePoint.rotation;
			
			// Combines the joint's start inverse with its EyePoint child's rotation, or with
			// identity if there is no such child; PointEyes multiplies a look rotation by the
			// inverse of this.
			Quaternion offsetStartInv = startInv * eyePointDir;
			
			m_eyeJointInitialLookInv[jointCount] = Quaternion.Inverse(offsetStartInv);
		}
	}


	void OnEnable()
	{
		RandomizeCroakTimer();

		m_attacking = false;
		m_attackingAnimStarted = false;
		m_animator.SetBool("Attack", false);

		m_playerObjForGrabbing = null;

	}

	void Update ()
	{
		AnimatorStateInfo curAnimState = m_animator.GetCurrentAnimatorStateInfo(0);

		bool isAttacking = curAnimState.nameHash == ANIMATION_STATE_ATTACK;

		// An attack begins only when none is running and a living player is in the attack area.
		if(!m_attacking && m_attackPlayerDetector.PlayerInArea)
		{
			m_playerObjForGrabbing = m_attackPlayerDetector.PlayerObject;
			m_playerHealth = m_playerObjForGrabbing.GetComponent<Health>();
			
			if(m_playerHealth.IsAlive)
			{
				m_attacking = true;

				m_animator.SetBool("Attack", true);

				GameManager.Instance.AudioManager.GetComponent<AudioManager>().Play("Frog", "Attack", transform.position);		
			}

		}

		// A player who dies before being grabbed is unparented and the attack is abandoned.
		if(m_attacking && !m_playerHealth.IsAlive && !m_playerGrabbed)
		{
			m_playerHasDied = true;

			m_playerObjForGrabbing.transform.parent = null;

			m_attacking = false;

			m_animator.SetBool("Attack", false);

			m_playerObjForGrabbing = null;
		}

		// Need to stay in attack animation until we've grabbed the player
		if(isAttacking)
		{
			// Cleared once the attack state is entered so it plays once; m_attackingAnimStarted
			// records that it began.
			m_animator.SetBool("Attack", false);
			m_attackingAnimStarted = true;

			// Grab is an animator parameter, and the grab happens only on frames where it equals
			// exactly 1.
			bool grabMomentFinished = m_animator.GetFloat("Grab") == 1.0f;

			// If we can still grab the player, do it
			if(grabMomentFinished && m_attackPlayerDetector.PlayerInArea && !m_playerHasDied
				&& m_playerHealth.IsAlive 
				&& (!m_playerHealth.m_invincible)
				&& m_playerHealth.m_enableInstantDeath)
			{
				// Parent the player to the tongue tip
				Transform playerTrans = m_playerObjForGrabbing.transform;
				// Parented at the tongue tip's origin, so the player follows the tongue's
				// animation.
				playerTrans.parent = m_tongueTipJoint.transform;
				playerTrans.localPosition = Vector3.zero;

				m_playerObjForGrabbing.SendMessage("Kill", DamageInfo.DamageType.Frog);

				m_playerGrabbed = true;
			}
		}
		else if(m_attackingAnimStarted && !isAttacking)
		{
			// Leaving the attack state ends the attack; a grabbed player whose death wasn't seen
			// beforehand is hidden.
			m_attacking = false;
			m_attackingAnimStarted = false;

			

			if(m_playerGrabbed && !m_playerHasDied)
			{
				m_playerObjForGrabbing.SendMessage("DisableRender");
			}

			m_playerGrabbed = false;
			m_playerHasDied = false; 
		}

		bool croaking = curAnimState.nameHash == ANIMATION_STATE_CROAK;

		if(croaking)
		{
			m_animator.SetBool("Croak", false);
		}

		// Only croak if we're not doing anything
		if(!isAttacking && !croaking)
		{
			// Periodically croak
			m_croakTimer -= Time.deltaTime;
			// Counts down only while neither attacking nor croaking, so a croak comes 5 to 15
			// seconds of quiet time after the last.
			if(m_croakTimer <= 0)
			{
				m_animator.SetBool("Croak", true);

				RandomizeCroakTimer();
			}
		}
	}

	void LateUpdate()
	{
		// Don't track if we're attacking or the player isn't within the begin tracking region
		if(!m_attacking && m_beginTrackingDetector.PlayerInArea)
		{
			// Grows by 1 per second while tracking and resets to 0 otherwise; PointEyes uses it as
			// the blend amount.
			m_timerToMaxLookAt += Time.deltaTime / 1.0f;
			PerformEyeTracking();
		}
		else
		{
			m_timerToMaxLookAt = 0.0f;
		}
	}

	void PerformEyeTracking()
	{
		// Distance is measured from the tracking detector's position, not from each eye.
		Vector3 eyePosition = m_beginTrackingDetector.transform.position;

		GameObject player = m_beginTrackingDetector.PlayerObject;
		
		Vector3 playerPosition = player.transform.position;
		
		Vector3 toPlayer = playerPosition - eyePosition;
		float distance = toPlayer.magnitude;
		
		float weight = (m_eyeTrackMaxDistance - distance) / m_eyeTrackMaxDistance;
		
		PointEyes(playerPosition, weight);
	}

	private void PointEyes(Vector3 position, float weight)
	{
		for(int jointCount = 0;
			jointCount < m_eyeJoints.Length;
			++jointCount)
		{			
			GameObject eyeJoint = m_eyeJoints[jointCount];
				
			// Build a vector to the target
			Vector3 toObject = position - eyeJoint.transform.position; 
			toObject.Normalize();
			
			// Last part: You will always have a -90 degree offset because you're going to be
			// targeting something with the eye's, which are usually rotated 90 degrees about x-axis
			Quaternion toObjectAngles = Quaternion.LookRotation(toObject) * m_eyeJointInitialLookInv[jointCount];
			Quaternion currentJointAngles = eyeJoint.transform.rotation;
			
			// Quaternion.Lerp clamps its amount to 0..1, so after a second of tracking the eyes
			// lock straight onto the target.
			Quaternion endAngles = Quaternion.Lerp(currentJointAngles, toObjectAngles, m_timerToMaxLookAt);
			eyeJoint.transform.rotation = endAngles;
		}
	}
	
	void RandomizeCroakTimer()
	{
		m_croakTimer = Random.Range(CROAK_MIN_TIMER, CROAK_MAX_TIMER);
	}
}
