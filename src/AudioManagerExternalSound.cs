/*
 * Registers its AudioSource with the AudioManager under the category "Music" or "soundfx" and
 * scales the source by the volume the manager sets. The source's authored volume is stored in
 * Start, before registration, and is kept as the base.
 */
using UnityEngine;

public class AudioManagerExternalSound : MonoBehaviour
{
	public string Category
	{
		get
		{
			return m_soundCategory == "Music" ? m_soundCategory : "soundfx";
		}
		set { m_soundCategory = value; }
	}

	public float Volume
	{
		get { return m_volume; }
		set 
		{ 
			m_volume = value; 

			// The authored volume is kept separately, so 0.8 authored with a category level of 0.5
			// plays at 0.4.
			m_audioSource.volume = m_audioSourceVolume * m_volume;
		}
	}

	[SerializeField]
	private string m_soundCategory;
	private AudioSource m_audioSource;

	private float m_volume = 1.0f;
	private float m_audioSourceVolume = 1.0f;

	// Use this for initialization
	void Start()
	{
		m_audioSource = audio;
		
		if ( m_audioSource == null )
		{
			return;
		}

		m_audioSourceVolume = m_audioSource.volume;
		GameManager.Instance.AudioManager.AddExternalSound( this );
	}

	void OnDestroy()
	{
		if ( m_audioSource == null )
		{
			return;
		}

		GameManager.Instance.AudioManager.RemoveExternalSound( this );
	}

	public bool IsPlaying()
	{
		return m_audioSource != null && m_audioSource.isPlaying;
	}
}
