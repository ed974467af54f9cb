using UnityEngine;

[AddComponentMenu("AI/Spider/Spider AI")]
public class SpiderAI : MonoBehaviour 
{
	/* Public variables */
	public GameObject m_landTarget;
	public GameObject m_bundlePosition;
	public float m_secondsToLandTarget = 0.5f;
	public float m_returnSpeed = 5f;
	public float m_distanceToLand = 5f;
	public float m_secondsIdleAfterLand = 2f;
	public float m_secondsToAscend = 1f;
	
	/* Private variables */
	private int m_animationDescend = Animator.StringToHash("Base Layer.Descend");
	private int m_animationAscend = Animator.StringToHash("Base Layer.Ascend");
	private int m_animationLand = Animator.StringToHash("Base Layer.Land");
	private int m_animationGrab = Animator.StringToHash("Base Layer.Grab");
	private int m_animationIdleGround = Animator.StringToHash("Base Layer.Idle Ground");
	private Animator m_animator;
	private GameObject m_objectAttacking;
	private bool m_strike;
	private bool m_grabStarted;
	private bool m_doGrab;
	private bool m_killPerformed;
	private Vector3 m_initialPosition;
	private Vector3 m_targetPosition;
	private Vector3 m_vecToTarget;
	private float m_distanceToTarget;
	private float m_positionInterpParam;
	private float m_idleTimer;
	private bool m_ascendStarted;
	private bool m_stunned;
	private float m_stunTimer;
	private static float m_secondsForStun = 4f;
	
	public bool Stunned
	{
		get { return m_stunned; }
	}
	
	#region Unity messages
	void Awake()
	{
		// Cache original position
		m_initialPosition = transform.position;
	}
	
	void OnDisable()
	{
		// Spider position keeps resetting to origin at checkpoints
		// Workaround fix for now
		transform.position = m_initialPosition;

		m_grabStarted = false;
		m_strike = false;
		m_doGrab = false;
		m_positionInterpParam = 0f; 
	}
	
	void Start()
	{
		m_animator = GetComponent<Animator>();
		
		if (m_landTarget != null)
		{
			// cache distance to target
			m_targetPosition = m_landTarget.transform.position;
			m_vecToTarget = m_targetPosition - m_initialPosition;
			m_distanceToTarget = m_vecToTarget.magnitude;
		}
	}
	
