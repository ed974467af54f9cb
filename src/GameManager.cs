/*
 * The game's persistent manager, reached through GameManager.Instance: made on first use from the
 * GameManager prefab in Resources and kept across levels. It holds the audio, the GUI and HUD, the
 * input and the player's weapon data; it spawns the player, counts what the player collects in a
 * level, saves the level's results in the profile when the level ends, pauses the game and runs
 * the cutscenes.
 *
 * A level starts when a scene listed in GameLevelInfo (and not a cutscene) is loaded: its counters
 * and clock start from zero and LevelIndex becomes its build index. Other scenes (menus, cutscenes,
 * a chase after its platformer scene) keep the results of the last level, so a score screen or the
 * chase can still read them.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public enum GameState
	{
		Play,
		Paused
	}

	private static GameManager s_instance = null;

	// The GUI root, which carries the ZapperMeterController.
	public GameObject m_GUI;
	// The part of the GUI shown in levels: off until a level's player is made.
	public GameObject m_guiCamera;
	public HUDManager m_hudManager;
	// Shown by ShowScore at the end of a level, with its CharacterScoreStates.
	public GameObject m_scoreScreen;
	// Shown while the game is paused, with its resume, level select and exit buttons.
	public GameObject m_pausePanel;

	// The AudioManager's volume categories, set up at the start.
	public string[] m_volumeCategories;
	public float m_guzeMusicDimming = 0.3f;
	public float m_musicDimSeconds = 0.5f;

	// Resources prefab of each kind of player.
	public string m_platformerPlayerPrefab = "Player";
	public string m_chasePlayerPrefab = "Player Chase";

	public bool m_invertFlightControls = false;

	// Seconds the last level took to complete.
	public float m_TimeForScore;

	public Texture2D m_nvidiaSuitOverrideColour;
	public Texture2D m_nvidiaSuitOverrideSpec;

	private AudioManager m_audioManager;
	private InputManager m_inputManager;
	private PlayerInfo m_playerInfo;
	private GameObject m_playerObject;
	private PlayerStateManager.PlayerType m_currentPlayerType = PlayerStateManager.PlayerType.Platformer;
	private CharacterType m_currentCharacterType = CharacterType.Zak;

	private GameState m_state = GameState.Play;
	private bool m_allowPause = true;
	private bool m_cutsceneLevel = false;

	// The level being played, or the last one played.
	private int m_levelIndex = -1;
	private bool m_levelRunning = false;
	private float m_levelStartTime;
	private int m_biomass;
	private int m_levelFlyEggs;
	private int m_secrets;
	private int m_baddiesKilled;
	private int m_playerDeaths;

	// The cutscene playing.
	private CutsceneController m_cutscene;
	private USSequencer[] m_cutsceneSequences;
	private GameObject[] m_cutsceneDisabledObjects;
	private float m_cutsceneSkipTime;

	private USSequencer m_guzeSequence;
	private bool m_guzeAudioPlaying = false;

	public static GameManager Instance
	{
		get
		{
			if( s_instance == null )
			{
				GameObject template = Resources.Load( "GameManager" ) as GameObject;
				GameObject go = Instantiate( template ) as GameObject;
				s_instance = go.GetComponent<GameManager>();
			}
			return s_instance;
		}
	}

	public AudioManager AudioManager
	{
		get { return m_audioManager; }
	}

	public InputManager InputManager
	{
		get { return m_inputManager; }
	}

	public HUDManager HUDManager
	{
		get { return m_hudManager; }
	}

	public PlayerInfo PlayerInfo
	{
		get { return m_playerInfo; }
	}

	public GameObject PlayerObject
	{
		get { return m_playerObject; }
	}

	public PlayerStateManager.PlayerType CurrentPlayerType
	{
		get { return m_currentPlayerType; }
	}

	public CharacterType CurrentCharacterType
	{
		get { return m_currentCharacterType; }
	}

	public GameState State
	{
		get { return m_state; }
		set { m_state = value; }
	}

	public bool AllowPause
	{
		set { m_allowPause = value; }
	}

	// Set when the level loaded next is a cutscene, which keeps the results of the level before it.
	public bool CutsceneLevel
	{
		set { m_cutsceneLevel = value; }
	}

	public bool DisplayCutsceneSkipButton
	{
		set { m_hudManager.DisplayCutsceneSkip( value ); }
	}

	public bool UseInvertedControlsForFlight
	{
		get { return m_invertFlightControls; }
	}

	public int LevelIndex
	{
		get { return m_levelIndex; }
	}

	public int TotalBiomassCount
	{
		get { return m_biomass; }
	}

	public int LevelFlyEggCount
	{
		get { return m_levelFlyEggs; }
	}

	// The fly eggs of every level, as saved in the profile.
	public int TotalFlyEggCount
	{
		get { return (int)PlayerProfile.GetValue( "BugEggs", 0 ); }
	}

	public int SecretsCount
	{
		get { return m_secrets; }
		set { m_secrets = value; }
	}

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad( gameObject );

		m_audioManager = GetComponent<AudioManager>();
		m_inputManager = new InputManager();
		m_playerInfo = new PlayerInfo();

		foreach( string category in m_volumeCategories )
		{
			m_audioManager.SetCategoryVolume( category, m_audioManager.GetCategoryVolume( category, false ) );
		}

		BeginLevel( Application.loadedLevel );
	}

	void Update()
	{
		m_inputManager.Update();

		if( m_guzeAudioPlaying && ( m_guzeSequence == null || !m_guzeSequence.IsPlaying ) )
		{
			m_guzeAudioPlaying = false;
			m_audioManager.SetDimmingOverTime( "Music", 1.0f, m_musicDimSeconds );
		}
	}

	void OnLevelWasLoaded( int level )
	{
		CustomGraphics.CheckGraphicsFeatures();
		NGUITools.SetActive( m_scoreScreen, false );
		// The HUD goes with the player: a scene that made none shows none.
		if( m_playerObject == null )
		{
			NGUITools.SetActive( m_guiCamera, false );
		}

		if( !m_cutsceneLevel )
		{
			BeginLevel( level );
		}
		m_cutsceneLevel = false;
	}

	void BeginLevel( int level )
	{
		GameLevelInfo.LevelStatistics stats = GameLevelInfo.Instance.GetLevelStatisticsByLevelIndex( level );
		if( stats == null || stats.m_cutscene )
		{
			return;
		}

		m_levelIndex = level;
		m_levelRunning = true;
		m_levelStartTime = Time.time;
		m_TimeForScore = 0.0f;
		m_biomass = 0;
		m_levelFlyEggs = 0;
		m_secrets = 0;
		m_baddiesKilled = 0;
		m_playerDeaths = 0;
	}

	#region Player

	public void CreatePlayer( Vector3 position, PlayerStateManager.PlayerType playerType, CharacterType characterType )
	{
		string prefabName = playerType == PlayerStateManager.PlayerType.Platformer ? m_platformerPlayerPrefab : m_chasePlayerPrefab;
		GameObject prefab = Resources.Load( prefabName ) as GameObject;
		if( prefab == null )
		{
			Debug.LogError( "GameManager: there is no player prefab " + prefabName );
			return;
		}

		m_currentPlayerType = playerType;
		m_currentCharacterType = characterType;
		m_playerObject = Instantiate( prefab, position, Quaternion.identity ) as GameObject;

		m_hudManager.SetHUDState( playerType == PlayerStateManager.PlayerType.Platformer ? HUDManager.HUDState.Platformer : HUDManager.HUDState.Chase );
	}

	public void TurnGUICamOn()
	{
		NGUITools.SetActive( m_guiCamera, true );
	}

	// The swatter needs a swatter level; the zapper a zapper level and, in a level, one that starts
	// with the zapper.
	public PlayerCharacterInfo GetCurrentCharacterInfo()
	{
		GameLevelInfo.LevelStatistics stats = GameLevelInfo.Instance.GetLevelStatisticsByLevelIndex( Application.loadedLevel );
		bool zapperAllowed = stats == null || stats.m_startWithZapper;
		return new PlayerCharacterInfo( m_playerInfo.SwatterLevel >= 0, zapperAllowed && m_playerInfo.ZapperLevel >= 0 );
	}

	public void OnPlayerDeath()
	{
		m_playerDeaths++;
	}

	#endregion

	#region Counters

	public void AddFlyEggs( int amount )
	{
		m_levelFlyEggs += amount;
	}

	public void AdjustBiomass( int amount )
	{
		m_biomass += amount;
	}

	public void NotifyBaddieKilled()
	{
		m_baddiesKilled++;
	}

	#endregion

	#region Levels

	public void LoadLevel( string levelName )
	{
		BeginLoadLevel( levelName );
	}

	public void LoadLevelHUB()
	{
		BeginLoadLevel( "Level Hub" );
	}

	public void BeginLoadLevel( string levelName )
	{
		Application.LoadLevel( levelName );
	}

	public void BeginLoadLevel( int buildIndex, bool specialLoad )
	{
		Application.LoadLevel( buildIndex );
	}

	// The platformer part of the level is over: the chase scene continues the same level.
	public void EndPlatformerScene( string chaseScene )
	{
		BeginLoadLevel( chaseScene );
	}

	// Stops the level's clock and saves its results under the scene's name: beaten, the best (lowest)
	// time, the most biomass and fly eggs. A chase is saved under the level it continues. The fly
	// eggs are also the currency: each of a level's eggs counts once towards the total.
	public void OnLevelEnd( bool chaseLevel, bool cutsceneNext )
	{
		if( m_levelRunning )
		{
			m_TimeForScore = Time.time - m_levelStartTime;
			m_levelRunning = false;
		}
		m_cutsceneLevel = cutsceneNext;

		string levelName = Application.loadedLevelName;
		GameLevelInfo.LevelStatistics stats = GameLevelInfo.Instance.GetLevelStatisticsByLevelIndex( m_levelIndex );
		if( chaseLevel && stats != null )
		{
			levelName = stats.m_name + "_Publish";
		}

		PlayerProfile.SetValue( levelName + "/Beaten", true );

		float bestTime = (float)PlayerProfile.GetValue( levelName + "/BestTime", 0.0f );
		if( bestTime == 0.0f || m_TimeForScore < bestTime )
		{
			PlayerProfile.SetValue( levelName + "/BestTime", m_TimeForScore );
		}

		int biomass = (int)PlayerProfile.GetValue( levelName + "/Biomass", 0 );
		if( m_biomass > biomass )
		{
			PlayerProfile.SetValue( levelName + "/Biomass", m_biomass );
		}

		int flyEggs = (int)PlayerProfile.GetValue( levelName + "/BugEggs", 0 );
		if( m_levelFlyEggs > flyEggs )
		{
			PlayerProfile.SetValue( "BugEggs", TotalFlyEggCount + m_levelFlyEggs - flyEggs );
			PlayerProfile.SetValue( levelName + "/BugEggs", m_levelFlyEggs );
		}

		PlayerProfile.Save();
	}

	public void ShowScore()
	{
		NGUITools.SetActive( m_scoreScreen, true );
	}

	#endregion

	#region Pause

	public void Pause()
	{
		if( !m_allowPause || m_state == GameState.Paused )
		{
			return;
		}

		m_state = GameState.Paused;
		Time.timeScale = 0.0f;
		m_audioManager.PauseAll();
		NGUITools.SetActive( m_pausePanel, true );
		SendToAll( "OnPause" );
	}

	public void Resume()
	{
		if( m_state != GameState.Paused )
		{
			return;
		}

		m_state = GameState.Play;
		Time.timeScale = 1.0f;
		m_audioManager.UnpauseAll();
		NGUITools.SetActive( m_pausePanel, false );
		SendToAll( "OnResume" );
	}

	void SendToAll( string message )
	{
		foreach( GameObject go in FindObjectsOfType( typeof( GameObject ) ) )
		{
			go.SendMessage( message, SendMessageOptions.DontRequireReceiver );
		}
	}

	#endregion

	#region Cutscenes

	// The objects to disable are off while the cutscene plays. A cutscene that ends the level stops
	// the level's clock as it begins. The skip button shows at once, except on touch screens, where
	// a tap shows it.
	public void BeginCutscene( CutsceneController cutscene, USSequencer[] sequences, GameObject[] objectsToDisable, float skipTime, GameObject fadeCamera, bool endLevel )
	{
		m_cutscene = cutscene;
		m_cutsceneSequences = sequences;
		m_cutsceneDisabledObjects = objectsToDisable;
		m_cutsceneSkipTime = skipTime;

		foreach( GameObject go in m_cutsceneDisabledObjects )
		{
			go.SetActive( false );
		}

		if( endLevel )
		{
			OnLevelEnd( false, false );
		}

		DisplayCutsceneSkipButton = !UnityDefines.IsTouch;
	}

	public void EndCutscene()
	{
		if( m_cutscene == null )
		{
			return;
		}

		foreach( GameObject go in m_cutsceneDisabledObjects )
		{
			if( go != null )
			{
				go.SetActive( true );
			}
		}

		m_cutscene = null;
		DisplayCutsceneSkipButton = false;
	}

	// Moves the cutscene's sequences on to its skip time.
	public void SkipCutscene()
	{
		if( m_cutscene == null )
		{
			return;
		}

		foreach( USSequencer sequence in m_cutsceneSequences )
		{
			if( sequence.RunningTime < m_cutsceneSkipTime )
			{
				sequence.RunningTime = m_cutsceneSkipTime;
			}
		}
	}

	// Dims the music while the voice sequence plays; a locked player stands still meanwhile.
	public void BeginGuzeAudio( USSequencer sequence, bool lockPlayer )
	{
		m_guzeSequence = sequence;
		m_guzeAudioPlaying = true;
		m_audioManager.SetDimmingOverTime( "Music", m_guzeMusicDimming, m_musicDimSeconds );

		if( lockPlayer && m_playerObject != null )
		{
			m_playerObject.SendMessage( "SetGuzeLock", true, SendMessageOptions.DontRequireReceiver );
		}
	}

	#endregion

	#region Profile

	// Reads the current profile's data, after a switch of profile.
	public void LoadData()
	{
		m_playerInfo = new PlayerInfo();
	}

	public void SavePlayerProfile()
	{
		m_playerInfo.Save();
	}

	#endregion
}
