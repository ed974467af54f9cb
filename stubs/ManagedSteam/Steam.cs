// Stand-in for the ManagedSteam wrapper of the Steam client: a signed-in user whose stats and achievements are kept in memory, with callbacks raised by the pump.
using System;
using System.Collections.Generic;
using ManagedSteam.CallbackStructures;

namespace ManagedSteam
{
	public struct GameID
	{
		readonly ulong m_value;
		public GameID(ulong value) { m_value = value; }
		public ulong AsUInt64 { get { return m_value; } }
	}

	public static class SteamTypes
	{
		public enum Result { OK = 1 }
	}

	public struct StatsGetAchievmentAchievedPercent
	{
		public float sender;
	}

	public delegate void UserStatsReceivedCallback(UserStatsReceived value);
	public delegate void UserAchievementStoredCallback(UserAchievementStored value);
	public delegate void UserStatsStoredCallback(UserStatsStored value);

	public sealed class Steam
	{
		// Steam's public test application id.
		public const ulong DefaultAppID = 480;

		public User User { get; private set; }
		public GameID AppID { get; private set; }
		public Stats Stats { get; private set; }

		internal Steam(ulong appID)
		{
			AppID = new GameID(appID);
			User = new User();
			Stats = new Stats(this);
		}

		// Raises the callbacks queued since the last call; the host calls this once a frame.
		public void RunCallbacks()
		{
			Stats.RaiseQueued();
		}
	}

	public sealed class User
	{
		internal User() { }
		/// <summary>
		/// Always true here, so RequestCurrentStats always queues its callback; in Steam it reports
		/// whether the user is connected to Steam's servers.
		/// </summary>
		public bool IsLoggedOn() { return true; }
	}

	public sealed class Stats
	{
		readonly Steam m_steam;
		readonly HashSet<string> m_achieved = new HashSet<string>();
		readonly List<string> m_unstored = new List<string>();
		readonly Queue<Action> m_queue = new Queue<Action>();

		public event UserStatsReceivedCallback UserStatsReceived;
		public event UserAchievementStoredCallback UserAchievementStored;
		public event UserStatsStoredCallback UserStatsStored;

		internal Stats(Steam steam) { m_steam = steam; }

		public bool RequestCurrentStats()
		{
			if (!m_steam.User.IsLoggedOn()) return false;
			m_queue.Enqueue(() =>
			{
				CallbackStructures.UserStatsReceived v = new CallbackStructures.UserStatsReceived(m_steam.AppID, SteamTypes.Result.OK);
				if (UserStatsReceived != null) UserStatsReceived(v);
			});
			return true;
		}

		/// <summary>
		/// Any non-empty name is taken here, even before stats have arrived or for a name the app
		/// never defined; Steam's SetAchievement returns false in both cases.
		/// </summary>
		public bool SetAchievement(string name)
		{
			if (string.IsNullOrEmpty(name)) return false;
			if (m_achieved.Add(name)) m_unstored.Add(name);
			return true;
		}

		public bool ClearAchievement(string name)
		{
			if (string.IsNullOrEmpty(name)) return false;
			m_achieved.Remove(name);
			m_unstored.Remove(name);
			return true;
		}

		public bool StoreStats()
		{
			string[] stored = m_unstored.ToArray();
			m_unstored.Clear();
			m_queue.Enqueue(() =>
			{
				CallbackStructures.UserStatsStored v = new CallbackStructures.UserStatsStored(m_steam.AppID, SteamTypes.Result.OK);
				if (UserStatsStored != null) UserStatsStored(v);
				foreach (string name in stored)
				{
					CallbackStructures.UserAchievementStored a = new CallbackStructures.UserAchievementStored(m_steam.AppID);
					if (UserAchievementStored != null) UserAchievementStored(a);
				}
			});
			return true;
		}

		// With the one user kept here, an achievement is held by all players (100) or by none (0).
		public StatsGetAchievmentAchievedPercent GetAchievementAchievedPercent(string name)
		{
			StatsGetAchievmentAchievedPercent r = new StatsGetAchievmentAchievedPercent();
			r.sender = name != null && m_achieved.Contains(name) ? 100f : 0f;
			return r;
		}

		internal void RaiseQueued()
		{
			int n = m_queue.Count;
			for (int i = 0; i < n; ++i) m_queue.Dequeue()();
		}
	}
}

namespace ManagedSteam.CallbackStructures
{
	public struct UserStatsReceived
	{
		public GameID GameID;
		public SteamTypes.Result Result;
		public UserStatsReceived(GameID gameID, SteamTypes.Result result) { GameID = gameID; Result = result; }
	}

	/// <summary>
	/// Steam's own callback also carries the achievement's name and progress; here only the game id
	/// is set, so a handler cannot tell which achievement was stored.
	/// </summary>
	public struct UserAchievementStored
	{
		public GameID GameID;
		public UserAchievementStored(GameID gameID) { GameID = gameID; }
	}

	public struct UserStatsStored
	{
		public GameID GameID;
		public SteamTypes.Result Result;
		public UserStatsStored(GameID gameID, SteamTypes.Result result) { GameID = gameID; Result = result; }
	}
}
