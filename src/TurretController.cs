/*
 * A player-operated turret. Start switches input to shooter mode, puts the HUD and game into ship
 * play, and takes over the FireBullet components found on the blaster objects. Each frame, Update
 * turns vertical and horizontal input into clamped pitch and yaw on top of the joint's starting
 * rotation, toggles firing when the fire button changes, and spins the gun barrels. TakeDamage
 * removes one health per hit, shows one damage effect per hit and refreshes the ship health
 * display. At zero health it stops firing and plays the destruct sequence, or reloads the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurretController : MonoBehaviour
{
    [SerializeField]
    float m_turretRotationSpeed = 45.0f;

    [SerializeField]
    float m_maxXRotation = 45.0f;

    [SerializeField]
    float m_minXRotation = -45.0f;

    [SerializeField]
    float m_maxYRotation = 45.0f;

    [SerializeField]
    float m_minYRotation = -45.0f;

    [SerializeField]
    float m_secondsBetweenShots = 0.25f;

    [SerializeField]
    int m_health = 5;

    [SerializeField]
    GameObject m_turretJoint;

    [SerializeField]
    Transform m_cameraTransform;

    [SerializeField]
    GameObject[] m_blasters;

    public USSequencer m_sequence;

    [SerializeField]
    float m_gunBarrelRotationSpeed = 10.0f;

    [SerializeField]
    Transform[] m_gunJointsForRotation;

    [SerializeField]
    GameObject[] m_damageEffects;

    [SerializeField]
    GameObject m_blinkingLight;

    /// <summary>
    /// Holds only blasters that actually carry a FireBullet; the 2 is just the initial capacity.
    /// </summary>
    List<FireBullet> m_bulletFire = new List<FireBullet>(2);

    ShipHealthController m_shipHealthController;

    Quaternion m_turretJointInitialRotation;
    float m_turretXAngle;
    float m_turretYAngle;
    bool m_blastersEnabled = false;
    int m_startingHealth;

    void Start()
    {
        GameManager.Instance.InputManager.ControlMode = InputManager.InputControlMode.SHOOTER;
        m_startingHealth = m_health;
        // The angles are applied on top of this captured world rotation, so the rotation limits
        // are relative to the joint's starting pose.
        m_turretJointInitialRotation = m_turretJoint.transform.rotation;

        // parent camera to turret joint so that it can rotate with the ship
        m_cameraTransform.parent = m_turretJoint.transform;

        GameManager.Instance.HUDManager.SetHUDState(HUDManager.HUDState.Ship);
        GameManager.Instance.State = GameManager.GameState.Play;
        GameManager.Instance.AllowPause = true;
        m_shipHealthController = GameManager.Instance.HUDManager.gameObject.GetComponent<ShipHealthController>();
        // The display starts at the serialized health, for example 5.
        m_shipHealthController.UpdateShipHealth(m_health);

        foreach (GameObject obj in m_blasters)
        {
            FireBullet fireBullet = obj.GetComponent<FireBullet>();
            if (fireBullet != null)
            {
                m_bulletFire.Add(fireBullet);
                fireBullet.m_secondsBetweenShots = m_secondsBetweenShots;
                fireBullet.FiringEnabled = false;
            }
        }

        foreach (GameObject obj in m_damageEffects)
        {
            obj.SetActive(false);
        }

        // At least one blaster with a FireBullet is required here. Only the first one is set to
        // play the Turret Fire sound.
        FireBullet firstFireBullet = m_bulletFire[0];
        firstFireBullet.m_playSound = true;
        firstFireBullet.m_soundCategory = "Turret";
        firstFireBullet.m_soundElement = "Fire";
        m_blinkingLight.SetActive(false);
    }

    void Update()
    {
        // A destroyed turret ignores all input.
        if(m_health <= 0)
            return;

        InputManager inputManager = GameManager.Instance.InputManager;

        // Vertical input drives the X angle (pitch) and horizontal input drives the Y angle (yaw).
        ApplyRotation(ref m_turretXAngle, inputManager.Vertical, m_minXRotation, m_maxXRotation);
        ApplyRotation(ref m_turretYAngle, inputManager.Horizontal, m_minYRotation, m_maxYRotation);

        // Multiplying the offset on the left applies pitch and yaw about world axes after the
        // starting orientation.
        m_turretJoint.transform.rotation = Quaternion.Euler(m_turretXAngle, m_turretYAngle, 0) * m_turretJointInitialRotation;
        
        // FiringEnabled is written only when the fire state flips, not every frame.
        bool blastersEnabledChanged = (inputManager.FirePressed != m_blastersEnabled);
        if (blastersEnabledChanged)
        {
            m_blastersEnabled = inputManager.FirePressed;
            foreach (FireBullet fireBullet in m_bulletFire)
            {
                fireBullet.FiringEnabled = m_blastersEnabled;
            }
        }

        // The light follows the fire button directly on every frame, even after the turret is
        // destroyed.
        m_blinkingLight.SetActive(inputManager.FirePressed);
        float amountToRotateGuns = m_gunBarrelRotationSpeed * Time.deltaTime;

        foreach (Transform gunJoint in m_gunJointsForRotation)
        {
            Quaternion newRotation = gunJoint.localRotation;
            // Spins each barrel about its local X axis; for example, at 10 degrees per second and
            // 0.02 s per frame that is 0.2 degrees a frame.
            newRotation *= Quaternion.Euler(amountToRotateGuns, 0, 0);
            gunJoint.localRotation = newRotation;
        }
    }

    void ApplyRotation(ref float currentAngle, float inputAmount, float minRotation, float maxRotation)
    {
        // Example: input 1, speed 45 and deltaTime 0.02 add 0.9 degrees; the result is then
        // clamped into the range, such as -45 to 45.
        currentAngle += inputAmount * m_turretRotationSpeed * Time.deltaTime;

        if (currentAngle < minRotation)
        {
            currentAngle = minRotation;
        }
        else if(currentAngle > maxRotation)
        {
            currentAngle = maxRotation;
        }
    }

    /// <summary>
    /// Each processed hit costs exactly one health whatever damageInfo holds; hits after death are
    /// ignored.
    /// </summary>
    void TakeDamage(DamageInfo damageInfo)
    {
        if(m_health <= 0)
            return;

        // With a starting health of 5, the first hit shows effect 0 and the second shows effect 1;
        // hits beyond the array length show nothing new.
        int damageEffectIndex = m_startingHealth - m_health;
        if(damageEffectIndex >= 0 && damageEffectIndex < m_damageEffects.Length)
        {
            m_damageEffects[damageEffectIndex].SetActive(true);
        }
        
        m_health--;

        if (m_health <= 0)
        {
            foreach (FireBullet fireBullet in m_bulletFire)
            {
                fireBullet.FiringEnabled = false;
            }

            // Destruct sequence is meant to play
            if(m_sequence != null)
            {
                // The destruct sequence plays if one is assigned; otherwise the current scene
                // reloads at once.
                m_sequence.Play();
            }
            // We don't want to write code in the sequencer so simple restart after
            else
            {
                Application.LoadLevel(Application.loadedLevel);
            }
        }

        // This runs on every processed hit, including the fatal one, so the display reaches 0.
        m_shipHealthController.UpdateShipHealth(m_health);
    }
}
