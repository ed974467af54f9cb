/*
 * Drives a ledge grab. It requests GrabLedge every frame and, while the base layer is in or
 * entering the Hanging state, matches the left hand to a point five units above the start
 * position. Animator root motion moves the character controller.
 */
using UnityEngine;

public class ZakTest : MonoBehaviour
{
    Animator m_animator;
    CharacterController m_characterController;
    Vector3 m_target;
    int m_animationHang = Animator.StringToHash("Base Layer.Hanging");

    // Use this for initialization
    void Start()
    {
        m_animator = GetComponent<Animator>();
        m_target = transform.position + new Vector3(0, 5.0f, 0);
        m_characterController = GetComponent<CharacterController>();
    }

    void OnAnimatorMove()
    {
        m_characterController.Move(m_animator.deltaPosition);
    }

    // Update is called once per frame
    void Update()
    {
        AnimatorStateInfo toplayer = m_animator.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo nextstate = m_animator.GetNextAnimatorStateInfo(0);
        // Checking the next state as well starts matching during the transition into Hanging. The
        // mask matches position fully and ignores rotation, over the first 10% of the clip.
        if (toplayer.nameHash == m_animationHang || nextstate.nameHash == m_animationHang)
        {
            // Match left hand to target
            m_animator.MatchTarget(m_target, Quaternion.identity, AvatarTarget.LeftHand, new MatchTargetWeightMask(Vector3.one, 0), 0, 0.1f);
        }
        m_animator.SetBool("GrabLedge", true);
    }
}
