/*
 * Controls the curled-up pill bug as a three-state machine. In Wait, it turns toward the player
 * for m_rotateInPlaceSeconds. In Roll, it moves forward at m_chargeSpeed with its attack on and
 * the main joint spinning. When a BeginTurnAround message marks the path end, it switches to
 * BounceBack, drifts backward and then asks the PillBug root to unroll. Each physics step also
 * adds gravity to a fall speed, snaps the ball to terrain hit by a downward ray and aligns it to
 * the surface normal. LateUpdate reports the position back to the root.
 */
using UnityEngine;

[RequireComponent(typeof(Attack))]
public class PillBugCurledUp : MonoBehaviour
{
    enum State
    {
        Wait,
        Roll,
        BounceBack
    };
    
    public PillBug m_pillBugRoot;
    public float m_rotationSpeed = 40.0f;
    public float m_rotateInPlaceSeconds = 0.5f;

    public GameObject m_mainJoint;
    public float m_chargeSpeed = 10.0f;
    public float m_chargeSeconds = 0.5f;
    public float m_delayForNextCharge = 1.0f;
    public float m_bounceBackTime = 0.25f;

    private Rigidbody m_rigidbody;
    /// <summary>
    /// Set by BeginTurnAround and consumed by the next Roll step.
    /// </summary>
    private bool m_pathEnd = false;


    public Attack m_attack;

    private State m_state;
    private bool m_directionDetermined;
    private float m_timer;

    private DirectionUtil.DIRECTION m_rollDirection;

    //gravity
    private float m_gravity;

	// Sounds
    private AudioManager.AudioSourceElementMap m_rollingAudio;

    void Start()
    {
        m_rigidbody = rigidbody;
    }

    /// <summary>
    /// Runs each time the closed root is activated, so every curl restarts in Wait with a full
    /// timer and no attack.
    /// </summary>
    void OnEnable()
    {
        //go to wait state immediately
        m_state = State.Wait;
        m_timer = m_rotateInPlaceSeconds;
        m_attack.EnableAttack( false );
    }

    void FixedUpdate()
    {
        bool stunned = m_pillBugRoot.IsStunned();

        // The attack hurts only while rolling and not stunned; this is re-evaluated every step,
        // including while stunned.
        m_attack.EnableAttack( m_state == State.Roll && !stunned );

        if( stunned )
        {
            return;
        }

        Vector3 movement = Vector3.zero;

        switch (m_state)
        {
            case State.Wait:
                {
                    //determine the direction we are rolling in
                    if (!m_directionDetermined)
                    {
                        DeterminePlayerDirection();
                        UpdateRotation();
                        m_directionDetermined = true;
                    }

                    m_timer -= Time.fixedDeltaTime;
                    // With 0.5 s and a 0.02 s step, Roll starts after 25 steps.
                    if (m_timer <= 0.0f)
                    {
                        m_state = State.Roll;
                        m_attack.EnableAttack( true );
                        m_directionDetermined = false;
                    }

                    break;
                }

            case State.Roll:
                {
                    if ( m_pathEnd ) //if we are at the path end, do the jump
                    {
                        m_state = State.BounceBack;
                        m_timer = m_bounceBackTime;
                        m_directionDetermined = false;
                        m_pathEnd = false;

						// Rolling sound
						GameManager.Instance.AudioManager.Stop( m_rollingAudio );
                    }
                    else
                    {
                        // Movement is a velocity, scaled by the step time at the end: 10 units/s
                        // times 0.02 s is 0.2 units per step.
                        movement += transform.forward * m_chargeSpeed;
					
						// Rolling sound
						GameManager.Instance.AudioManager.Play( "PillBug", "Roll", Vector3.zero, transform, ref m_rollingAudio );
                    }

                    break;
                }
            case State.BounceBack:
                {
                        // Drifts back at 0.5 units/s while the bounce timer runs.
                        movement -= transform.forward * 0.5f;

                    m_timer -= Time.fixedDeltaTime;
                    // Once the timer expires, the state stays BounceBack and Unroll is requested
                    // every step until the root swaps forms.
                    if (m_timer <= 0.0f)
                    {
                        m_attack.EnableAttack( false );
                        m_pillBugRoot.Unroll();
                    }
                    break;
                }
        }


        // With a gravity y of -9.81 and a 0.02 s step, fall speed grows by about 0.196 per step.
        m_gravity += Physics.gravity.y * Time.fixedDeltaTime;
        RaycastHit hit;
        // The ray starts 1 unit up, so a base length of 2 reaches 1 unit below the ball. The
        // fall-speed term lengthens it by this step's drop: at -5 with 0.02 s, the length is 2.1.
        float rayLength = 2.0f + Mathf.Abs(m_gravity) * Time.fixedDeltaTime;

        if (Physics.Raycast( transform.position + Vector3.up, Vector3.down, out hit, rayLength, 1 << LayerMask.NameToLayer( "Terrain" ) ))
        {
            transform.position = hit.point;

            m_gravity = 0;

            Vector3 normal = hit.normal;
            
            float dot = Vector3.Dot( normal, transform.forward );
            // Removes the part of forward that lies along the surface normal, so the heading lies
            // flat on the slope. With normal (0,1,0) and forward (0,0.2,1), the result is (0,0,1).
            Vector3 correctForward = transform.forward - dot * normal;
            
            transform.rotation = Quaternion.LookRotation( correctForward, normal );
        }

        movement += new Vector3( 0, m_gravity, 0 );

        // Gravity stays in the movement even after a ground hit, where it is 0.
        m_rigidbody.MovePosition(movement * Time.fixedDeltaTime + m_rigidbody.position);
    }

