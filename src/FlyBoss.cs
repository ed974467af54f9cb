/*
 * Runs an enemy as a per-frame state machine. It walks between patrol points and waits five
 * seconds at each. When a sensor reports the player, it flies toward a path transform, and it
 * resets to its start once the player leaves the watched area. A capture report makes it rise for
 * five seconds, then destroy itself and ask the game manager to end the platformer scene named by
 * m_chaseScene. Walking uses a velocity fixed by SetDestination, so that call follows every change
 * of patrol target.
 */
using UnityEngine;

[AddComponentMenu("AI/Fly Boss")]
public class FlyBoss : MonoBehaviour
{
    public float m_maxWanderDistance = 10f;
    public float m_movementSpeed = 1f;
        
    public Transform m_flyPath;
    public DetectPlayer m_playerArea;

    public PatrolRoute m_patrolRoute;

    public string m_chaseScene;

    public AnimationClip m_idleAnim;
    public AnimationClip m_walkAnim;

    enum State
    {
        Wander,
        Idle,
        Fly,
        Return,
        FlyAway
    }

    void Start()
    {
        m_animation = GetComponentInChildren<Animation>();
        m_patrolRouteHelper = new FollowPatrolRouteHelper(m_patrolRoute);
        m_patrolRouteHelper.MoveToClosestPatrolPoint(transform.position);
        m_startPosition = transform.position;
        SetDestination(m_patrolRouteHelper.NextPatrolPoint.position);
    }

    void Update()
    {
        switch(m_state)
        {
            case State.Wander:
                Wander();
                break;
            case State.Idle:
                Idle();
                break;
            case State.Fly:
                Fly();
                break;
            case State.Return:
                Return();
                break;
            case State.FlyAway:
                FlyAway();
                break;
        }
    }

    void Wander()
    {
        m_animation[m_walkAnim.name].wrapMode = WrapMode.Loop;
        m_animation.CrossFade(m_walkAnim.name);

        Vector3 diff = m_patrolRouteHelper.NextPatrolPoint.position - transform.position;
        float moveDist = m_movementSpeed * Time.deltaTime;
        // Arrival means the remaining gap is within one frame's step. For example, speed 1 at
        // deltaTime 0.02 gives 0.02 units. The boss still moves this frame.
        if(diff.magnitude <= moveDist)
        {
            m_state = State.Idle;            
        }

        // Faces 0 or 180 degrees about Y by the sign of the x velocity, easing there by Lerp at a
        // factor of 2 per second.
        float yAngle = m_velocity.x >= 0 ? 0f : 180f;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, yAngle, 0f), 2f *Time.deltaTime);

        transform.position += m_velocity * Time.deltaTime;
    }

    void Idle()
    {
        m_animation[m_idleAnim.name].wrapMode = WrapMode.Loop;
        m_animation.CrossFade(m_idleAnim.name);

        //wait a few secs
        if(!m_setWaitTimer)
        {
            m_waitTimer = 5f;
            m_setWaitTimer = true;
        }
        else
        {
            // The countdown starts on the frame after it is armed. Once it expires, the helper
            // advances and a new velocity is aimed at the next point.
            m_waitTimer -= Time.deltaTime;
            if(m_waitTimer <= 0f)
            {
                m_setWaitTimer = false;
                m_patrolRouteHelper.MoveToNextPatrolPoint();                
                SetDestination(m_patrolRouteHelper.NextPatrolPoint.position);
                m_state = State.Wander;
            }
        }
    }
    
    void Fly()
    {
        Vector3 diff = m_flyPath.position - transform.position;
        diff.Normalize();
        // Flies at a fixed 10 units per second toward the path transform, independent of
        // m_movementSpeed.
        transform.position += diff * Time.deltaTime * 10f;

        if(!m_playerArea.PlayerInArea)
        {
            m_state = State.Return;
        }
    }

    void Return()
    {
        // Jumps back to the spawn in one frame, then resumes patrol from the point the helper
        // picks for that position.
        transform.position = m_startPosition;
        m_patrolRouteHelper.MoveToClosestPatrolPoint(transform.position);
        SetDestination(m_patrolRouteHelper.NextPatrolPoint.position);
        m_state = State.Wander;
    }

    void FlyAway()
    {        
        // Unlike Idle, the countdown starts in the same frame it is armed.
        if(!m_setWaitTimer)
        {
            m_waitTimer = 5f;
            m_setWaitTimer = true;
        }
        m_waitTimer -= Time.deltaTime;
        if(m_waitTimer <= 0f)
        {
            // Destroy takes effect after this frame, so the scene call and the rise below still
            // run.
            Destroy(gameObject);
            GameManager.Instance.EndPlatformerScene(m_chaseScene);
            
        }
        transform.position += new Vector3(0f, 10f, 0f) * Time.deltaTime;
    }

    void ObjectDetected(ObjectSensor sensor)
    {
        // Clearing the flag makes the next Idle or FlyAway arm a fresh five-second countdown.
        m_setWaitTimer = false;
        switch(sensor.sensorName)
        {
            case "Player Spotted":
                m_state = State.Fly;
                break;
            case "Player Capture":
                m_state = State.FlyAway;
                break;
        }
    }

	void SetDestination(Vector3 destination)
	{
		Vector3 diff = destination - transform.position;
		// The velocity stays fixed until the next call. A destination equal to the current
		// position normalizes to zero, so the boss stands still.
		m_velocity = diff.normalized * m_movementSpeed;
	}

    State m_state = State.Wander;
    Vector3 m_startPosition;
    float m_nextWanderOffset;
    float m_nextWanderPosition;

    float m_waitTimer;
    bool m_setWaitTimer = false;

    FollowPatrolRouteHelper m_patrolRouteHelper;
    Animation m_animation;

    Vector3 m_velocity = Vector3.zero;

}
