/*
 * The playable characters.
 */
public enum CharacterType
{
	Zak,
	Ara
}
