/*
 * Runs a ladybug enemy that wanders until its charge detector or a wall raycast finds a living,
 * non-invincible player, then charges by driving Animator bools and floats. Update caches the
 * layer-0 animator states each frame, and the collision and sensor callbacks read those cached
 * values, so they act on the last frame that was neither dead nor stunned. A head-on hit during
 * the Charge animation either plays a wall sound or grabs the player. A grabbed player is parented
 * to the grab point and pinned there for as long as the "Charge End" state plays. Non-zapper
 * damage coming from in front is blocked.
 */
using UnityEngine;

[RequireComponent(typeof(ElectrocutionEffect))]
public class LadyBug : MonoBehaviour
{
    /// <summary>
    /// These hashes are compared against the nameHash of the base layer, so the full "Base Layer."
    /// path is part of each name.
    /// </summary>
    private static int ANIMATION_STATE_IDLE = Animator.StringToHash("Base Layer.Idle");
    private static int ANIMATION_STATE_CHARGE = Animator.StringToHash("Base Layer.Charge");
    private static int ANIMATION_STATE_CHARGE_FINISHER = Animator.StringToHash("Base Layer.Charge End");

    private enum State
    {
        IdleWander,
        Charge
    }

    public DetectPlayer m_chargeDetector;
    public Transform m_grabPoint;

    private IdleWanderState m_idleWanderState;

    private BugMotor m_motor;
    private Animator m_animator;
    /// <summary>
    /// Written only in Update, so ProcessCollision and ObjectDetected see the state from the last
    /// Update that did not return early.
    /// </summary>
    private AnimatorStateInfo m_currentAnimationState;
    private AnimatorStateInfo m_nextAnimationState;
    private bool m_dead = false;
    private State m_state;
    private bool m_waitForIdle;

    private GameObject m_playerGrabbed;
    private bool m_killingPlayer;
    private bool m_enteredChargeFinisher;

    private ElectrocutionEffect m_myElecEffect;

    /// <summary>
    /// Values for the "Charge Finisher" animator float, which selects how a charge ends: normal,
    /// into a wall, or eating the player.
    /// </summary>
    private const float CHARGE_END_NORMAL = 0.0f;
    private const float CHARGE_END_WALL = 1.0f;
    private const float CHARGE_END_EAT_ZAK = 2.0f;

	// Sounds
    private AudioManager.AudioSourceElementMap m_killAudio;
    private AudioManager.AudioSourceElementMap m_chargeAudio;
    private AudioManager.AudioSourceElementMap m_hitWallAudio;


    void Start()
    {
        m_motor = GetComponent<BugMotor>();
        m_idleWanderState = GetComponent<IdleWanderState>();
        m_animator = GetComponent<Animator>();
        m_myElecEffect = GetComponent<ElectrocutionEffect>();
    }

    bool IsStunned
    {
        get { return m_myElecEffect.IsBeingZapped(); }
    }

    void Update()
    {
        // Returning here also freezes the cached animator states until the stun ends or forever
        // after death.
        if (m_dead || IsStunned)
            return;

        m_currentAnimationState = m_animator.GetCurrentAnimatorStateInfo(0);
        m_nextAnimationState = m_animator.GetNextAnimatorStateInfo(0);

        m_motor.RunDetectors();

        switch (m_state)
        {
            case State.IdleWander:
                m_idleWanderState.RunState();

                if (m_chargeDetector.PlayerInArea)
                    BeginCharge(m_chargeDetector.PlayerObject);

                break;

            case State.Charge:

                // The Charge bool is cleared once the charge state is current or queued, so it
                // does not retrigger; from then on the bug waits for Idle to be current before
                // wandering again.
                if ((m_currentAnimationState.nameHash == ANIMATION_STATE_CHARGE) || (m_nextAnimationState.nameHash == ANIMATION_STATE_CHARGE))
                {
                    m_animator.SetBool("Charge", false);
                    m_waitForIdle = true;
                }

                if (m_waitForIdle)
                {
                    if (m_currentAnimationState.nameHash == ANIMATION_STATE_IDLE)
                    {
                        m_state = State.IdleWander;
                        m_waitForIdle = false;
                    }
                }

                break;
        }

        // While a kill is in progress, the player is re-pinned every frame of "Charge End". The
        // kill flags are cleared only after that state has been entered and then left, so frames
        // before the state begins do not end the kill early.
        if (m_killingPlayer && (m_currentAnimationState.nameHash == ANIMATION_STATE_CHARGE_FINISHER))
        {
            LockPlayerPosition();
            m_enteredChargeFinisher = true;
        }
        else
        {
            if (m_enteredChargeFinisher)
            {
                m_killingPlayer = false;
                m_enteredChargeFinisher = false;
            }
        }

    }

    void OnCollisionEnter(Collision collision)
    {
        ProcessCollision(collision);
    }

    void OnCollisionStay(Collision collision)
    {
        ProcessCollision(collision);
    }