	void Update()
	{
		AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
		bool descend = (info.nameHash == m_animationDescend);
		bool ascend = (info.nameHash == m_animationAscend);
		bool grab = (info.nameHash == m_animationGrab);
		bool land = (info.nameHash == m_animationLand);
		bool idleGrounded = (info.nameHash == m_animationIdleGround);
		
		if (m_stunned)
		{
			m_stunTimer -= Time.deltaTime;
			if (m_stunTimer <= 0)
			{
				m_stunned = false;
				m_animator.SetTrigger("StunReleaseTrigger");
			}
			
			// Move towards the land target while stunned
			if (m_positionInterpParam < 1f)
				m_positionInterpParam += Time.deltaTime;
			else
				m_positionInterpParam = 1f;
			
			InterpolatePosition(m_positionInterpParam);
			
		}
			
		
		
		// Strike again after a few seconds
		if (idleGrounded)
		{
			m_idleTimer += Time.deltaTime;
			if (m_idleTimer >= m_secondsIdleAfterLand)
			{
				m_strike = false;
				m_animator.SetBool("Ascend", true);
			}
		}
		
		
		if (land)
		{
			m_animator.SetBool("Land", false);
		}
		
		if (grab)
		{
			m_animator.SetBool("Grab", false);
			m_grabStarted = true;
			m_doGrab = false;
			
			// Play kill animation on Zak
			if (m_objectAttacking && !m_killPerformed)
			{
				m_killPerformed = true;
				
                GameManager.Instance.AudioManager.Play("Web Spider", "Attack", transform.position);
				m_objectAttacking.SendMessage("EnableControl", true);
				m_objectAttacking.SendMessage("Kill", DamageInfo.DamageType.WebSpider);
			}
		}
		else if (m_grabStarted)
		{
			// Grab finished, return control to player
			m_objectAttacking.SendMessage("OnKillFinished");
			m_grabStarted = false;
			m_killPerformed = false;
		}
		
		if (descend)
		{
			// Descent has started, clear the flag
			m_animator.SetBool("Descend", false);
		}
		
		if (ascend)
		{
			if (!m_ascendStarted)
			{
				GameManager.Instance.AudioManager.Play("Web Spider", "Ascend", Vector3.zero, transform);
				m_ascendStarted = true;
			}
			
			m_idleTimer = 0;
			m_animator.SetBool("Ascend", false);
			// Return to starting position
			m_positionInterpParam -= Time.deltaTime/m_secondsToAscend;
			
			if (m_positionInterpParam < 0)
				m_positionInterpParam = 0f;
			
			InterpolatePosition(m_positionInterpParam);
		}
		else if (m_ascendStarted)
		{
			m_ascendStarted = false;
		}
		
		// Ok so we've triggered the attack
		if( m_strike && !idleGrounded)
		{
			InterpolatePosition(m_positionInterpParam);

			// check the distance number
			float diff = m_distanceToTarget * (1f - m_positionInterpParam);
			
			// Check if we're close enough
			if (diff <= m_distanceToLand)
			{
				if (m_doGrab)
				{
					m_animator.SetBool("Land", false);
				}else
				{
					m_animator.SetBool("Land", true);
					
				}
			}
			
			m_positionInterpParam += Time.deltaTime/m_secondsToLandTarget;
			
			if (m_positionInterpParam > 1f)
				m_positionInterpParam = 1;
		}
	}
	#endregion
		
		
	void InterpolatePosition(float t)
	{
		transform.position = m_initialPosition + (m_vecToTarget * t);
	}
	
	void OnAnimatorMove()
	{
	}
	
	void BundleObject()
	{
		if (m_objectAttacking == null)
			return;
		
		GrabObject();
		
		// Vulnerable, animation is partially complete and spider has grabbed the object
		// Force-kill the object when it's been grabbed
		m_objectAttacking.SendMessage("Kill", DamageInfo.DamageType.WebSpider);
	}
	
	void GrabObject()
	{
		Transform objectT = m_objectAttacking.transform;
		
		// attached object to spiders back, then start the ascend animation
		// with the object attached
		objectT.parent = m_bundlePosition.transform;
		objectT.localPosition = Vector3.zero;
		objectT.localRotation = Quaternion.identity;
		
		// disable controll of zak
		m_objectAttacking.SendMessage("EnableControl", false);
		m_animator.SetBool("Grab", true);
	}

	public void BundleObjectWhenCollide()
	{
		if (m_objectAttacking == null || m_doGrab)
			return;
		
		Health health = m_objectAttacking.GetComponent<Health>();
		if (health == null || !health.IsAlive)
			return;
		
		GrabObject();
		m_doGrab = true;
	}

	public void Strike(GameObject objectToStrike)
	{
		m_objectAttacking = objectToStrike;
		
		// If already striking, do nothing
		if (m_strike || m_stunned)
			return;
		
		// Strike the object
		m_strike = true;
		m_animator.SetBool("Descend", true);
		
		GameManager.Instance.AudioManager.Play("Web Spider", "Descend", Vector3.zero, transform);
	}
	
	public void TargetLost()
	{
	}
	
	void TakeDamage(DamageInfo damageInfo)
	{
		// Stop any other actions and player electrocution animation
		if (DamageInfo.DamageIsZapper(damageInfo.damageType))
		{
			if (!m_stunned)
			{
				m_animator.SetTrigger("StunTrigger");
				m_stunned = true;
			}
			
			m_stunTimer = m_secondsForStun;
			m_idleTimer = 0;
			m_strike = false;
		}
	}
}
