// Stand-in for NGUI 2.x TweenAlpha: fades a widget's alpha from one value to another.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;

	UIWidget widget
	{
		get
		{
			if (mWidget == null)
			{
				// Only a UIWidget on this object or one of its children is faded here, whereas
				// NGUI's TweenAlpha can also fade a UIPanel.
				mWidget = GetComponent<UIWidget>();
				if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
			}
			return mWidget;
		}
	}

	public float alpha
	{
		get { UIWidget w = widget; return w != null ? w.alpha : 1f; }
		set { UIWidget w = widget; if (w != null) w.alpha = value; }
	}

	protected override void OnUpdate(float factor)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if (tween == null) tween = go.AddComponent<TweenAlpha>();
		tween.style = Style.Once;
		tween.from = tween.alpha;
		tween.to = alpha;
		tween.duration = duration;
		tween.Reset();
		if (duration <= 0f)
		{
			tween.Sample(1f);
			tween.enabled = false;
		}
		else tween.enabled = true;
		return tween;
	}
}
