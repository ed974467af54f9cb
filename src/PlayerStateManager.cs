/*
 * The kinds of player the game spawns: the platformer on foot and the flier of the chase levels.
 */
public class PlayerStateManager
{
	public enum PlayerType
	{
		Platformer,
		Chase
	}
}
