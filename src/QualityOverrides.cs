/*
 * Switches to the quality preset named "Best" or "Fastest" depending on
 * UnityDefines.UseShieldFeatures; if the name is missing, nothing changes.
 */
using UnityEngine;

public class QualityOverrides : MonoBehaviour {

	// Use this for initialization
	void Start () {
		int targetQualityLevel = 0;
		string targetQualityString = UnityDefines.UseShieldFeatures ? "Best" : "Fastest";
		foreach(string name in QualitySettings.names)
		{
			if(name == targetQualityString)
			{
				QualitySettings.SetQualityLevel(targetQualityLevel, true);
				break;
			}
			++targetQualityLevel;
		}
	}
}
