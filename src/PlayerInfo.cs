/*
 * The current player's weapon levels, held by GameManager. Each level is a 0-based Mark index; a
 * negative level means no weapon of that kind. A new player owns Mark I of both weapons. The
 * levels are read from the current profile when created and written back by Save.
 */

public class PlayerInfo
{
	const int NEW_PLAYER_SWATTER_LEVEL = 0;
	const int NEW_PLAYER_ZAPPER_LEVEL = 0;

	private int m_swatterLevel;
	private int m_zapperLevel;

	public PlayerInfo()
	{
		m_swatterLevel = (int)PlayerProfile.GetValue( "SwatterLevel", NEW_PLAYER_SWATTER_LEVEL );
		m_zapperLevel = (int)PlayerProfile.GetValue( "ZapperLevel", NEW_PLAYER_ZAPPER_LEVEL );
	}

	public int SwatterLevel
	{
		get { return m_swatterLevel; }
		set { m_swatterLevel = value; }
	}

	public int ZapperLevel
	{
		get { return m_zapperLevel; }
		set { m_zapperLevel = value; }
	}

	public void Save()
	{
		PlayerProfile.SetValue( "SwatterLevel", m_swatterLevel );
		PlayerProfile.SetValue( "ZapperLevel", m_zapperLevel );
		PlayerProfile.Save();
	}

	public void ResetData()
	{
		m_swatterLevel = NEW_PLAYER_SWATTER_LEVEL;
		m_zapperLevel = NEW_PLAYER_ZAPPER_LEVEL;
	}
}
