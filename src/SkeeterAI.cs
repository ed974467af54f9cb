/*
 * Moves a water skeeter with a two-state machine stepped in FixedUpdate. In Move it walks forward
 * at m_speed unless the animator is in one of the weight on or off states. In Idle it holds still
 * and counts down m_idleTime while the idle animation plays, then returns to Move. OnAIWait enters
 * Idle and resets that countdown, while the landed, left and stride handlers only play sounds.
 */
using UnityEngine;

public class SkeeterAI : MonoBehaviour 
{
	/* Public variables */
	public float m_speed = 2;
	public float m_idleTime = 5f;
	
	/* Private variables */
	private BugMotor m_motor;
	private Rigidbody m_rigidbody;
	private Animator m_animator;
	private State m_currentState = State.Idle;
	private float m_timer;
	private static int m_animationIdle = Animator.StringToHash("Base Layer.Idle");
	private static int m_animationWeightOn = Animator.StringToHash("Base Layer.ZakWeight_On");
	private static int m_animationWeightOff = Animator.StringToHash("Base Layer.ZakWeight_Off");
	
	#region Unity Methods

	// Use this for initialization
	void Start () 
	{
		m_motor = GetComponent<BugMotor>();
		m_animator = GetComponent<Animator>();
		m_rigidbody = GetComponent<Rigidbody>();
		m_motor.m_enableAnimationControlledRootPosition = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_motor.RunDetectors();
	}
	
	void FixedUpdate()
	{
		AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
		int animHash = info.nameHash;
		
		switch(m_currentState)
		{
			case State.Move:
				// While a weight on or off animation plays, the bug stops in place but stays in
				// Move, so walking resumes by itself when that animation ends.
				bool zakWeightAnimation = (m_animationWeightOn == animHash || m_animationWeightOff == animHash);
				m_motor.Velocity = zakWeightAnimation ? Vector3.zero : transform.forward * m_speed;
			
				m_animator.SetBool("Walking", true);
				break;
			case State.Idle:
				m_rigidbody.velocity = Vector3.zero;
				
				bool idle = m_animationIdle == animHash;
				// The countdown runs only while the idle animation is actually current, so time
				// spent blending into idle is not counted. With the default 5 seconds and a 0.02
				// fixed step, it takes 250 steps.
				if (idle)
				{
					m_timer -= Time.fixedDeltaTime;
					if (m_timer <= 0)
					{
						m_currentState = State.Move;
						m_animator.SetBool("Walking", true);
					}
				}
				
				break;	
		}
	}
	
	#endregion
	
	#region private methods
	/// <summary>
	/// Turning enters Idle through OnAIWait, so the bug pauses for m_idleTime before walking again.
	/// </summary>
	void BeginTurnAround()
	{
		OnAIWait();
		
		GameManager.Instance.AudioManager.Play("Water Skeeter", "Turn", transform.position); 
	}
	
	void OnAIWait()
	{
		m_currentState = State.Idle;
		m_timer = m_idleTime;
		m_animator.SetBool("Walking", false);
	}
	
	// Message from the weight sensor
	// when a object has landed
	void ObjectHasLanded(LandedParams landedParams)
	{
		GameManager.Instance.AudioManager.Play("Water Skeeter", "Weight On", transform.position);	
	}
	
	// Message from the weight sensor
	// when an object has left
	void ObjectHasLeft(GameObject obj)
	{
		GameManager.Instance.AudioManager.Play("Water Skeeter", "Weight Off", transform.position);
	}

	void AnimSkeeterStrideEvent(AnimationEvent animEvent)
	{
		GameManager.Instance.AudioManager.Play("Water Skeeter", "Walk", transform.position);
	}
	#endregion
	
	
	#region Private classes and enums
	enum State
	{
		Move,
		Idle
	};
	#endregion
}
