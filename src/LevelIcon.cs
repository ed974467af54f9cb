using UnityEngine;

/// <summary>
/// A representation of a specific level that can be clicked to load said level
/// </summary>
public class LevelIcon : MonoBehaviour
{
	/// <summary>
	/// The level (scene name) this level icon corresponds to.
	/// </summary>
	public string m_level;



	// Called when the object is touched
	void OnMouseDown()
	{
		// Notify the GameManager to load this level
		GameManager.Instance.LoadLevel(m_level);
	}
}
