/*
 * Plays jetpack sounds on one shared audio source: a looping thrust clip that starts only once,
 * and a one-shot boost clip that replaces the loop or plays when the source is silent.
 */
using UnityEngine;

public class PlayerFlightAudioManager : AudioManager 
{
	public GameObject m_jetPackAudioSource;
	public GameObject m_attackAudioSource;

	public AudioClip[] m_swatAudioClips;

	public AudioClip m_jetpackAudioClips;
	public AudioClip	m_jetpackBoostAudioClips;

	/// <summary>
	/// True while the source holds the looping clip, so repeated PlayJetPack calls leave it
	/// running; a boost clears it so the loop can start again.
	/// </summary>
	private bool m_jetpackLoopIsPlaying = false;

	// Use this for initialization
	void Awake () 
	{
	
	}
	
	public void PlayJetPack () 
	{
		if(!m_jetpackLoopIsPlaying)
		{
			m_jetPackAudioSource.audio.clip = m_jetpackAudioClips;
			m_jetPackAudioSource.audio.loop = true;

			m_jetPackAudioSource.audio.Play();

			m_jetpackLoopIsPlaying = true;
		}
	}

	public void PlayJetPackBoost()
	{
		// A boost that is still playing has the flag false and isPlaying true, so it is left to
		// finish.
		if(m_jetPackAudioSource.audio.isPlaying == false || m_jetpackLoopIsPlaying == true)
		{
			m_jetPackAudioSource.audio.clip = m_jetpackBoostAudioClips;
			m_jetPackAudioSource.audio.loop = false;

			m_jetPackAudioSource.audio.Play();

			m_jetpackLoopIsPlaying = false;
		}
	}

	public void PlayAttack ()
	{
	}
	
}
