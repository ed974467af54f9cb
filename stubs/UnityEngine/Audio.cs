// Stand-in for Unity's audio (UnityEngine): AudioSource, AudioClip, AudioListener. Nothing is heard: a
// source plays from Play until its clip's length (divided by pitch) has passed, unless it loops. Audio runs
// on unscaled time (Time.timeScale does not slow it, as in Unity) and stands still while AudioListener.pause.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float m_length;
		AudioClip() { }
		// Stand-in only: a clip of the given name and length in seconds.
		public AudioClip(string name, float length) { this.name = name; m_length = length; }
		// The clip's length in seconds (settable in the stand-in only).
		public float length { get { return m_length; } set { m_length = value; } }
	}

	public sealed class AudioListener : Behaviour
	{
		static bool s_pause;
		static float s_volume = 1f, s_pausedTotal, s_pausedAt;

		static AudioListener() { Host.s_resetHooks.Add(() => { s_pause = false; s_volume = 1f; s_pausedTotal = s_pausedAt = 0f; }); }

		public static float volume { get { return s_volume; } set { s_volume = value; } }
		public static bool pause
		{
			get { return s_pause; }
			set
			{
				if (value == s_pause) return;
				if (value) s_pausedAt = Time.realtimeSinceStartup; else s_pausedTotal += Time.realtimeSinceStartup - s_pausedAt;
				s_pause = value;
			}
		}

		// Seconds of audio played since the start: real time, less the time the listener was paused.
		internal static float clock { get { return (s_pause ? s_pausedAt : Time.realtimeSinceStartup) - s_pausedTotal; } }
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip m_clip;
		float m_volume = 1f, m_pitch = 1f, m_position, m_anchor, m_oneShotsEnd;
		bool m_playing, m_paused;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_pitch; } set { Fold(); m_pitch = value; } }

		float Length { get { return m_clip != null ? m_clip.length : 0f; } }
		float Position() { return m_playing ? m_position + (AudioListener.clock - m_anchor) * Math.Abs(m_pitch) : m_position; }
		void Fold() { m_position = Position(); m_anchor = AudioListener.clock; }
		void Refresh()
		{
			if (m_playing && !loop && Position() >= Length) { m_playing = false; m_position = 0f; }
		}

		public bool isPlaying { get { Refresh(); return m_playing || AudioListener.clock < m_oneShotsEnd; } }
		public float time
		{
			get
			{
				Refresh();
				float p = Position(), l = Length;
				return loop && l > 0f ? p % l : Math.Min(p, l);
			}
			set { m_position = Math.Max(0f, value); m_anchor = AudioListener.clock; }
		}

		public void Play()
		{
			if (m_clip == null) { m_playing = false; return; }
			if (!m_paused) m_position = 0f;
			m_paused = false;
			m_anchor = AudioListener.clock;
			m_playing = true;
		}
		public void Stop() { m_playing = m_paused = false; m_position = 0f; m_oneShotsEnd = 0f; }
		public void Pause()
		{
			Refresh();
			if (!m_playing) return;
			m_position = Position();
			m_playing = false;
			m_paused = true;
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			float p = Math.Abs(m_pitch);
			m_oneShotsEnd = Math.Max(m_oneShotsEnd, AudioListener.clock + (p > 0f ? clip.length / p : float.PositiveInfinity));
		}
	}
}
