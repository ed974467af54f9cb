/*
 * Spawns the player through the game manager at this object's position with the chosen types,
 * turns on the GUI camera, and saves this scene as the last level played.
 */
using UnityEngine;

/// <summary>
/// Creates the player using the Game Mgr
/// </summary>
[AddComponentMenu("Player/Player Start")]
public class PlayerStart : MonoBehaviour
{
	public PlayerStateManager.PlayerType m_playerType;
	public CharacterType m_characterType;

	/// <summary>
	/// Create the player using the currently selected prefab from the GameMgr
	/// </summary>
	void Awake()
	{
		GameManager.Instance.CreatePlayer( transform.position, m_playerType, m_characterType );
		GameManager.Instance.TurnGUICamOn();

		// Stored by scene name so the profile can tell which level was played last.
		PlayerProfile.SetValue( "LevelLastPlayed", Application.loadedLevelName );
	}
}
