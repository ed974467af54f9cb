using UnityEngine;
using System;
using System.Collections.Generic;

public class GameLevelInfo : MonoBehaviour 
{
    [Serializable]
    public class LevelStatistics
    {
        public string m_name;
		public string m_descriptiveName;

        public string m_levelNumKey;
        public string m_episodeKey;

		public int m_levelIndex;

        // When beating the level, if you do it in this time, you get a diamond.
        public float m_timeToComplete;

        // if you have at least this little biomass in the level, you get a diamond when complete
        public int m_goldenLarvaeBiomass;

        // This is how many collectible bugs are in the level. The player will have max this many lives.
        // These are intended to be collected once, and used as a form of in-app currency in the future.
        // If a player dies with a bug in their stomach, the bug will respawn.
        public int m_bugEggs;

        // There's secrets hidden in most levels. This is how many.
        // They are marked by a secret passage, which is a small
        // scar in the floor.
        public int m_secrets;
        public bool m_startWithZapper;
        public bool m_cutscene;

        public int m_numGoldenLarvae;
    }

	public LevelStatistics[] m_levelInformation;
    
    static GameLevelInfo m_instance = null;

    public static GameLevelInfo Instance
    {
        get
        {
            if ( m_instance == null )
            {
                GameObject prefab = Resources.Load( "Game Level Info" ) as GameObject;

                m_instance = prefab.GetComponent<GameLevelInfo>();

                foreach ( LevelStatistics level in m_instance.m_levelInformation )
                {
                    m_instance.m_levelStatsMap[level.m_name] = level;
                }
            }

            return m_instance;
        }
    }

    public LevelStatistics GetLevelStatistics( string name )
    {
        LevelStatistics result = null;
        if ( !m_levelStatsMap.TryGetValue( name, out result ) )
        {
            return null;
        }

        return result;
    }

    public LevelStatistics GetLevelStatisticsByLevelIndex( int levelIndex )
    {
        foreach ( LevelStatistics stat in m_levelStatsMap.Values )
        {
            if ( stat.m_levelIndex == levelIndex )
            {
                return stat;
            }
        }

        return null;
    }

    private Dictionary< string, LevelStatistics > m_levelStatsMap = new Dictionary<string, LevelStatistics>();
}
