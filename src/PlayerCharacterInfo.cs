/*
 * What the current character may use in the current level, as GameManager.GetCurrentCharacterInfo
 * works it out.
 */
public class PlayerCharacterInfo
{
	private bool m_hasSwatter;
	private bool m_hasZapper;

	public PlayerCharacterInfo( bool hasSwatter, bool hasZapper )
	{
		m_hasSwatter = hasSwatter;
		m_hasZapper = hasZapper;
	}

	public bool HasSwatter
	{
		get { return m_hasSwatter; }
	}

	public bool HasZapper
	{
		get { return m_hasZapper; }
	}
}
