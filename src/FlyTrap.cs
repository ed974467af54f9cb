/*
 * Runs a trap as a three-state loop through its legacy Animation component. It idles until its
 * child platform lists an object, then plays a closing wind-up. Next it kills everything listed
 * and plays a shut clip, returning to idle when that clip ends. The platform is disabled while
 * shut and re-enabled two seconds into the shut clip. The player the platform held when the
 * wind-up ended is sent Revive on reopening.
 */
using UnityEngine;

public class FlyTrap : MonoBehaviour
{
	void Start()
	{
		m_platform = GetComponentInChildren<FlyTrapPlatform>();
        // Keeps the platform parented under the trap's own transform.
        m_platform.transform.parent = transform;
        animation[m_idleAnim.name].wrapMode = WrapMode.Loop;
        animation.Play(m_idleAnim.name);
        // m_started lets OnEnable skip its reset on the first enable, which comes before Start has
        // found the platform.
        m_started = true;				
	}

	void Update()
	{
		switch(m_state)
		{
			case State.Idle:
				if(m_platform.ObjectsOnPlatform.Count > 0)
				{
					GameManager.Instance.AudioManager.Play("Fly Trap", "Close", m_platform.transform.position);
					animation[m_beginClampShutAnim.name].wrapMode = WrapMode.Once;
					animation.Play(m_beginClampShutAnim.name);
					m_state = State.BeginAttack;
				}
				break;
			case State.BeginAttack:
				if(!animation.isPlaying)
				{
                    m_clipToShut = m_clampShutAnim;
                    // The bulge clip is chosen only if something is still listed when the wind-up
                    // ends.
                    if(m_platform.ObjectsOnPlatform.Count > 0)
                    {
                        m_clipToShut = m_clampShutWithBulgeAnim;                        
                    }
                    // Taken before the kill, since the platform's Player reference clears when
                    // anything leaves.
                    m_player = m_platform.Player;

                    m_platform.KillAllOnPlant();                    
                    m_platform.Enabled = false;
                    animation[m_clipToShut.name].wrapMode = WrapMode.Once;
                    animation.Play(m_clipToShut.name);         
                    m_state = State.Shut;
				}
				break;
			case State.Shut:
                // The open sound plays once per shut, 1.5 seconds into the shut clip. The flag
                // resets when the trap reopens.
                if(!m_openSoundPlayed && animation[m_clipToShut.name].time >= 1.5f)
                {
                    m_openSoundPlayed = true;
                    GameManager.Instance.AudioManager.Play("Fly Trap", "Open", m_platform.transform.position);
                }


				if(!animation.isPlaying)
				{		
					animation[m_idleAnim.name].wrapMode = WrapMode.Loop;
					animation.Play(m_idleAnim.name);					
                    m_state = State.Idle;
					m_platform.Enabled = true;       

                    if(m_player != null)
                    {                        
                        m_player.SendMessage("Revive");
                        m_player = null;
                    }

                    m_openSoundPlayed = false;
				}
                else if(animation[m_clipToShut.name].time >= 2.0f)
                {
                    m_platform.Enabled = true;
                }
				break;
		}		
	}

	void OnEnable()
	{
        if(!m_started)
        {
            return;
        }

		// Re-enabling the object after Start returns the trap to idle with the platform active,
		// whatever state it was left in.
		m_state = State.Idle;
		animation.Play(m_idleAnim.name);	
		m_platform.Enabled = true;
	}

	private enum State
	{
		Idle,
		BeginAttack,
		Shut,
	}

	private State m_state = State.Idle;
	
	private FlyTrapPlatform m_platform;
	public AnimationClip m_beginClampShutAnim;
	public AnimationClip m_clampShutWithBulgeAnim;
	public AnimationClip m_clampShutAnim;
	public AnimationClip m_idleAnim;
	private DieOnTouchTrigger[] m_deathTrigger;
	private Collider m_collider;
	private bool m_started = false;
    public AudioSource m_audioSource;
    public AudioClip[] m_closeAudioClip;
    public AudioClip[] m_openAudioClip;

    private GameObject m_player;
    private bool m_openSoundPlayed = false;

    private AnimationClip m_clipToShut;
}
