using UnityEngine;

/// <summary>
/// Simple component used for tracking properies of the player
/// </summary>
[AddComponentMenu("Player/Player Status")]
public class PlayerStatus : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	/// <summary>
	/// Respawns the player at its death location
	/// </summary>
	public void Revive()
	{
	}
}
