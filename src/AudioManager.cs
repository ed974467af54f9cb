/*
 * Plays named sound elements from categories and tracks the volume of each category. The
 * categories come from serialized dictionaries and are built in Awake. Play finds an element,
 * takes an idle pooled AudioSource GameObject or clones a new one, and records the play in a
 * handle. Update then clears the handle once the source stops and moves any dimming ramps toward
 * their targets. Each category stores a volume and a dimming factor, and external sounds receive
 * their product through RefreshAudio. Only the "soundfx" category also sets the cached multiplier
 * used on clips played through Play.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	public float SFXVolume
	{
		get { return GetCategoryVolume( "soundfx", true ); }
	}

	/// <summary>
	/// Creates a missing category entry with volume 1 and dimming 1, so an unknown category reads
	/// as 1. SetCategoryVolume and SetDimmingOverTime call this for that side effect before
	/// indexing the dictionary directly. With dimming, volume 0.8 and dimming 0.5 give 0.4.
	/// </summary>
	public float GetCategoryVolume( string category, bool includeDimming )
	{
        DimmableVolume volumeData = null;
        if ( m_soundCategoryVolumes.TryGetValue( category, out volumeData ) == false )
        {
            volumeData = new DimmableVolume( 1.0f, 1.0f );
            m_soundCategoryVolumes[category] = volumeData;
        }

		return includeDimming ? volumeData.volume * volumeData.dimming : volumeData.volume;
	}

	/// <summary>
	/// This is a reference type, so code that changes a looked-up entry updates the dictionary copy
	/// without writing it back.
	/// </summary>
	class DimmableVolume
	{
		public DimmableVolume( float v, float d )
		{
			volume = v;
			dimming = d;
		}

		public float volume;
		public float dimming;
	}

	public void SetCategoryVolume( string category, float volume )
	{
		// Clamps the volume to the range 0 to 1, so 1.3 becomes 1.0 and -0.2 becomes 0.0. Dimming
		// is not clamped here.
		if ( volume > 1.0f )
		{
			volume = 1.0f;
		}
		else if ( volume < 0.0f )
		{
			volume = 0.0f;
		}

		GetCategoryVolume( category, false ); // makes the category's entry when it has none yet
		m_soundCategoryVolumes[category].volume = volume;
		// Only "soundfx" feeds m_soundFXVolume, and with it the volume of sources started by Play.
		// Other categories affect only external sounds, through RefreshAudio.
		if ( category == "soundfx" )
		{
			// The product keeps the current dimming, so volume 0.6 with dimming 0.5 caches 0.3.
			m_soundFXVolume = (volume * m_soundCategoryVolumes[category].dimming);
			ApplySoundFXVolumeAll();
		}

		RefreshAudio( category );
	}

	/// <summary>
	/// Sends volume times dimming to every registered external sound of the category, and does
	/// nothing when none are registered. It indexes m_soundCategoryVolumes without a check, so the
	/// entry must already exist.
	/// </summary>
	void RefreshAudio( string category )
	{
		List<AudioManagerExternalSound> externalSound = null;
		if ( m_managedExternalSources.TryGetValue( category, out externalSound ) == true )
		{
			foreach ( AudioManagerExternalSound sound in externalSound )
			{
				sound.Volume = m_soundCategoryVolumes[category].volume * m_soundCategoryVolumes[category].dimming;
			}
		}
	}

	public float DimmedVolume
	{
		get { return m_dimmedVolume; }
	}

	[SerializeField]
	private AudioSource m_generalAudioSource;

    [SerializeField]
    private string m_defaultCategory;

    // Dimmed SFX volume.
    public float m_dimmedVolume = 0.5f;

    /// <summary>
    /// Caches the "soundfx" volume times its dimming. It starts at 1 before any entry exists and is
    /// recomputed by SetCategoryVolume and the ramp in Update.
    /// </summary>
    private float m_soundFXVolume = 1.0f;

    // Category -> Volume and dimming
	Dictionary< string, DimmableVolume > m_soundCategoryVolumes = new Dictionary< string, DimmableVolume >();

    // Category -> list
	Dictionary< string, List<AudioManagerExternalSound> > m_managedExternalSources = new Dictionary< string, List<AudioManagerExternalSound> >();

    // A true audio source object that can be used to play audio, either from the unique AudioClip or Prefab version
    List<GameObject>                                            m_audioSourceInstances = new List<GameObject>();

    /// <summary>
    /// Play adds handles here. Update removes them once their source stops, and OnLevelWasLoaded
    /// clears the list.
    /// </summary>
    List<AudioSourceElementMap> m_audioSourcesPlaying = new List<AudioSourceElementMap>();

    /// <summary>
    /// Holds the active dimming ramps. There is at most one per category, since SetDimmingOverTime
    /// overwrites the key.
    /// </summary>
    Dictionary<string, TargetVolumeInfo >                       m_targetVolumes = new Dictionary<string, TargetVolumeInfo>();

    /// <summary>
    /// Finished ramps are collected here and removed after the loop, because removing from a
    /// Dictionary while enumerating it throws.
    /// </summary>
    List<string> m_categoryTargetsToRemove = new List<string>();

    /// <summary>
    /// A handle to one play. m_available stays true while the play is tracked, and Update sets it
    /// false when the source stops.
    /// </summary>
    public class AudioSourceElementMap
    {
        public GameObject       m_audioSource;
        public AudioElementSettings       m_audioElement;
        public bool             m_available;
    }

    /// <summary>
    /// Holds a ramp's remaining time, its per-second change in dimming and the value it snaps to at
    /// the end.
    /// </summary>
    class TargetVolumeInfo
    {
        public float m_secondsUntilTarget;
        public float m_dimmingPerSecond;
        public float m_targetDimming;
    }

	[Serializable]
	public class SerializableCategoryMap : SerializableDictionary<string, AudioClipCategory>
	{
	}

    [Serializable]
    public class AudioElementSettings
    {
		public AudioElementSettings( string name )
		{
			m_name = name;
		}

		public string Name
		{
			
			get { return m_name; }
		}

		public AudioClip[] Clips
		{
			get { return m_clips; }
		}

		public bool Randomize
		{
			get { return m_randomize; }
		}

		public bool AllowMultipleInstance
		{
			get { return m_multipleInstance; }
		}

		public bool Looping
		{
			get { return m_looping; }
		}

		public float Volume
		{
			get { return m_volume; }
			set { m_volume = value; }
		}

		[SerializeField]
		private string m_name;

		[SerializeField]
        private AudioClip[] m_clips = new AudioClip[1];

		[SerializeField]
        private bool m_randomize = false;

		[SerializeField]
		private bool m_multipleInstance = true;

		[SerializeField]
		private bool m_looping = false;

		[SerializeField]
		private float m_volume = 1.0f;

        /// <summary>
        /// Play sets these at run time. They let a single-instance element hand back the handle of
        /// its current play instead of starting another.
        /// </summary>
        public bool m_audioPlaying = false;
        public AudioSourceElementMap m_audioElementMap = null;
    }

	[Serializable]
	public class AudioClipCategory
	{
		public AudioClipCategory( AudioManager audioManager, string name )
		{
			m_audioManager = audioManager;
			m_name = name;
		}

		public string Name
		{
			get { return m_name; }
		}

		[Serializable]
		public class SerializableAudioMap : SerializableDictionary< string, AudioElementSettings >
		{
		}

		[SerializeField]
		private AudioManager m_audioManager;

		[SerializeField]
		private string m_name;

		/// <summary>
		/// This stays null until Initialize runs, so GetAudioElement works only after Awake has
		/// initialized the category.
		/// </summary>
		private Dictionary< string, AudioElementSettings > m_audioElementMap;
		[SerializeField]
		private SerializableAudioMap m_serializableAudioMap = new SerializableAudioMap();

		public AudioElementSettings GetAudioElement( string name )
		{
			AudioElementSettings resultElement;
			if ( !m_audioElementMap.TryGetValue( name, out resultElement) )
			{
				return null;
			}

			return resultElement;
		}

		public string[] GetElementNames()
		{
			// Reads the names from the serialized map rather than from the runtime dictionary.
			return m_serializableAudioMap.GetKeys();
		}

		public void Initialize( )
		{
			m_audioElementMap = m_serializableAudioMap.GetDictionary();
		}
	}

	[SerializeField]
	private SerializableCategoryMap m_serializableAudioClipCategoryDictionary = new SerializableCategoryMap();
	private Dictionary< string, AudioClipCategory > m_audioClipCategory = new Dictionary< string, AudioClipCategory >();

    void Awake( )
    {
		// Replaces the runtime dictionary with the serialized one, then initializes every category
		// so GetAudioElement has a map to search.
		m_audioClipCategory = m_serializableAudioClipCategoryDictionary.GetDictionary();

		foreach ( AudioClipCategory category in m_audioClipCategory.Values )
		{
			category.Initialize();
		}
    }


    // Finds a "stopped" sound source that can be used to play the incoming audio clip
    public GameObject FindUnusedAudioSource()
    {
        // Returns the first pooled instance that is not playing and skips null entries. When all
        // are busy it clones m_generalAudioSource at the origin, adds AudioManagerSound and pools
        // the clone. A reused object keeps its old settings until Play overwrites them.
        GameObject firstUnused = null;

        foreach( GameObject audioGO in m_audioSourceInstances )
        {
            if( audioGO != null )
            {
                // If it's not playing and it's an instance we've procured, let's give it back
                if( !audioGO.audio.isPlaying )
                {
                    firstUnused = audioGO;
                    break;
                }
            }
        }

        // if we didn't find one that we could reuse let's make one that we can return
        if( firstUnused == null ) 
        {
            firstUnused = (GameObject)Instantiate( m_generalAudioSource.gameObject, Vector3.zero, Quaternion.identity );

            firstUnused.AddComponent<AudioManagerSound>();

            m_audioSourceInstances.Add( firstUnused );
        }

        return firstUnused;
    }

    // Options are, playing from AudioClip pointer or through an AudioElementSettings.
    // This function will determine based on the incoming data if: a) it's got an audio element so we'll play through this channel and
    // b) it's got an audio source go so it will set the volume on the destination audio source.

    public void Play( string category, string clipName, Vector3 position, Transform parent, ref AudioSourceElementMap elemMap )
    {
        // A handle that is still active makes the call do nothing, so callers can pass the same
        // handle each frame without restarting the sound.
        if( elemMap != null && elemMap.m_available )
        {
            return;
        }

		AudioClipCategory clipCategory;
		// An unknown category falls back to m_defaultCategory. If that is missing too, the method
		// returns and leaves elemMap as it was.
		if ( !m_audioClipCategory.TryGetValue( category, out clipCategory ) )
		{
			if ( !m_audioClipCategory.TryGetValue( m_defaultCategory, out clipCategory ) )
			{
				return;
			}
		}

		AudioElementSettings audioElement = clipCategory.GetAudioElement( clipName );
        // A clip missing from a non-default category is looked up again by the same name in the
        // default category.
        if( audioElement == null && clipCategory.Name != m_defaultCategory)
        {
			if (!m_audioClipCategory.TryGetValue( m_defaultCategory, out clipCategory ) )
			{
				return;
			}
			audioElement = clipCategory.GetAudioElement( clipName );
        }

        if( audioElement != null )
        {
            // Starts a new play when the element is idle or allows several instances at once. A
            // busy single-instance element takes the else branch.
            if( audioElement.m_audioPlaying == false || audioElement.AllowMultipleInstance == true )
            {
                GameObject newSource = FindUnusedAudioSource();

                if( parent == null )
                {
                    newSource.transform.position = position;
                }
                else
                {
                    // With a parent, the position is treated as an offset. AudioManagerSound keeps
                    // it at that offset every LateUpdate while the element plays.
                    newSource.transform.position = position + parent.position;
                }

                // Clips[0] is set first and replaced below when Randomize is on.
                newSource.audio.clip = audioElement.Clips[0];
                newSource.audio.loop = audioElement.Looping;
                // The element volume is scaled by the "soundfx" multiplier whatever category was
                // requested, so 0.8 with a multiplier of 0.5 plays at 0.4.
                newSource.audio.volume = audioElement.Volume * m_soundFXVolume;

                // if we're doing a randomized set of clips, select one
                if( audioElement.Randomize == true )
                {
                    // The integer Random.Range excludes its maximum, so three clips give index 0,
                    // 1 or 2.
                    newSource.audio.clip = audioElement.Clips[ UnityEngine.Random.Range( 0, audioElement.Clips.Length ) ];
                }

                // play the prefab and make it so we can track it being cleaned up
                newSource.audio.Play();

                // A non-null handle reaching this point is inactive, so it is reused instead of
                // allocated.
                if( elemMap == null )
                {
                    elemMap = new AudioSourceElementMap();
                }

                elemMap.m_audioSource  = newSource;
                elemMap.m_audioElement = audioElement;
                elemMap.m_available = true;

                AudioManagerSound soundAnchor = newSource.GetComponent<AudioManagerSound>();

                if( soundAnchor == null )
                {
                    soundAnchor = newSource.AddComponent<AudioManagerSound>();

                    if( soundAnchor == null )
                    {
                        elemMap.m_available = false;
                        return;
                    }
                }

                // Links the anchor to this play so it can follow the parent and call Stop when it
                // is destroyed.
                soundAnchor.m_audioManager = this;
                soundAnchor.m_audioElemMap = elemMap;
                soundAnchor.m_offset = position;
                soundAnchor.m_parent = parent;

                audioElement.m_audioPlaying = true;

                // Registers the handle so that Update can release it when the source stops.
                m_audioSourcesPlaying.Add( elemMap );
                audioElement.m_audioElementMap = elemMap;
            }
            else if( audioElement.AllowMultipleInstance == false )
            {
                // The caller receives the handle of the play already running, and nothing new
                // starts.
                elemMap = audioElement.m_audioElementMap;
            }
        }
    }

    public AudioSourceElementMap Play( string category, string clipName, Vector3 position )
    {
        return Play( category, clipName, position, null );
    }

    /// <summary>
    /// Returns null when no element was found. For a busy single-instance element it returns that
    /// element's existing handle.
    /// </summary>
    public AudioSourceElementMap Play( string category, string clipName, Vector3 position, Transform parent )
    {
        AudioSourceElementMap resultMap = null;

        Play ( category, clipName, position, parent, ref resultMap );

        return resultMap;
    }

    // Public function used to stop a given audio sound
    public void Stop( AudioSourceElementMap audioSourceElem )
    {
        // Ignores null handles and handles whose play has already been released.
        if( audioSourceElem == null || audioSourceElem.m_available == false )
        {
            return;
        }

        if( audioSourceElem.m_audioSource != null )
        {
            // Stopping is enough, because the next Update sees isPlaying false, clears the flags
            // and drops the handle.
            audioSourceElem.m_audioSource.audio.Stop();
        }
        else if( audioSourceElem.m_audioElement != null )
        {
            // With no source object left, the element's playing flag is cleared directly.
            audioSourceElem.m_audioElement.m_audioPlaying = false;
        }
    }

    // Lookup just a category
    public AudioClipCategory GetCategory( string name )
    {
        AudioClipCategory resultCategory;
        if( !m_audioClipCategory.TryGetValue( name, out resultCategory ) )
        {
            resultCategory = null;
        }

        return resultCategory;
    }

    public void AddSoundClip( string category, string clipname, AudioClip clip )
    {
    }

    // Adds an external sound into the manager.
    public void AddExternalSound( AudioManagerExternalSound musicClip )
    {
		List<AudioManagerExternalSound> externalSound = null;
		// The list for a category is created on first use. Category maps every name except "Music"
		// to "soundfx".
		if ( m_managedExternalSources.TryGetValue( musicClip.Category, out externalSound ) == false )
		{
			externalSound = new List<AudioManagerExternalSound>();
			m_managedExternalSources[musicClip.Category] = externalSound;
		}

		externalSound.Add( musicClip );

		// A newly registered sound takes the category's current volume times dimming right away.
		musicClip.Volume = GetCategoryVolume( musicClip.Category, true );
    }

    // Removes external sound from the manager.
    public void RemoveExternalSound( AudioManagerExternalSound musicClip )
    {
		List<AudioManagerExternalSound> externalSound = null;
		if ( m_managedExternalSources.TryGetValue( musicClip.Category, out externalSound ) == true )
		{
			// List.Remove drops only the first occurrence, so a sound added twice stays registered
			// once.
			externalSound.Remove( musicClip );
		}
    }

    // pause all audio sources
    public void PauseAll()
    {
        // AudioListener.pause is global, so this pauses every source, not only the ones this
        // manager owns.
        AudioListener.pause = true;
    }

    // unpause all audio sources
    public void UnpauseAll()
    {
        AudioListener.pause = false;
    }

	public void SetDimmingOverTime( string category, float targetDimming, float secondsToHitTarget )
	{
		GetCategoryVolume( category, false ); // makes the category's entry when it has none yet
		TargetVolumeInfo tvi = new TargetVolumeInfo();
		tvi.m_targetDimming = targetDimming;
		tvi.m_secondsUntilTarget = secondsToHitTarget;
		// The rate comes from the current dimming, so going from 1.0 to 0.4 over 2 seconds gives
		// -0.3 per second. Calling this again replaces the running ramp and starts from wherever
		// it had reached.
		tvi.m_dimmingPerSecond = ( targetDimming - m_soundCategoryVolumes[category].dimming ) / secondsToHitTarget;

		m_targetVolumes[category] = tvi;
	}

    // Every frame check to see if we need to clean out the audio sources that are done playing
    void Update()
    {
        // The first pass collects the finished handles and the second removes them, since a List
        // can't change while it is being enumerated.
        List<AudioSourceElementMap> sourcesToRemove = new List<AudioSourceElementMap>();
        foreach( AudioSourceElementMap elemMap in m_audioSourcesPlaying )
        {
            if( elemMap.m_audioSource != null && elemMap.m_audioSource.audio != null && elemMap.m_audioSource.audio.isPlaying == false )
            {
                sourcesToRemove.Add( elemMap );

                elemMap.m_audioElement.m_audioPlaying = false;
                elemMap.m_available = false;
            }
        }

        foreach( AudioSourceElementMap elemMap in sourcesToRemove )
        {
            m_audioSourcesPlaying.Remove( elemMap );
        }

        foreach( KeyValuePair<string, TargetVolumeInfo> pair in m_targetVolumes )
        {
            TargetVolumeInfo tvi = pair.Value;
            string category = pair.Key;

            tvi.m_secondsUntilTarget -= Time.deltaTime;

            float dimming = m_soundCategoryVolumes[category].dimming;
            // Each frame adds rate times deltaTime, so -0.3 with a frame of 0.02 seconds moves 1.0
            // to 0.994. When the timer reaches zero the value snaps to the target, so the ramp
            // can't overshoot.
            float newDimming = dimming + ( tvi.m_dimmingPerSecond * Time.deltaTime );
            if ( tvi.m_secondsUntilTarget <= 0.0f )
            {
                newDimming = tvi.m_targetDimming;
                m_categoryTargetsToRemove.Add( category );
            }

            m_soundCategoryVolumes[category].dimming = newDimming;
            if ( category == "soundfx" )
            {
                // A ramp on "soundfx" also updates the cached multiplier and reapplies it to every
                // tracked source.
                m_soundFXVolume = m_soundCategoryVolumes[category].volume * newDimming;
                ApplySoundFXVolumeAll();
            }
            RefreshAudio( category );
        }

        foreach ( string category in m_categoryTargetsToRemove )
        {
            m_targetVolumes.Remove( category );
        }

        m_categoryTargetsToRemove.Clear();
    }

    /// <summary>
    /// Runs after a scene load. It resets the playing flags so single-instance elements can play
    /// again, and drops the pool and playing references without destroying the objects.
    /// </summary>
    void OnLevelWasLoaded()
    {
        foreach( AudioSourceElementMap map in m_audioSourcesPlaying )
        {
            if( map != null && map.m_audioElement != null )
            {
                map.m_audioElement.m_audioPlaying = false;
            }
        }

        m_audioSourcesPlaying.Clear();
        m_audioSourceInstances.Clear();
    }

    public void OnDestroyedAudioSource( GameObject destroyedAudio )
    {
        m_audioSourceInstances.Remove( destroyedAudio );
    }

    public void UpdateVolume( AudioSourceElementMap entry, float volume )
    {
        // The volume given is the base level before scaling. The Unity object check skips sources
        // that were destroyed.
        if( entry != null && entry.m_audioSource )
        {
            entry.m_audioSource.audio.volume = volume * m_soundFXVolume;
        }
    }

    public void ApplySoundFXVolumeAll()
    {
        // Recomputes each volume from the element's Volume, which replaces any value set earlier
        // through UpdateVolume.
        foreach (AudioSourceElementMap entry in m_audioSourcesPlaying)
        {
            if (entry.m_audioElement != null && entry.m_audioSource != null && entry.m_audioSource.audio != null)
            {
                float volume = entry.m_audioElement.Volume;
                entry.m_audioSource.audio.volume = volume * m_soundFXVolume;
            }
        }
    }
}
