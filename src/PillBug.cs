/*
 * Manages a pill bug made of two hierarchies: an open, walking root with a BugMotor and a closed,
 * rolling root. Normally only one is active. Update swaps them when the "Ball Up" or "Unball"
 * animation has played to its end. The active root reports its position and rotation through
 * PositionUpdated and RotationUpdate, and these keep the inactive root in place. While the
 * ElectrocutionEffect reports zapping, the motor is flagged stunned and no swap happens. Sensor
 * callbacks maintain PlayerDetected.
 */
using UnityEngine;

[RequireComponent(typeof(ElectrocutionEffect))]
public class PillBug : MonoBehaviour
{
    private static int ANIMATION_STATE_BALL_UP = Animator.StringToHash("Base Layer.Ball Up");
    private static int ANIMATION_STATE_UNBALL = Animator.StringToHash("Base Layer.Unball");

    public GameObject m_openRoot;
    public GameObject m_closedRoot;

    /// <summary>
    /// Selects which animator is read and which root is treated as active.
    /// </summary>
    bool m_curledUp = false;
    Vector3 m_pillBugPosition;
    Quaternion m_pillBugRotation;

    private ElectrocutionEffect m_myElecEffect;

    private bool m_playerDetected;

    public Vector3 PillBugPosition { get { return m_pillBugPosition; } }
    public bool PlayerDetected { get { return m_playerDetected; } }

	// Sounds
    private AudioManager.AudioSourceElementMap m_curlUpAudio;
    private AudioManager.AudioSourceElementMap m_unrollAudio;

    private Animator m_openAnimator;
    private Animator m_closedAnimator;

    void Start()
    {
        m_myElecEffect = GetComponent<ElectrocutionEffect>();
        m_closedAnimator = m_closedRoot.GetComponent<Animator>();
        m_openAnimator = m_openRoot.GetComponent<Animator>();

        m_openRoot.SetActive(true);
        m_closedRoot.SetActive(false);

        m_curledUp = false;

        m_pillBugPosition = transform.position;
        m_pillBugRotation = transform.rotation;
    }

    public bool IsStunned()
    {
        return m_myElecEffect.IsBeingZapped();
    }

    void Update()
    {
        // Set before the stun early-out so the motor also learns when the stun ends.
        m_openRoot.GetComponent<BugMotor>().Stunned = IsStunned();

        if (IsStunned())
            return;

        var animator = m_curledUp ? m_closedAnimator : m_openAnimator;
        var animatorState = animator.GetCurrentAnimatorStateInfo(0);
        var stateHash = animatorState.nameHash;

        // A normalizedTime of 1 or more means the curl animation has finished a full play.
        if(stateHash == ANIMATION_STATE_BALL_UP && animatorState.normalizedTime >= 1.0f)
        {
            //if we are just starting, set the position/rotation
            m_openRoot.SetActive(false);
            m_closedRoot.SetActive(true);
            // The ball appears 2 units above the shared position with the stored rotation; on
            // unroll, the open root is placed 0.5 units up instead.
            m_closedRoot.transform.position = m_pillBugPosition + (Vector3.up * 2.0f);
            m_closedRoot.transform.rotation = m_pillBugRotation;
            m_curledUp = true;
        }
        else if (stateHash == ANIMATION_STATE_UNBALL && animatorState.normalizedTime >= 1.0f)
        {
            var dir = DirectionUtil.DetectDirection( m_openRoot );
            // The walking root faces 270 degrees about y for LEFT and 90 otherwise.
            m_openRoot.transform.rotation = Quaternion.Euler( 0, dir == DirectionUtil.DIRECTION.LEFT ? 270.0f : 90.0f, 0.0f );
            m_openRoot.SetActive(true);
            m_closedRoot.SetActive(false);
            m_openRoot.transform.position = m_pillBugPosition + (Vector3.up * 0.5f);
            m_curledUp = false;
        }
    }

    public void PositionUpdated(Vector3 newPosition)
    {
        // Whichever root is not active is moved, so the root activated next starts where the
        // active one last was.
        m_pillBugPosition = newPosition;

        if(m_curledUp)
            m_openRoot.transform.position = newPosition;
        else
            m_closedRoot.transform.position = newPosition;
    }

    public void RotationUpdate(Quaternion newRotation)
    {
        m_pillBugRotation = newRotation;

        if (m_curledUp)
            m_openRoot.transform.rotation = m_pillBugRotation;
        else
            m_closedRoot.transform.rotation = m_pillBugRotation;
    }

    public void CurlUp()
    {
        // These only set animator bools; the actual swap happens in Update once the animation
        // ends.
        m_openAnimator.SetBool("Roll Up", true);
    }

    public void Unroll()
    {
        m_closedAnimator.SetBool("Unball", true);
    }

    void ObjectDetected(ObjectSensor sensor)
    {
        m_playerDetected = true;
    }

    void ObjectUndetected(ObjectSensor sensor)
    {
        m_playerDetected = false;
    }

    void OnBeginAnimationTransition( AnimationEventInfo evt )
    {
        // Sounds are tied to transitions into the curl and unroll states, with handles kept in the
        // audio fields.
        if (evt.NextStateInfo.nameHash == ANIMATION_STATE_BALL_UP)
        {
            GameManager.Instance.AudioManager.Play( "PillBug", "CurlUp", Vector3.zero, transform, ref m_curlUpAudio );
        }
        else if (evt.NextStateInfo.nameHash == ANIMATION_STATE_UNBALL)
        {
            GameManager.Instance.AudioManager.Play( "PillBug", "Unroll", Vector3.zero, transform, ref m_unrollAudio );
        }
    }

    public void TakeDamage(DamageInfo damageInfo)
    {
        //this is so we can still take damage whether curled up or not
        m_openRoot.SetActive(true);
        // With both roots active, the zap starts while either form can receive it. The branch
        // below then deactivates the form that is not in use.
        m_closedRoot.SetActive(true); 

        //if we are just zappped, stun
        if (DamageInfo.DamageIsZapper(damageInfo.damageType))
        {
            m_myElecEffect.OnBeginZap();
        }

        if (m_curledUp)
            m_openRoot.SetActive(false);
        else
            m_closedRoot.SetActive(false);

    }


}
