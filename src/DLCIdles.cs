/*
 * Cycles a menu character through random idle animations on a timer. Once timeToTransition seconds
 * have passed, it sets the animator's RandomNum to 1, 2 or 3, never repeating the last value. At
 * twice that time it resets RandomNum to 0 and restarts the count. Animation transition events
 * turn the jetpack on or off and push the counter below zero for longer idles.
 */
using UnityEngine;

public class DLCIdles : MonoBehaviour
{
    public Animator m_dlcAnimator;
    public float timeToTransition;

    private int m_animationIdle = Animator.StringToHash("Base Layer.IdleNeutral01");
    private int m_animationIdleJetpack = Animator.StringToHash("Base Layer.Idle_JetPack01");
    private int m_animationIdle02 = Animator.StringToHash("Base Layer.Idle02");
    private int m_animationIdle04 = Animator.StringToHash("Base Layer.Idle04");

    private float m_counter;
    private int m_previousIdlePlayed;
    private JetPackOnOff m_jetPackController;

    private void Start()
    {
        m_jetPackController = GetComponent<JetPackOnOff>();
    }

    private void Update()
    {
        m_counter += Time.deltaTime;
        // Because RandomNum must still be 0, only one idle is picked per cycle.
        if (m_counter >= timeToTransition && m_dlcAnimator.GetInteger("RandomNum") == 0)
        {
            int value = m_previousIdlePlayed;
            // Rolls again until the value differs from the last one. Random.Range(1, 4) gives 1 to
            // 3, and on the first pass m_previousIdlePlayed is 0, so one roll is enough.
            for (; value == m_previousIdlePlayed; value = Random.Range(1, 4))
            { }
            m_previousIdlePlayed = value;
            m_dlcAnimator.SetInteger("RandomNum", value);
        }
        if (m_counter >= timeToTransition * 2)
        {
            m_dlcAnimator.SetInteger("RandomNum", 0);
            m_counter = 0;
        }
    }
    public void OnBeginAnimationTransition(AnimationEventInfo Info)
    {
        if (Info.NextStateInfo.nameHash == m_animationIdle || Info.CurrentStateInfo.nameHash == m_animationIdle)
        {
            m_jetPackController.StopMainConstantJetpack();
        }
        if (Info.NextStateInfo.nameHash == m_animationIdleJetpack)
        {
            m_jetPackController.StartMainConstantJetpack();
        }
        if (Info.NextStateInfo.nameHash == m_animationIdle02)
        {
            m_dlcAnimator.SetInteger("RandomNum", 0);
            // A negative counter delays the next pick: -3 with timeToTransition at 2 means 5
            // seconds until a new idle. Idle04 uses -2.1 in the same way.
            m_counter = -3f;
        }
        if (Info.NextStateInfo.nameHash == m_animationIdle04)
        {
            m_dlcAnimator.SetInteger("RandomNum", 0);
            m_counter = -2.1f;
        }
    }
}
