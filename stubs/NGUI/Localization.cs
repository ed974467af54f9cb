// Stand-in for NGUI 2.x Localization: the current language's `key = value` table, loaded from a TextAsset resource named after the language.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization s_instance;

	const string PrefsKey = "Language";

	// The language used until one is chosen.
	public string startingLanguage = "English";

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;
	bool mStartTried;

	public static Localization instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(Localization)) as Localization;
				if (s_instance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					s_instance = go.AddComponent<Localization>();
				}
			}
			return s_instance;
		}
	}

	public string currentLanguage
	{
		get { EnsureLoaded(); return mLanguage; }
		set
		{
			if (string.IsNullOrEmpty(value) || value == mLanguage) return;
			TextAsset asset = Resources.Load(value) as TextAsset;
			if (asset == null)
			{
				Debug.LogWarning("Localization: no language file named " + value);
				return;
			}
			Load(asset.text);
			mLanguage = value;
			PlayerPrefs.SetString(PrefsKey, value);
			// Labels on screen follow the new language at once; inactive ones do when next enabled.
			foreach (Object o in FindObjectsOfType(typeof(UILocalize)))
			{
				UILocalize loc = o as UILocalize;
				if (loc != null && loc.enabled && loc.gameObject.activeInHierarchy) loc.Localize();
			}
		}
	}

	void Awake()
	{
		if (s_instance == null) s_instance = this;
		else if (s_instance != this) { Destroy(this); return; }
	}

	void OnDestroy()
	{
		if (s_instance == this) s_instance = null;
	}

	void EnsureLoaded()
	{
		if (mLanguage != null || mStartTried) return;
		mStartTried = true;
		// The language chosen last time is remembered in the player's preferences.
		currentLanguage = PlayerPrefs.GetString(PrefsKey, startingLanguage);
	}

	void Load(string text)
	{
		mDictionary.Clear();
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			string key = line.Substring(0, eq).Trim();
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			mDictionary[key] = val;
		}
	}

	public string Get(string key)
	{
		EnsureLoaded();
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}

	public static string Localize(string key)
	{
		Localization loc = instance;
		return loc != null ? loc.Get(key) : key;
	}
}
