/*
 * Specialises FlyingMotor for a mosquito that lunges at the player. Attack and "other" states are
 * handled by overrides, and root motion is replaced during its lunge and kill animations. While
 * the component is enabled, a looping buzz plays. Once the attack animation is current, the
 * mosquito aims at the player plus a height offset; if it is within attack distance, it deals one
 * point of damage, or kills outright when the player has exactly 1 health. OnAnimatorMove then
 * moves it along a line from where the lunge began to that target, using the "Hit Target" animator
 * float.
 */
using UnityEngine;

public class Mosquito : FlyingMotor 
{	
    private static int ANIMATOR_STATE_KILL = Animator.StringToHash("Base Layer.Kill");
    private bool m_attackAnimStarted;

    private Vector3 m_targetPosition = Vector3.zero;

    private Vector3 m_attackStartPosition = Vector3.zero;
    private bool m_attackStartPositionStored = false;
    private AudioManager.AudioSourceElementMap m_buzzingAudio;

    protected override void OnEnable()
    {
        base.OnEnable();

        // The returned handle is kept so OnDisable can stop this loop.
        m_buzzingAudio = GameManager.Instance.AudioManager.Play( "Mosquito", "Flying", Vector3.zero, transform );
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        GameManager.Instance.AudioManager.Stop( m_buzzingAudio );
    }

	protected override void RunAttackState(AnimatorStateInfo currentAnimationState, float distanceToPlayer)
	{
        var stateHash = currentAnimationState.nameHash;
        bool inAttackState = (stateHash == ANIMATOR_STATE_ATTACK);

        // "Attack" is held true until the attack state is reached, where it is cleared again.
        if (!m_attackAnimStarted)
        {
            m_animator.SetBool("Attack", true);
        }

        if (inAttackState)
        {
            if (!m_attackAnimStarted)
            {
                // The sound plays only on the first frame of the attack state, tracked by
                // m_attackAnimStarted.
                GameManager.Instance.AudioManager.Play( "Mosquito", "Attack", Vector3.zero, transform );
            }

            m_attackAnimStarted = true;
            GameObject player = GameManager.Instance.PlayerObject;
            // The target is refreshed every frame of the attack state, so the lunge follows the
            // player while it plays.
            m_targetPosition = player.transform.position + (Vector3.up * m_targetOffsetHeight);
            m_animator.SetBool("Attack", false);

            // m_attackOccured stops a second hit during the same attack; the out-of-range branch
            // clears it.
            bool inAttackDistance = (!m_attackOccured && distanceToPlayer <= m_attackDistance);

            if (inAttackDistance)
            {
                int playerHealth = player.GetComponent<Health>().HealthValue;
                m_attackOccured = true;
                // With health 1, the player is sent Kill and the mosquito moves to the Other state
                // to play its kill animation. With health 3, it sends TakeDamage for 1 point and
                // returns to Hover.
                bool killFirstThenReset = (playerHealth == 1);
                m_animator.SetBool("Kill", killFirstThenReset);

                if (killFirstThenReset)
                {
                    player.SendMessage("Kill", DamageInfo.DamageType.Mosquito);
                    m_state = AIState.Other;
                }
                else
                {
                    m_state = AIState.Hover;
                    player.SendMessage("TakeDamage", new DamageInfo() { attackingObject = gameObject, damageAmount = 1, damageType = DamageInfo.DamageType.Bug });
                }
            }
            else
            {
                m_direction = DirectionUtil.DetectDirection(gameObject);
                m_state = AIState.Hover;
                m_attackOccured = false;
            }

            // The cooldown is re-rolled between 0.5 and 1 seconds on every frame spent in the
            // attack state.
            m_attackTimer = Random.Range(0.5f, 1f);
        }
        else if (m_attackAnimStarted)
        {
            // Leaving the attack state resets the flag so the next attack requests the animation
            // and plays its sound again.
            m_attackAnimStarted = false;
        }
	}

    protected override void RunOtherState(AnimatorStateInfo currentAnimationState, float distanceToPlayer)
    {
        var stateHash = currentAnimationState.nameHash;
        bool isAttackState = (stateHash == ANIMATOR_STATE_ATTACK);
        bool isKillState = (stateHash == ANIMATOR_STATE_KILL);
        // Waits until neither lunge state is current, then clears both bools, re-detects facing
        // and hovers.
        bool inOtherMotionState = isAttackState || isKillState;

        if (!inOtherMotionState) // just finished others
        {
            m_direction = DirectionUtil.DetectDirection(gameObject);
            m_animator.SetBool("Kill", false);
            m_animator.SetBool("Attack", false);
            m_state = AIState.Hover;
        }
    }

    protected override void OnAnimatorMove()
    {
        AnimatorStateInfo currentAnimationState = m_animator.GetCurrentAnimatorStateInfo(0);
        var stateHash = currentAnimationState.nameHash;
        bool inMotionState = (stateHash == ANIMATOR_STATE_KILL || stateHash == ANIMATOR_STATE_ATTACK);

        if (inMotionState)
        {
            Vector3 newPosition = transform.position;
            float transitionTime = m_animator.GetFloat("Hit Target");

            // the mosquito has a different animation based on distance (it'll travel further into the wall). But we don't want
            // the mosquito to travel further if it's further away. So we'll store the position it's at when it starts the attack,
            // then take a percentage between that and the hit target position. Kind of a weak LERP.

            if (transitionTime > 0.0f)
            {
                if (!m_attackStartPositionStored)
                {
                    m_attackStartPosition = transform.position;
                    m_attackStartPositionStored = true;
                }

                newPosition = Vector3.Lerp(m_attackStartPosition, m_targetPosition, transitionTime);
            }
            else
            {
                m_attackStartPositionStored = false;
            }

			// Depth is forced to 0 so the lunge stays on the z = 0 plane whatever the target's z.
			newPosition.z = 0.0f;
			rigidbody.MovePosition(newPosition);
        }
        else
        {
            m_attackStartPositionStored = false;
            base.OnAnimatorMove();
        }
    }

    protected override void OnDead(DamageInfo damageInfo)
    {
        base.OnDead(damageInfo);
    }
}
