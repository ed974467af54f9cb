/*
 * Runs a mantis attack combo after AIBehaviors hands control over. When the player is in attack
 * range and the motor is not turning, the behaviour's state handler is switched off. Combo logic
 * runs only while the behaviour's state is External. It then requests Left Attack twice and Right
 * Attack once through Animator bools, detecting when each state starts and ends. After the right
 * attack finishes, control returns to the handler in the Wait state.
 */
using UnityEngine;

public class Mantis : MonoBehaviour
{
    private static int ANIMATION_LEFT_ATTACK = Animator.StringToHash("Base Layer.Attack Left");
    private static int ANIMATION_RIGHT_ATTACK = Animator.StringToHash("Base Layer.Attack Right");

    private AIBehaviors m_behaviors;
    private BugMotor m_motor;

    private Animator m_animator;
    private int m_leftAttackCounts;

    private bool m_leftAttackStarted;
    private bool m_rightAttackStarted;
    private bool m_attackStarted;

    void Start()
    {
        m_behaviors = GetComponent<AIBehaviors>();
        m_animator = GetComponent<Animator>();
        m_motor = GetComponent<BugMotor>();
    }

    void Update()
    {
        if (m_behaviors.PlayerInAttackRange && !m_motor.TurningAround)
        {
            m_behaviors.StateHandlerEnabled = false;
        }

        if (m_behaviors.CurrentState != AIBehaviors.State.External)
            return;

        // The first External frame requests the opening left attack; m_attackStarted keeps it from
        // being requested again mid-combo.
        if (!m_attackStarted)
        {
            m_attackStarted = true;
            m_animator.SetBool("Left Attack", true);
        }

        m_animator.SetBool("Walking", false);

        var currentAnimationState = m_animator.GetCurrentAnimatorStateInfo(0);
        var stateHash = currentAnimationState.nameHash;
        bool isLeftAttack = (stateHash == ANIMATION_LEFT_ATTACK);
        bool isRightAttack = (stateHash == ANIMATION_RIGHT_ATTACK);

        if(isLeftAttack)
        {
            // Acts on the first frame of each Left Attack state. The bool is cleared so the state
            // does not loop, and on the second entry the right attack is queued.
            if (!m_leftAttackStarted)
            {
                m_animator.SetBool("Left Attack", false);
                m_leftAttackCounts++;

                if (m_leftAttackCounts >= 2)
                {
                    m_animator.SetBool("Right Attack", true);
                }

                GameManager.Instance.AudioManager.Play("Mantis", "Attack", transform.position, null);
            }

            m_leftAttackStarted = true;
        }
        else
        {
            // Leaving a left attack re-requests another until two have played. Trace: left (count
            // 1), exit and re-request, left (count 2, Right queued), exit and reset to 0, then
            // right attack.
            if (m_leftAttackStarted)
            {
                if (m_leftAttackCounts < 2)
                {
                    m_animator.SetBool("Left Attack", true);
                }
                else
                    m_leftAttackCounts = 0;

                m_leftAttackStarted = false;
            }
        }

        if(isRightAttack)
        {
            if (!m_rightAttackStarted)
            {
                GameManager.Instance.AudioManager.Play("Mantis", "Attack", transform.position, null);
            }

            m_rightAttackStarted = true;
            m_animator.SetBool("Right Attack", false);
        }
        else
        {
            // The end of the right attack finishes the combo, re-enables the handler and parks the
            // AI in Wait.
            if (m_rightAttackStarted)
            {
                m_rightAttackStarted = false;
                m_attackStarted = false;
                m_behaviors.StateHandlerEnabled = true;
                m_behaviors.CurrentState = AIBehaviors.State.Wait;
            }
        }

        // Damage detection runs on every External frame, whichever attack state is current.
        m_behaviors.DetectDealDamage();
    }

    void OnDead(DamageInfo damageInfo)
    {
        // Every collider on this object and its children is turned off, so the dead mantis no
        // longer collides.
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();

        foreach (Collider col in colliders)
        {
            col.enabled = false;
        }
    }
}
