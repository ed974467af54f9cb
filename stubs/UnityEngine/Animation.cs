// Stand-in for Unity's legacy Animation (UnityEngine): named states, each with a clip, whose time advances
// with Time.time while they play; a state stops (and rewinds) at its clip's end unless it loops. Nothing
// is sampled: clips hold no curves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationClip : Object
	{
		float m_length;
		public AnimationClip() { }
		// Stand-in only: a clip of the given name and length in seconds.
		public AnimationClip(string name, float length) { this.name = name; m_length = length; }
		// The clip's length in seconds (settable in the stand-in only).
		public float length { get { return m_length; } set { m_length = value; } }
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>
	/// Empty here; Unity's AnimationEvent carries a time, a function name and parameters.
	/// </summary>
	public sealed class AnimationEvent { }

	[Serializable]
	public sealed class AnimationState
	{
		internal Animation m_animation;
		internal AnimationClip m_clip;
		internal string m_name;
		WrapMode m_wrapMode;
		float m_speed = 1f, m_weight, m_time, m_anchor;
		bool m_enabled;
		internal float m_stopAt = float.PositiveInfinity;

		internal AnimationState() { }

		public string name { get { return m_name; } set { m_name = value; } }
		public AnimationClip clip { get { return m_clip; } }
		public float length { get { return m_clip != null ? m_clip.length : 0f; } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }
		public float weight { get { return m_weight; } set { m_weight = value; } }
		public int layer { get; set; }
		public bool enabled
		{
			get { Refresh(); return m_enabled; }
			set
			{
				Refresh();
				if (value == m_enabled) return;
				if (value) m_anchor = Time.time; else m_time = RawTime();
				m_enabled = value;
			}
		}
		public float speed
		{
			get { return m_speed; }
			set { Refresh(); m_time = RawTime(); m_anchor = Time.time; m_speed = value; }
		}
		public float time
		{
			get { Refresh(); return RawTime(); }
			set { m_time = value; m_anchor = Time.time; }
		}
		public float normalizedTime
		{
			get { float l = length; return l > 0f ? time / l : 0f; }
			set { time = value * length; }
		}

		float RawTime() { return m_enabled ? m_time + (Time.time - m_anchor) * m_speed : m_time; }

		WrapMode Effective()
		{
			if (m_wrapMode != WrapMode.Default) return m_wrapMode;
			if (m_clip != null && m_clip.wrapMode != WrapMode.Default) return m_clip.wrapMode;
			return m_animation != null ? m_animation.wrapMode : WrapMode.Default;
		}

		// Once (and Default) stops and rewinds at the end; Loop, PingPong and ClampForever keep playing.
		// A state faded out by CrossFade stops when its fade ends.
		internal void Refresh()
		{
			if (!m_enabled) return;
			if (Time.time >= m_stopAt - 1e-6f) { Stop(); return; }
			WrapMode w = Effective();
			if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return;
			float t = RawTime();
			if (m_speed >= 0f ? t >= length : t <= 0f) Stop();
		}
		internal void Stop() { m_enabled = false; m_time = 0f; m_weight = 0f; m_stopAt = float.PositiveInfinity; }
		internal void Start()
		{
			Refresh();
			m_stopAt = float.PositiveInfinity;
			m_weight = 1f;
			if (m_enabled) return;
			m_time = m_speed < 0f ? length : 0f;
			m_anchor = Time.time;
			m_enabled = true;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;
		WrapMode m_wrapMode;

		public AnimationClip clip { get { return m_clip; } set { m_clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }

		public AnimationState this[string name] { get { return m_states.Find(s => s.m_name == name); } }
		public int GetClipCount() { return m_states.Count; }
		public bool isPlaying { get { foreach (AnimationState s in m_states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) { Debug.LogError("AddClip: the clip is null"); return; }
			m_states.RemoveAll(s => s.m_name == newName);
			m_states.Add(new AnimationState { m_animation = this, m_clip = clip, m_name = newName });
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return m_clip != null && Play(m_clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState target = this[animation];
			if (target == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState s in m_states)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer)) s.Stop();
			target.Start();
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState target = this[animation];
			if (target == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return; }
			foreach (AnimationState s in m_states)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer) && s.enabled)
				{
					// Faded states keep their weight until they stop, and Start gives the target
					// full weight at once; Unity blends both weights over fadeLength.
					if (fadeLength <= 0f) s.Stop(); else s.m_stopAt = Math.Min(s.m_stopAt, Time.time + fadeLength);
				}
			target.Start();
		}

		public void Stop() { foreach (AnimationState s in m_states) s.Stop(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Stop(); }

		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
	}
}
