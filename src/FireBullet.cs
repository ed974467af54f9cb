/*
 * Spawns m_shotPrefab from m_shotPoint every m_secondsBetweenShots while enabled, optionally aimed
 * at a target and with a sound. FiringEnabled is the switch: a changed value enables or disables
 * the whole component and zeroes the timer, so the next Update fires at once.
 */
using UnityEngine;

public class FireBullet : MonoBehaviour
{
    public GameObject m_shotPrefab;
    public Transform m_shotPoint;
    public bool m_playSound;
    public bool m_fireOnStart;
    public float m_secondsBetweenShots = 1.0F;
    public string m_soundCategory = string.Empty;
    public string m_soundElement = string.Empty;
    public bool m_lockFirePositionOnZ = true;

    private float m_shotTimer = 0.0F;
    private Transform m_target = null;

    private bool m_firingEnabled = true;

    public bool FiringEnabled
    {
        set
        {
            // Setting the same value again does nothing, so the timer is not reset.
            if (m_firingEnabled != value)
            {
                enabled = value;
                m_firingEnabled = value;
                //shoot immediately after enabling for better response t button events.
                m_shotTimer = 0.0f;
            }
        }
        get
        {
            return m_firingEnabled;
        }
    }

    void Awake()
    {
        // m_firingEnabled starts true, so false here disables the component. True leaves it
        // enabled with the timer at its initial zero, so the first Update fires.
        FiringEnabled = m_fireOnStart;
    }

    public void SetTarget(Transform target)
    {
        m_target = target;
    }

    // Update is called once per frame
    void Update()
    {
        m_shotTimer -= Time.deltaTime;

        if (m_shotTimer <= 0.0f)
        {
            if (m_playSound)
            {
                GameManager.Instance.AudioManager.Play(m_soundCategory, m_soundElement, Vector3.zero, transform);
            }
            Vector3 firePosition = m_shotPoint.position;

            if (m_lockFirePositionOnZ)
            {
                // Flattens the spawn point onto the z = 0 plane.
                firePosition.z = 0.0f;
            }

            Quaternion fireRotation = m_shotPoint.rotation;

            if (m_target != null)
            {
                // Aims one unit above the target's pivot, measured from this object rather than
                // from the shot point.
                Vector3 dirToTarget = (m_target.position + Vector3.up) - transform.position;
                fireRotation = Quaternion.LookRotation(dirToTarget, Vector3.up);
            }

            Instantiate(m_shotPrefab, firePosition, fireRotation);
            // The timer reloads to the full interval instead of carrying over the overshoot, so a
            // long frame delays later shots slightly.
            m_shotTimer = m_secondsBetweenShots;
        }
    }
}
