/*
 * Controls a spawning machine. Activate turns on its lights and plays a sound once, and Deploy
 * sets the Deploy animator bool, starts the particles and plays a spawn sound. Update marks the
 * doors open once the Deploy state has played to its end. Close resets both the bool and the door
 * flag, and Awake starts the machine with particles stopped and lights off.
 */
using UnityEngine;

public class CloneOMaticController : MonoBehaviour 
{
    public GameObject m_spawnEffectRoot;
    public GameObject m_lightEffectRoot;

    /// <summary>
    /// Full-path hash, compared each frame with the nameHash of layer 0.
    /// </summary>
    private int ANIMATOR_STATE_DEPLOY = Animator.StringToHash("Base Layer.Deploy");

    private Animator m_animator;
    private ParticleSystem[] m_particleSystem;
    private bool m_doorsOpen;
    private bool m_activated;

    public bool DoorsOpen { get { return m_doorsOpen; } }

    void Awake()
    {
        m_animator = GetComponent<Animator>();
        m_particleSystem = m_spawnEffectRoot.GetComponentsInChildren<ParticleSystem>();
        StopParticles();
        Deactivate();
    }

    void Update()
    {
        AnimatorStateInfo currentState = m_animator.GetCurrentAnimatorStateInfo(0);

        bool deployState = currentState.nameHash == ANIMATOR_STATE_DEPLOY;
        // normalizedTime reaches 1 when one pass of the state has finished, so DoorsOpen turns
        // true only after the opening animation completes, not when Deploy is called.
        if (deployState && currentState.normalizedTime >= 1.0f)
        {
            m_doorsOpen = true;
        }
    }

    public void Activate()
    {
        // Repeat calls do nothing until Deactivate clears the flag, so the sound plays once per
        // activation.
        if (m_activated)
        {
            return;
        }

        m_lightEffectRoot.SetActive(true);
        GameManager.Instance.AudioManager.GetComponent<AudioManager>().Play("COM", "Activate", transform.position);
        m_activated = true;
    }

    public void Deactivate()
    {
        m_lightEffectRoot.SetActive(false);
        m_activated = false;
    }

    public void Deploy()
    {
        m_animator.SetBool("Deploy", true);
        PlayParticles();
        GameManager.Instance.AudioManager.GetComponent<AudioManager>().Play("COM", "Spawn", transform.position);
    }

    public void Close()
    {
        m_animator.SetBool("Deploy", false);
        // DoorsOpen goes false at once, without waiting for the closing animation.
        m_doorsOpen = false;
    }

    public void PlayParticles()
    {
        foreach (ParticleSystem particle in m_particleSystem)
        {
            particle.Play();
            particle.enableEmission = true;
        }
    }
    public void StopParticles()
    {
        foreach (ParticleSystem particle in m_particleSystem)
        {
            particle.Stop();
            particle.enableEmission = false;
        }
    }
}
