/*
 * A flying enemy that fires at the player during its attack state and can be stunned by zapper
 * damage. A zap puts it in the Other state with a countdown. Update runs that countdown before the
 * base motor's update and, when it expires, ends the zap effect and returns the enemy to Chase.
 * During Attack, a one-second chase timer keeps the gun firing until Run reports true, and then
 * the drone stops firing and hovers.
 */
using UnityEngine;

public class SlurpDroneBall : FlyingMotor
{
    public float m_stunTime = 3.0f;
    public float m_zapRadius;
    public float m_zapExitRadius;

    private FireBullet m_fireBullet;
    private float m_timer;
    private Health m_health;
    private AudioManager.AudioSourceElementMap m_audioSourceInfo;
    private ElectrocutionEffect m_electroEffect;
    private CountdownTimer m_chaseTimer = new CountdownTimer();

    protected override void OnStart()
    {
        m_fireBullet = GetComponent<FireBullet>();
        // Firing starts off; RunAttackState is what turns it on.
        m_fireBullet.FiringEnabled = false;
        m_timer = 0.0f;
        m_health = GetComponent<Health>();
        m_electroEffect = GetComponent<ElectrocutionEffect>();
    }

    protected override void Update()
    {
        if(IsStunned())
        {
            // The countdown starts from m_stunTime on each zap, so with the default of 3 the drone
            // recovers about three seconds later.
            m_timer -= Time.deltaTime;

            if(m_timer <= 0.0f)
            {
                m_electroEffect.OnEndZap();
                m_animator.SetBool("Take Damage", false);
                m_fireBullet.FiringEnabled = false;
                m_state = AIState.Chase;
           }
        }
        base.Update();
    }

    // Finite State Machine - Attack State
    protected override void RunAttackState (AnimatorStateInfo currentAnimationState, float distanceToPlayer)
    {
        GameObject player = GameManager.Instance.PlayerObject;

        if (player != null)
        {
            // shoot at the player and halt movement
            m_fireBullet.FiringEnabled = true;
            m_fireBullet.SetTarget(player.transform);

            // Re-arms a one-second window whenever the previous one has expired, so attack bursts
            // repeat in one-second steps.
            if (m_chaseTimer.IsExpired())
            {
                m_chaseTimer.Init(1.0f);
            }

            if (m_chaseTimer.Run())
            {
                m_state = AIState.Hover;
                m_fireBullet.FiringEnabled = false;
            }
        }
    }

    // Finite State Machine - common custom state
    protected override void RunOtherState (AnimatorStateInfo currentAnimationState, float distanceToPlayer)
    {

    }

    void OnAboutToTakeDamage (DamageInfo damageInfo)
    {
        bool stunned = m_state == AIState.Other;
        bool isZap = DamageInfo.DamageIsZapper(damageInfo.damageType);
        // By operator precedence this is (stunned && swatter) || zap: a zap always lands, a
        // swatter hit lands only during the Other (stunned) state, and any other damage is
        // blocked.
        damageInfo.allowDamage = stunned && DamageInfo.DamageIsSwatter(damageInfo.damageType) || isZap;
        
        // stun here
        if(isZap)
        {
            // Any zap, even on an already stunned drone, restarts the stun at the full m_stunTime
            // and clears invincibility so the follow-up hit can land.
            m_electroEffect.OnBeginZap();
            m_fireBullet.FiringEnabled = false;
            m_state = AIState.Other;
            m_timer = m_stunTime;
            m_animator.SetBool("Walking", false);
            m_health.m_invincible = false;
        }
    }
}
