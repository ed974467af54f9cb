using UnityEngine;

[RequireComponent (typeof (Animator))]
public class IdleWanderState : MonoBehaviour
{
	// How long to wait in the idle state at minimum
	public float m_minIdleTime = 1;
	
	// How long do we have to wait at maximum before we leave idle state?
	public float m_maxIdleTime = 5;
	
	// How long do we walk at least?
	public float m_minWalkTime = 1;
	
	// What is the maximum time we wander for?
	public float m_maxWalkTime = 5;
	
	// A little state machine inside the main AI state machine
	public enum SubState 
	{ 
		Walk, 
		Idle, 
	}
	
	private SubState m_state;
	
	private Animator m_animator;
	
	// Keep track of how long we're spending in each state
	private float m_aiStateTimer;

	// When the state timer exceeds this count, switch states
	private float m_currentStateMaxTime;

	public float StateTimer
	{
		get { return m_aiStateTimer;}
	}
	
	public float StateMaxTime
	{
		get {return m_currentStateMaxTime;}
		set { m_currentStateMaxTime = value;
			if(m_currentStateMaxTime < 0)
			{
				m_currentStateMaxTime = 0;
			}
		}
	}
	
	public SubState State
	{
		get { return m_state; }
	}
	
	public void SetState(SubState newState)
	{
		m_state = newState;
	}
	
	// Use this for initialization
	void Start () 
	{
		m_animator = GetComponent<Animator>();
		
		ResetState();
	}
	
	public void RunState () 
	{		
		switch (m_state)
		{				
		case SubState.Idle:
			
			if(m_aiStateTimer >= m_currentStateMaxTime)
			{
				SwitchState(SubState.Walk);
				// Next time we're in this state, use a constrained wander time
				m_currentStateMaxTime = Random.Range(m_minWalkTime, m_maxWalkTime);
				m_animator.SetBool("Walking", true);
			}
			break;
		case SubState.Walk:
			
			if(m_aiStateTimer >= m_currentStateMaxTime)
			{
				SwitchState(SubState.Idle);
				
				// Next time we're in this state, use a constrained idle time
				m_currentStateMaxTime = Random.Range(m_minIdleTime, m_maxIdleTime);
				
				m_animator.SetBool("Walking", false);
			}
			break;
		}
		
		m_aiStateTimer += Time.deltaTime;
	}
	
	public void SwitchState(SubState newState)
	{
		m_state = newState;
		m_aiStateTimer = 0;
	}
	
	public void ResetState()
	{
		m_state = SubState.Idle;
		m_animator.SetBool("Walking", false);
		
		m_currentStateMaxTime = Random.Range(m_minIdleTime, m_maxIdleTime);
	}
	
	
}
