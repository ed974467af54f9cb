// Stand-in for NGUI 2.x UILocalize: shows the current language's text for its key on the label beside it.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	bool mStarted = false;

	void OnEnable()
	{
		if (mStarted) Localize();
	}

	void Start()
	{
		mStarted = true;
		Localize();
	}

	void OnLocalize(Localization loc)
	{
		Localize();
	}

	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		// With no key set, the label's own text is the key.
		if (string.IsNullOrEmpty(key)) key = label.text;
		label.text = string.IsNullOrEmpty(key) ? "" : Localization.Localize(key);
	}
}
