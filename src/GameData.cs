/*
 * Stores a byte of flags and one unlock bit per level, packed into ulong words. It writes and
 * reads them as binary in the same order.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Container class for saved game data.
/// </summary>

public class GameData
{
	public GameData()
	{
		for ( int i = 0; i < m_levelUnlockedFlags.Length; ++i )
		{
			m_levelUnlockedFlags[i] = 0;
		}
	}

	private static int LEVEL_FLAGS_COUNT = 128;
	private static int LEVEL_FLAGS_PER_ELEMENT = 64;
	/// <summary>
	/// Rounds the division up, so 128 flags at 64 per word make (128 + 63) / 64 = 2 words.
	/// </summary>
	private static int LEVEL_FLAGS_ELEMENT_COUNT = ( LEVEL_FLAGS_COUNT + LEVEL_FLAGS_PER_ELEMENT - 1 ) / LEVEL_FLAGS_PER_ELEMENT;

	public void UnlockLevel( int levelId )
	{
		int flagElement = levelId / LEVEL_FLAGS_PER_ELEMENT;
		// The word index is levelId / 64 and the bit is levelId & 63, so level 70 sets bit 6 of
		// word 1.
		m_levelUnlockedFlags[flagElement] |= ( 1ul << ( levelId & 63 ) );
	}

	/// <summary>
	/// Writes one byte and then eight bytes per word, which makes 17 bytes. LoadFromStream must
	/// read them back in this same order.
	/// </summary>
	public void SaveToStream( BinaryWriter binWriter )
	{
		binWriter.Write( m_flyCollectionFlags );
		for ( int i = 0; i < m_levelUnlockedFlags.Length; ++i )
		{
			binWriter.Write( m_levelUnlockedFlags[i] );
		}
	}

	public void LoadFromStream( BinaryReader binReader )
	{
		m_flyCollectionFlags = binReader.ReadByte();
		for ( int i = 0; i < m_levelUnlockedFlags.Length; ++i )
		{
			m_levelUnlockedFlags[i] = binReader.ReadUInt64();
		}
	}
	
	public class LevelData
	{
		private float m_bestTimeSeconds;
		private int m_excessBiomass;
		private int m_flyEggsCollected;
	}

	private byte m_flyCollectionFlags;
	private ulong[] m_levelUnlockedFlags = new ulong[LEVEL_FLAGS_ELEMENT_COUNT];
}
