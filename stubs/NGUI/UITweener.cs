// Stand-in for NGUI 2.x UITweener: the base of the tweens; while enabled it moves a 0..1 factor over its duration and applies it.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;

	float mFactor = 0f;
	float mDirection = 1f;

	public void Reset()
	{
		mFactor = 0f;
		mDirection = 1f;
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor += step * mDirection;
		bool finished = false;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
			mFactor = Mathf.Clamp(mFactor, 0f, 1f);
		}
		else if (mFactor >= 1f) { mFactor = 1f; finished = true; }
		OnUpdate(mFactor);
		// A one-shot tween switches itself off when it reaches its end.
		if (finished) enabled = false;
	}

	public void Sample(float f)
	{
		mFactor = Mathf.Clamp(f, 0f, 1f);
		OnUpdate(mFactor);
	}

	protected abstract void OnUpdate(float factor);
}
