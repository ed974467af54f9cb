// Stand-in for uSequencer's USSequencer: a timeline that plays the events under it against its running time.
using System.Collections.Generic;
using UnityEngine;

public class USSequencer : MonoBehaviour
{
	[SerializeField] float duration = 10f;
	[SerializeField] float playbackRate = 1f;

	float runningTime = 0f;
	bool isPlaying = false;
	// Bumped on every jump of the running time, so a pass over the events that an event's own jump
	// interrupted stops using the stale time.
	int timeVersion = 0;

	public float Duration { get { return duration; } set { duration = Mathf.Max(0f, value); } }
	public float PlaybackRate { get { return playbackRate; } set { playbackRate = value; } }
	public bool IsPlaying { get { return isPlaying; } }

	public float RunningTime
	{
		get { return runningTime; }
		set
		{
			runningTime = Mathf.Clamp(value, 0f, duration);
			timeVersion++;
			UpdateEvents(runningTime);
		}
	}

	public void Play()
	{
		// A sequence played again after reaching its end starts over.
		if (!isPlaying && playbackRate >= 0f && runningTime >= duration && duration > 0f) Rewind();
		isPlaying = true;
	}

	public void Pause()
	{
		isPlaying = false;
	}

	public void Stop()
	{
		isPlaying = false;
		foreach (USEventBase ev in Events())
		{
			if (ev.m_fired) ev.StopEvent();
			ev.m_fired = false;
			ev.m_ended = false;
		}
		runningTime = 0f;
		timeVersion++;
	}

	void Update()
	{
		if (!isPlaying) return;
		float t = runningTime + Time.deltaTime * playbackRate;
		bool atEnd = false;
		if (t >= duration && playbackRate > 0f) { t = duration; atEnd = true; }
		else if (t <= 0f && playbackRate < 0f) { t = 0f; atEnd = true; }
		runningTime = t;
		int version = ++timeVersion;
		UpdateEvents(t);
		if (atEnd && version == timeVersion) isPlaying = false;
	}

	void Rewind()
	{
		foreach (USEventBase ev in Events()) { ev.m_fired = false; ev.m_ended = false; }
		runningTime = 0f;
		timeVersion++;
	}

	List<USEventBase> Events()
	{
		return new List<USEventBase>(GetComponentsInChildren<USEventBase>(true));
	}

	void UpdateEvents(float t)
	{
		int version = timeVersion;
		foreach (USEventBase ev in Events())
		{
			if (version != timeVersion) return;
			if (ev == null) continue;
			if (t < ev.FireTime)
			{
				// Rewound to before the event: its effect is taken back.
				if (ev.m_fired) { ev.m_fired = false; ev.m_ended = false; ev.UndoEvent(); }
				continue;
			}
			if (!ev.m_fired)
			{
				ev.m_fired = true;
				ev.m_ended = false;
				ev.FireEvent();
				if (version != timeVersion) return;
			}
			if (ev.Duration <= 0f) continue;
			float local = t - ev.FireTime;
			if (local <= ev.Duration) { ev.m_ended = false; ev.ProcessEvent(local); }
			else if (!ev.m_ended)
			{
				// The first update past its end gives the event its final state.
				ev.m_ended = true;
				ev.ProcessEvent(ev.Duration);
			}
		}
	}
}