    void LateUpdate()
    {
        if( m_pillBugRoot.IsStunned() )
        {
            return;
        }

        if (m_state == State.Roll)
        {
            Quaternion rotation = m_mainJoint.transform.rotation;
            // Spins the joint about its local z at m_rotationSpeed degrees per second: 40 gives
            // 0.8 degrees at 50 frames per second.
            Vector3 deltaRotation = new Vector3(0.0f, 0.0f, m_rotationSpeed * Time.deltaTime);
            rotation *= Quaternion.Euler(deltaRotation);

            m_mainJoint.transform.rotation = rotation;
        }

        // Keeps the shared position current so the open root follows the rolling ball.
        m_pillBugRoot.PositionUpdated( transform.position );
    }

    void DeterminePlayerDirection()
    {
        //choose direction that player is in
        
        if (GameManager.Instance.PlayerObject.transform.position.x > transform.position.x)
            m_rollDirection = DirectionUtil.DIRECTION.RIGHT;
        else
			m_rollDirection = DirectionUtil.DIRECTION.LEFT;
    }

    void UpdateRotation()
    {
        // -90 for LEFT matches the 270 the root uses when unrolling; the new rotation is also
        // pushed to the root.
        transform.rotation = Quaternion.Euler(0.0f, m_rollDirection == DirectionUtil.DIRECTION.LEFT ? -90.0f : 90.0f, 0.0f);
        m_pillBugRoot.RotationUpdate(transform.rotation);

    }

    void ObjectDetected(ObjectSensor sensor)
    {
        //set up a rotation timer each time we detect an object
        //this gets set up every time motion detection is detected
        if (sensor.sensorName == "Charge Sensor")
        {
            // Each detection by the charge sensor restarts the turn-in-place timer and re-picks
            // the direction toward the player.
            m_timer = m_rotateInPlaceSeconds;
            DeterminePlayerDirection();
        }
    }

    void ObjectUndetected(ObjectSensor sensor)
    {
        if (sensor.sensorName == "Charge Sensor")
        {

        }
        else if (sensor.sensorName == "Unroll")
        {
        }
    }

    void BeginTurnAround()
    {
        // Path end is only flagged here; the Roll step handles the switch to BounceBack.
        m_pathEnd = true;
    }

    void TakeDamage(DamageInfo damageInfo)
    {
        // Damage is forwarded so the root applies it, and any zap stun, whichever form is showing.
        m_pillBugRoot.TakeDamage(damageInfo);
    }

}
