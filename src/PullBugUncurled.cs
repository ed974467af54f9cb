/*
 * Runs the walking form of a pill bug under its root PillBug. While the root is not stunned, it
 * runs the motor detectors and the wander state, then reports its position back to the root. Once
 * a timer set on enable has run out and the root has detected a player, it asks the root to curl
 * up. Damage it receives is passed on to the root.
 */
using UnityEngine;

public class PullBugUncurled : MonoBehaviour {
	/* Public variables */
	public PillBug m_pillBugRoot;

	/* Private variables */
	private BugMotor m_motor;
	private IdleWanderState m_idleWanderState;
	private static int ANIMATION_STATE_WALK = Animator.StringToHash("Base Layer.Walking");
	private Animator m_animator;
	private bool m_resetPosition;
	private float m_curlUpTimer;

	// Use this for initialization
	void Start () {
		m_motor = GetComponent<BugMotor>();
		m_idleWanderState = GetComponent<IdleWanderState>();
		m_animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if (m_pillBugRoot.IsStunned())
			return;

		if (m_resetPosition)
		{
			// This runs once after each enable, so the walker resumes where the root last recorded
			// the bug.
			transform.position = m_pillBugRoot.PillBugPosition;
			m_resetPosition = false;
		}

		m_animator = GetComponent<Animator>();
		
		m_motor.RunDetectors();
		m_idleWanderState.RunState();

		m_pillBugRoot.PositionUpdated(transform.position);

		// Check if the bug can curl up
		m_curlUpTimer -= Time.deltaTime;
		if (m_curlUpTimer <= 0 && m_pillBugRoot.PlayerDetected)
		{
			m_pillBugRoot.CurlUp();
		}
	}

	void OnEnable()
	{
		m_resetPosition = true;
		m_curlUpTimer = 2f;
	}

	void OnAnimatorMove()
	{
		if (m_pillBugRoot.IsStunned())
			return;
		
		if (m_animator.GetCurrentAnimatorStateInfo(0).nameHash == ANIMATION_STATE_WALK)
		{
			// Move forwards at a fixed speed while walking
			Vector3 forwards = transform.forward;
			forwards.z = 0;
			// Speed is a fixed 2 units per second along the facing direction with z removed. For
			// example, forward (0.6, 0, 0.8) becomes (0.6, 0, 0), which normalizes to (1, 0, 0),
			// so the step is (1, 0, 0) * 2 * fixedDeltaTime.
			rigidbody.MovePosition(rigidbody.position + (forwards.normalized * 2 * Time.fixedDeltaTime));
		}
	}

	void TakeDamage(DamageInfo damageInfo)
	{
		m_pillBugRoot.TakeDamage(damageInfo);
	}
}
