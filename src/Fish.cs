/*
 * Drives a fish's chase animation through the Animator's "Chase" flag. An outside trigger calls
 * StartChase, and the chase ends once the fish has moved m_chaseDistance along x from its start,
 * or when an end trigger calls EndChase. After the end, the fish waits until the animator is back
 * in the idle state, then snaps to its start position.
 */
using UnityEngine;

public class Fish : MonoBehaviour
{
    public float m_chaseDistance = 100f;

    void Start()
    {
        m_animator = GetComponent<Animator>();
        m_startPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
        int state = info.nameHash;

        float distance = Mathf.Abs(transform.position.x - m_startPosition.x);
        // m_lowerStarted stops EndChase from firing every frame while the fish stays past the
        // limit. For example, it fires once at distance 120 when the limit is 100.
        if(!m_lowerStarted && distance >= m_chaseDistance)
        {
            EndChase();
        }

        // Resetting only after idle is reached lets the end-of-chase animation play out before the
        // jump back.
        if(m_lowerStarted && state == ANIMATION_IDLE)
        {
            m_lowerStarted = false;
            transform.position = m_startPosition;
        }
    }

    public void StartChase()
    {
        m_animator.SetBool("Chase", true);
    }

    public void EndChase()
    {
        m_animator.SetBool("Chase", false);
        m_lowerStarted = true;
    }

    void OnDisable()
    {
        m_animator.SetBool("Chase", false);
        transform.position = m_startPosition;
    }

    void OnDrawGizmos()
    {
        Color oldColor = Gizmos.color;
        Gizmos.DrawLine(transform.position, transform.position + (transform.forward*m_chaseDistance));
        Gizmos.color = oldColor;
    }

    /// <summary>
    /// This is compared with nameHash, so it must be the full layer-qualified state path.
    /// </summary>
    static int ANIMATION_IDLE = Animator.StringToHash("Base Layer.Idle");
    private Animator m_animator;
    private Vector3 m_startPosition;
    private bool m_lowerStarted = false;
}
