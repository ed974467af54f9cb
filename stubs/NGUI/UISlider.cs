// Stand-in for NGUI 2.x UISlider: a 0..1 value shown by stretching the foreground along x.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public Transform foreground;
	[SerializeField] float rawValue = 1f;

	Vector3 mFullScale;
	bool mHaveFullScale;

	public float sliderValue
	{
		get { return rawValue; }
		set { rawValue = Mathf.Clamp(value, 0f, 1f); UpdateForeground(); }
	}

	void Start() { UpdateForeground(); }

	void UpdateForeground()
	{
		if (foreground == null) return;
		// The foreground's scale when first seen is the full bar.
		if (!mHaveFullScale) { mFullScale = foreground.localScale; mHaveFullScale = true; }
		Vector3 s = mFullScale;
		s.x = mFullScale.x * rawValue;
		foreground.localScale = s;
	}
}
