/*
 * Sets the invincible flag on the Health component of the game manager's player when the scene
 * starts.
 */
using UnityEngine;

/// <summary>
/// A helper class to allow the player to test the level without dying
/// </summary>
public class PlayerInvincible : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		GameManager.Instance.PlayerObject.GetComponent<Health>().m_invincible = true;
	}
}