    void BeginCharge(GameObject playerObject)
    {
        // check if this player is still alive
        var playerHealth = playerObject.GetComponent<Health>();
        // A target without Health, or one that is dead or invincible, starts no charge; the
        // finisher float is reset to the normal ending for each new charge.
        if ((playerHealth != null) && (playerHealth.IsAlive) && (!playerHealth.m_invincible))
        {
            m_state = State.Charge;
            m_animator.SetBool("Charge", true);
            m_animator.SetFloat("Charge Finisher", CHARGE_END_NORMAL);
			
			// Charge sound
			GameManager.Instance.AudioManager.Play("LadyBug", "Charge", Vector3.zero, transform, ref m_chargeAudio);
        }
    }

    bool HitInFront(ContactPoint[] contacts)
    {
        // Only the first contact point is checked. A normal equal to -forward gives a dot of 1 and
        // counts as head-on; a normal 45 degrees off gives about 0.707 and is rejected.
        Vector3 normal = contacts[0].normal;
        float dot = Vector3.Dot( normal, -transform.forward );
        const float half_cone_angle = 0.8f; // cos(angle) = 0.8f, so hits within a cone 36.87 degress half-angle are considered straight on
        return (dot >= half_cone_angle);
    }

    void ProcessCollision(Collision collision)
    {
        // Collisions matter only while the Charge animation is current, so touching the bug while
        // it wanders or recovers does nothing.
        if(m_currentAnimationState.nameHash != ANIMATION_STATE_CHARGE)
            return;
        if(m_dead)
            return;

        if(HitInFront(collision.contacts))
        {
            bool playerHit = collision.gameObject.tag == "Player";

            if (playerHit)
            {
                AttemptKillPlayer(collision.gameObject);
            }
            else
            {
				// Wall sound
				GameManager.Instance.AudioManager.Play("LadyBug", "HitWall", Vector3.zero, transform, ref m_hitWallAudio);
            }
        }
    }

    void AttemptKillPlayer(GameObject playerObject)
    {
        if (IsStunned)
            return;

        var playerHealth = playerObject.GetComponent<Health>();
        // The wall ending is set before the kill check, so a player who is invincible or has
        // instant death disabled produces the wall finisher. KillPlayer then overrides it with the
        // eat ending.
        bool canKillPlayer = ((playerHealth != null) && (playerHealth.IsAlive) && (!playerHealth.m_invincible) && (playerHealth.m_enableInstantDeath));
        m_animator.SetFloat("Charge Finisher", CHARGE_END_WALL);
        if (canKillPlayer)
        {
            KillPlayer(playerObject);
        }
    }

    void KillPlayer(GameObject playerObject)
    {
        // m_playerGrabbed must be set before LockPlayerPosition, which dereferences it. Parenting
        // comes first so the zeroed local position lands exactly on the grab point.
        m_playerGrabbed = playerObject;
        m_killingPlayer = true;
        playerObject.transform.parent = m_grabPoint.transform;
        LockPlayerPosition();

        playerObject.SendMessage("Kill", DamageInfo.DamageType.LadyBug);
        m_animator.SetFloat("Charge Finisher", CHARGE_END_EAT_ZAK);
		
		// Kill the player sound
		GameManager.Instance.AudioManager.Play("LadyBug", "Attack", Vector3.zero, transform, ref m_killAudio);
    }

    /// <summary>
    /// Sensor callback: only a detection during the Charge animation counts as an attack.
    /// </summary>
    void ObjectDetected(ObjectSensor sensor)
    {
        if (m_currentAnimationState.nameHash == ANIMATION_STATE_CHARGE)
            AttemptKillPlayer(sensor.LastDetectedObject);
    }

    void LockPlayerPosition()
    {
        // Zero local position and identity rotation put the player exactly at the grab point's
        // origin and orientation.
        m_playerGrabbed.transform.localPosition = Vector3.zero;
        m_playerGrabbed.transform.localRotation = Quaternion.identity;
    }

    void WallDetected(RaycastHit hit)
    {
        // A raycast hit on the player attacks if the bug is mid-charge; otherwise it tries to
        // start a charge, where BeginCharge rechecks health.
        if (hit.collider.tag == "Player")
        {
            if (m_state == State.Charge && (m_currentAnimationState.nameHash == ANIMATION_STATE_CHARGE))
                AttemptKillPlayer(hit.collider.gameObject);
            else
                BeginCharge(hit.collider.gameObject);
        }
    }

    void OnAboutToTakeDamage(DamageInfo damageInfo)
    {
        if (DamageInfo.DamageIsZapper(damageInfo.damageType))
            return;

        // Tests which half-space the attacker is in, not a true angle. An attacker 2 units
        // straight ahead gives 2 and is blocked; one 2 units behind gives -2 and the damage goes
        // through.
        float angle = Vector3.Dot(damageInfo.attackingObject.transform.position - transform.position, transform.forward);

        if (angle > 0.0f)
            damageInfo.allowDamage = false;
    }

    void OnDead(DamageInfo damageInfo)
    {
        // Update and ProcessCollision both return early once this is set.
        m_dead = true;
    }
}
