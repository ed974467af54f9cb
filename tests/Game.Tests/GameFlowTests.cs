using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The game's core flow through GameManager: the level browser, pause, collectibles, level end and
	// score, cutscenes and audio.
	public class GameFlowTests : Scene
	{
		// Loads a gameplay scene as the level browser or the next-level buttons do.
		static GameManager StartLevel(string scene)
		{
			GameManager gm = GameManager.Instance;
			Application.LoadLevel(scene);
			Host.Step();
			return gm;
		}

		static GameObject Go(string name, bool active = true)
		{
			GameObject go = new GameObject(name);
			go.SetActive(active);
			return go;
		}

		static UILabel Label(string name) { return Make<UILabel>(name); }

		static void SetField(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}

		static GameObject Child(GameObject root, string path) { return root.transform.Find(path).gameObject; }

		// The level browser of the level select scene, with the three levels of Game Level Info.
		static LevelSelectStatusLoader Browser()
		{
			LevelSelectStatusLoader b = Make<LevelSelectStatusLoader>("Browser");
			b.m_lockedImage = Go("Locked Image");
			b.m_playButton = new GameObject("Play", typeof(LevelSelectPlayButton), typeof(UIButtonKeys));
			b.m_previousButton = new GameObject("Previous", typeof(UIImageButton), typeof(UIButtonKeys));
			b.m_nextButton = new GameObject("Next", typeof(UIImageButton), typeof(UIButtonKeys));
			b.m_episodeLabel = Label("Episode").gameObject.AddComponent<UILocalize>();
			b.m_levelLabel = Label("Level").gameObject.AddComponent<UILocalize>();
			b.m_timeLabel = Label("Time");
			b.m_timeLabelGrp = Go("Time Group");
			b.m_timeToBeatLabel = Label("Time To Beat");
			b.m_timeToBeatLabelGrp = Go("Time To Beat Group");
			b.m_biomassLabelGrp = Go("Biomass Group");
			b.m_bugEggsLabel = Label("Eggs");
			b.m_bugeggsLabelGrp = Go("Eggs Group");
			b.m_bugeggsLabelDefaultPos = Go("Eggs Position");
			b.m_secretsLabel = Label("Secrets");
			b.m_secretsLabelGrp = Go("Secrets Group");
			b.GoldenLarvaes = new[] { Go("Larva 0"), Go("Larva 1"), Go("Larva 2"), Go("Larva 3") };
			b.GoldenLarvaeCrown = Go("Crown");
			b.m_items = new FullScreenSelector.ItemDisplayInfo[3];
			for (int i = 0; i < 3; i++)
			{
				string name = "Level" + (i + 1);
				b.m_items[i] = new FullScreenSelector.ItemDisplayInfo { m_name = name, m_levelToLoad = name + "_Publish", m_levelKey = name + "Number", m_episodeKey = "Episode1" };
			}
			return b;
		}

		[Fact]
		public void J07_LevelBrowser()
		{
			// Level 1 played: 3 of 5 eggs, all 50 biomass, in about a second.
			GameManager gm = StartLevel("Level1_Publish");
			gm.AddFlyEggs(3);
			gm.AdjustBiomass(50);
			Host.RunFor(1.5f);
			gm.OnLevelEnd(false, false);
			Application.LoadLevel("Level Select");
			Host.Step();

			LevelSelectStatusLoader browser = Browser();
			Host.Step();
			Assert.False(browser.m_lockedImage.activeSelf);
			Assert.True(browser.m_timeLabelGrp.activeSelf);
			Assert.Equal("00:01", browser.m_timeLabel.text);
			Assert.Equal("3 of 5", browser.m_bugEggsLabel.text);
			Assert.True(browser.GoldenLarvaes[0].activeSelf);
			Assert.True(browser.GoldenLarvaes[1].activeSelf);
			Assert.False(browser.GoldenLarvaes[2].activeSelf);
			Assert.False(browser.GoldenLarvaeCrown.activeSelf);

			// Next: level 2 is open since level 1 is beaten, and shows the time to beat.
			browser.m_nextButton.SendMessage("OnClick");
			Assert.Equal(1, browser.CurrentLevelSelected);
			LevelSelectPlayButton play = browser.m_playButton.GetComponent<LevelSelectPlayButton>();
			Assert.False(play.levelIsLocked);
			Assert.True(browser.m_timeToBeatLabelGrp.activeSelf);
			Assert.Equal("04:00", browser.m_timeToBeatLabel.text);

			// Level 3 stays locked until its scene has been seen; previous steps back to level 2.
			browser.m_nextButton.SendMessage("OnClick");
			Assert.True(play.levelIsLocked);
			PlayerProfile.SetValue("Level3_Publish/Seen", true);
			browser.CurrentLevelSelected = 2;
			Assert.False(play.levelIsLocked);
			browser.m_previousButton.SendMessage("OnClick");
			Assert.Equal(1, browser.CurrentLevelSelected);

			play.SendMessage("OnClick");
			Host.Step();
			Assert.Equal("Level2_Publish", Application.loadedLevelName);
			Assert.Equal(9, gm.LevelIndex);
			Assert.Equal(0, gm.LevelFlyEggCount);
		}

		[Fact]
		public void LockedLevelStaysLocked()
		{
			LevelSelectStatusLoader browser = Browser();
			Host.Step();
			browser.CurrentLevelSelected = 1;
			LevelSelectPlayButton play = browser.m_playButton.GetComponent<LevelSelectPlayButton>();
			Assert.True(browser.m_lockedImage.activeSelf);
			Assert.True(play.levelIsLocked);
			Assert.False(browser.GoldenLarvaes[0].activeSelf);

			play.SendMessage("OnClick");
			Input.SetButton("Shield Start", true);
			Host.Step(2);
			Assert.Equal("Splash", Application.loadedLevelName);
		}

		class PauseListener : MonoBehaviour
		{
			public int m_pauses, m_resumes;
			void OnPause() { m_pauses++; }
			void OnResume() { m_resumes++; }
		}

		[Fact]
		public void J13_PauseAndExit()
		{
			// The HUD's menu button pauses; the GUI's pause panel and its buttons resume or leave.
			GameManager gm = StartLevel("Level1_Publish");
			gm.TurnGUICamOn();
			gm.HUDManager.SetHUDState(HUDManager.HUDState.Platformer);
			PauseListener listener = Make<PauseListener>();
			GameObject camera = gm.m_GUI.transform.Find("GUI Camera").gameObject;
			GameObject pausePanel = Child(camera, "Pause Panel"), exitPanel = Child(camera, "Exit Panel");
			GameObject menu = Child(camera, "HUD/Platformer HUD/Menu Button");

			menu.SendMessage("OnClick");
			Assert.Equal(GameManager.GameState.Paused, gm.State);
			Assert.Equal(1, listener.m_pauses);
			Assert.True(AudioListener.pause);
			Assert.True(pausePanel.activeInHierarchy);
			float time = Time.time;
			Host.Step(5);
			Assert.Equal(time, Time.time);
			Child(pausePanel, "Resume Button").SendMessage("OnClick");
			Assert.Equal(GameManager.GameState.Play, gm.State);
			Assert.False(pausePanel.activeSelf);
			Host.Step();
			Assert.True(Time.time > time);

			menu.SendMessage("OnClick");
			Child(pausePanel, "Exit Button").SendMessage("OnClick");
			Assert.True(exitPanel.activeInHierarchy && !pausePanel.activeSelf);
			Child(exitPanel, "No Button").SendMessage("OnClick");
			Assert.True(!exitPanel.activeSelf && pausePanel.activeInHierarchy);
			Child(pausePanel, "Exit Button").SendMessage("OnClick");
			Child(exitPanel, "Yes Button").SendMessage("OnClick");
			Assert.Equal(GameManager.GameState.Play, gm.State);
			Assert.Equal(2, listener.m_resumes);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(AudioListener.pause);
			Assert.False(pausePanel.activeSelf || exitPanel.activeSelf);
			Host.Step();
			Assert.Equal("Main Menu", Application.loadedLevelName);

			// The pause button shows and hides the skip button, once a press.
			skipLevelJD skip = Make<skipLevelJD>();
			skip.skipButton = Go("Skip", false);
			Host.Step();
			Input.SetButton("Pause", true);
			Host.RunFor(0.2f);
			Assert.True(skip.skipButton.activeSelf);
			Input.SetButton("Pause", false);
			Host.RunFor(0.2f);
			Input.SetButton("Pause", true);
			Host.RunFor(0.2f);
			Assert.False(skip.skipButton.activeSelf);
		}

		[Fact]
		public void PauseRefusedWhenNotAllowed()
		{
			// A scene that disables pause refuses it; a level loaded after it pauses again.
			GameManager gm = StartLevel("Level1_Publish");
			PauseListener listener = Make<PauseListener>();
			Make<DisablePauseOnEnable>();
			Make<MenuButtonAction>().SendMessage("OnClick");
			Assert.Equal(GameManager.GameState.Play, gm.State);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0, listener.m_pauses);

			StartLevel("Level2_Publish");
			Make<MenuButtonAction>().SendMessage("OnClick");
			Assert.Equal(GameManager.GameState.Paused, gm.State);
		}

		[Fact]
		public void EmptyZapperMeterBlocksFiring()
		{
			GameManager gm = StartLevel("Level2_Publish");
			GameObject start = Go("Player Start", false);
			start.AddComponent<PlayerStart>().m_playerType = PlayerStateManager.PlayerType.Platformer;
			start.SetActive(true);
			PlayerPlatformerController player = gm.PlayerObject.GetComponent<PlayerPlatformerController>();
			Assert.True(gm.GetCurrentCharacterInfo().HasZapper);

			ZapperMeterController meter = gm.m_GUI.GetComponent<ZapperMeterController>();
			for (int shot = 0; shot < 4; shot++) meter.Zap();
			Assert.True(player.m_EnableFiring);
			meter.Zap();
			Assert.False(player.m_EnableFiring);
			meter.refillZapperCompletely();
			Assert.True(player.m_EnableFiring);
		}

		static Collectible MakeCollectible(Collectible.Type type, int amount)
		{
			Collectible c = Make<Collectible>(type.ToString());
			c.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			c.m_type = type;
			c.m_amount = amount;
			return c;
		}

		[Fact]
		public void J23_CollectiblesAndCounters()
		{
			GameManager gm = StartLevel("Level1_Publish");
			Collectible egg = MakeCollectible(Collectible.Type.FlyEgg, 1);
			Collectible biomass = MakeCollectible(Collectible.Type.Biomass, 25);
			UILabel counter = Label("Biomass Counter");
			counter.gameObject.AddComponent<bioMassCounterJD>();
			UISlider bar = Make<UISlider>("Biomass Bar");
			bar.foreground = Make<UISprite>("Foreground").transform;
			bar.gameObject.AddComponent<GUIBioBarJD>();

			GameObject zak = new GameObject("Zak", typeof(CharacterController));
			zak.tag = "Player";
			Host.RunFor(0.1f);

			Assert.True(egg == null && biomass == null);
			Assert.Equal(1, gm.LevelFlyEggCount);
			Assert.Equal(25, gm.TotalBiomassCount);
			Assert.Equal("25", counter.text);
			Assert.Equal(0.5f, bar.sliderValue, 3);
			UILabel eggs = Label("Eggs");
			eggs.gameObject.AddComponent<FlyEggsOutput>();
			Assert.Equal("1 of 5", eggs.text);

			// A drop with a vacuum that comes into the field the player carries is drawn in at its
			// speed and collected half a unit from the field's centre.
			new GameObject("Main Camera", typeof(Camera), typeof(SideScrollerCamera)).tag = "MainCamera";
			new GameObject("Ground", typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(100, 1, 4);
			gm.CreatePlayer(new Vector3(0, 0.5f, 0), PlayerStateManager.PlayerType.Platformer, CharacterType.Zak);
			Collectible drop = MakeCollectible(Collectible.Type.Biomass, 5);
			drop.gameObject.AddComponent<Rigidbody>();
			drop.transform.position = new Vector3(3.5f, 1.5f, 0);
			SetField(drop.gameObject.AddComponent<Vacuum>(), "m_speed", 5f);
			Host.RunFor(0.3f);
			Assert.True(drop && drop.transform.position.x < 2.5f);
			Host.RunFor(0.3f);
			Assert.False(drop);
			Assert.Equal(30, gm.TotalBiomassCount);

			// One that the body touches in the frame the vacuum draws it within reach counts once.
			drop = MakeCollectible(Collectible.Type.Biomass, 5);
			drop.gameObject.AddComponent<Rigidbody>();
			drop.transform.position = new Vector3(0.8f, 1.5f, 0);
			SetField(drop.gameObject.AddComponent<Vacuum>(), "m_speed", 20f);
			Host.Step(2);
			Assert.Equal(35, gm.TotalBiomassCount);
		}

		[Fact]
		public void J25_LevelEndAndScore()
		{
			GameManager gm = StartLevel("Level1_Publish");
			gm.AddFlyEggs(5);
			gm.AdjustBiomass(50);
			Host.RunFor(2f);
			USSequencer outro = Make<USSequencer>("Outro");
			LaunchScoreScreenJD launch = Make<LaunchScoreScreenJD>("Score Event");
			launch.transform.parent = outro.transform;
			launch.FireTime = 0.5f;
			outro.Play();
			Host.RunFor(1f);

			Assert.True((bool)PlayerProfile.GetValue("Level1_Publish/Beaten", false));
			Assert.InRange((float)PlayerProfile.GetValue("Level1_Publish/BestTime", 0f), 2.4f, 2.6f);
			Assert.Equal(50, (int)PlayerProfile.GetValue("Level1_Publish/Biomass", 0));
			Assert.Equal(5, (int)PlayerProfile.GetValue("Level1_Publish/BugEggs", 0));
			Assert.Equal(5, gm.TotalFlyEggCount);

			// The score screen: Zak earned the time, biomass and egg larvae, so the crown.
			GameObject score = gm.m_scoreScreen;
			Assert.True(score.activeInHierarchy);
			Assert.True(Child(score, "Golden Larvae 0").activeSelf && Child(score, "Golden Larvae 1").activeSelf && Child(score, "Golden Larvae 2").activeSelf);
			Assert.False(Child(score, "Golden Larvae 3").activeSelf);
			Assert.True(Child(score, "Golden Larvae Crown").activeSelf);
			Assert.Equal("5 of 5", Child(score, "Fly Eggs").GetComponent<UILabel>().text);
			Assert.Equal("50 of 50", Child(score, "Biomass").GetComponent<UILabel>().text);
			Host.Step();
			Assert.Equal(3, Child(score, "Zak 2").GetComponent<Animator>().GetInteger("ZakEmoState"));

			Child(score, "Next Button").SendMessage("OnClick");
			Host.Step();
			Assert.Equal("Level2_Publish", Application.loadedLevelName);
			Assert.False(score.activeSelf);
			Assert.Equal(9, gm.LevelIndex);
			Assert.Equal(0, gm.TotalBiomassCount);

			// The plain level-end screen's Next button goes back to the hub.
			Make<LevelEnd>();
			GUI.Click("Next");
			Host.Step();
			Assert.Equal("Level Hub", Application.loadedLevelName);
		}

		[Fact]
		public void ReplayKeepsBestResults_ChaseSavesUnderItsLevel()
		{
			GameManager gm = StartLevel("Level1_Publish");
			gm.AddFlyEggs(4);
			Host.RunFor(1f);
			gm.OnLevelEnd(false, false);
			Host.RunFor(1f);
			gm.OnLevelEnd(false, false);

			// A slower replay with fewer eggs, ended by the level's end trigger.
			StartLevel("Level1_Publish");
			gm.AddFlyEggs(2);
			Host.RunFor(3f);
			Make<LevelEndTrigger>().gameObject.AddComponent<BoxCollider>().isTrigger = true;
			new GameObject("Zak", typeof(CharacterController)).tag = "Player";
			Host.RunFor(0.1f);
			Assert.InRange((float)PlayerProfile.GetValue("Level1_Publish/BestTime", 0f), 0.9f, 1.1f);
			Assert.Equal(4, (int)PlayerProfile.GetValue("Level1_Publish/BugEggs", 0));
			Assert.Equal(4, gm.TotalFlyEggCount);

			// Level 2's fly boss takes the player to the chase; the chase's end is level 2's.
			StartLevel("Level2_Publish");
			gm.AddFlyEggs(3);
			gm.EndPlatformerScene("Level2_Chase");
			Host.Step();
			Assert.Equal("Level2_Chase", Application.loadedLevelName);
			Assert.Equal(3, gm.LevelFlyEggCount);
			gm.OnLevelEnd(true, true);
			Assert.True((bool)PlayerProfile.GetValue("Level2_Publish/Beaten", false));
			Assert.Equal(7, gm.TotalFlyEggCount);
		}

		[Fact]
		public void J37_CutsceneControl()
		{
			// No player in the scene: the HUD is off, the skip button still shows.
			GameManager gm = StartLevel("Level1_Publish");
			gm.HUDManager.EnableHUD(false);
			USSequencer sequence = Make<USSequencer>("Intro");
			sequence.Duration = 10f;
			GameObject controls = Go("Player Controls");
			GameObject go = Go("Cutscene", false);
			CutsceneController cutscene = go.AddComponent<CutsceneController>();
			SetField(cutscene, "m_sequences", new[] { sequence });
			SetField(cutscene, "m_objectsToDisable", new[] { controls });
			SetField(cutscene, "m_skipTime", 8f);
			SetField(cutscene, "endLevel", true);
			Make<CutsceneLatestLevelUpdate>();

			go.SetActive(true);
			sequence.Play();
			Host.RunFor(1f);
			Assert.False(controls.activeSelf);
			Assert.True((bool)PlayerProfile.GetValue("Level1_Publish/Beaten", false));
			Assert.Equal(9, (int)PlayerProfile.GetValue("LevelNextToLoad", 0));
			GameObject skip = gm.HUDManager.m_cutsceneSkipButton;
			Assert.True(skip.activeInHierarchy);

			skip.SendMessage("OnClick");
			Assert.Equal(8f, sequence.RunningTime, 3);
			Assert.False(skip.activeSelf);
			Make<TapOnOffSkipCutsceneButton>().SendMessage("OnTap", new TapGesture());
			Assert.True(skip.activeInHierarchy);

			go.SetActive(false);
			Assert.True(controls.activeSelf);
			Assert.False(skip.activeSelf);
		}

		[Fact]
		public void J37_SequenceHelpers()
		{
			// A tap on the intro screen shows the skip button, the next one hides it.
			GameObject skip = Go("Skip");
			IntroSceneTapScreen tapScreen = Make<IntroSceneTapScreen>();
			tapScreen.skipButton = skip;
			Host.Step();
			Assert.False(skip.activeSelf);
			tapScreen.SendMessage("OnTap", new TapGesture());
			Assert.True(skip.activeSelf);
			tapScreen.SendMessage("OnTap", new TapGesture());
			Assert.False(skip.activeSelf);

			// A sequence plays when its holder is first enabled and slows over its first five seconds.
			USSequencer sequence = Make<USSequencer>("Sequence");
			sequence.Duration = 20f;
			GameObject holder = Go("Holder", false);
			holder.AddComponent<PlaySequenceOnEnable>().sequence = sequence;
			Make<AlterPlaybackForASequence>().sequence = sequence;
			holder.SetActive(true);
			Assert.True(sequence.IsPlaying);
			Host.RunFor(0.5f);
			Assert.Equal(0.5f, sequence.PlaybackRate, 1);
			Host.RunFor(5f);
			float rate = sequence.PlaybackRate;
			Host.RunFor(1f);
			Assert.Equal(rate, sequence.PlaybackRate);

			// The trigger that played a cutscene goes, with the objects listed beside it.
			GameObject trigger = Go("Cutscene Trigger");
			trigger.AddComponent<SequenceTrigger>();
			GameObject blocker = Go("Blocker");
			trigger.AddComponent<RemoveCutscenePlayTrigger>().m_objectsToDisable = new[] { blocker };
			Host.Step();
			trigger.SendMessage("RemoveTrigger");
			Host.Step();
			Assert.Null(trigger.GetComponent<SequenceTrigger>());
			Assert.False(blocker.activeSelf);

			// In a cutscene the character falls as gravity has him, whatever the frame rate: from 3 up, 0.47 in 0.3 s.
			GameObject zak = new GameObject("Zak", typeof(Animator), typeof(CharacterController), typeof(PlayerCutsceneController));
			zak.transform.position = new Vector3(0f, 3f, 0f);
			Host.RunFor(0.3f);
			Assert.Equal(2.53f, zak.transform.position.y, 0.02f);
		}

		[Fact]
		public void J39_Audio()
		{
			AudioManager audio = GameManager.Instance.AudioManager;
			GameObject bee = Go("Bee");
			bee.transform.position = new Vector3(3f, 1f, 0f);
			AudioManager.AudioSourceElementMap buzz = audio.Play("Bee", "Flying", Vector3.zero, bee.transform);
			Assert.True(buzz.m_available);
			Assert.Equal("Flying", buzz.m_audioElement.Name);
			Assert.True(buzz.m_audioElement.Looping);
			Assert.Equal(bee.transform.position, buzz.m_audioSource.transform.position);
			// It lasts and follows the bee as it flies.
			bee.transform.position = new Vector3(5f, 2f, 0f);
			Host.Step(2);
			Assert.True(buzz.m_audioSource.audio.isPlaying);
			Assert.Equal(bee.transform.position, buzz.m_audioSource.transform.position);
			// An unknown category falls back to the default one.
			Assert.Equal("Bug Splatter", audio.Play("Spider", "Bug Splatter", Vector3.zero).m_audioElement.Name);

			// A stopped source is released.
			audio.Stop(buzz);
			Host.Step();
			Assert.False(buzz.m_available);

			audio.SetCategoryVolume("soundfx", 0.5f);
			Assert.Equal(0.5f, audio.SFXVolume);
			// Sound effects dimmed over time play quieter, the ones playing too.
			AudioManager.AudioSourceElementMap again = audio.Play("Bee", "Flying", Vector3.zero, bee.transform);
			audio.SetDimmingOverTime("soundfx", 0.5f, 0.5f);
			Host.RunFor(1f);
			Assert.Equal(0.25f, audio.SFXVolume);
			Assert.Equal(again.m_audioElement.Volume * 0.25f, again.m_audioSource.audio.volume, 3);
			audio.Stop(again);
			audio.SetDimmingOverTime("soundfx", 1f, 0.1f);
			// A category met first when its volume is set or dimmed takes it.
			audio.SetCategoryVolume("Voice", 0.4f);
			audio.SetDimmingOverTime("Ambience", 0.5f, 0.1f);
			Host.RunFor(0.5f);
			Assert.Equal(0.4f, audio.GetCategoryVolume("Voice", true));
			Assert.Equal(0.5f, audio.GetCategoryVolume("Ambience", true));

			// Music dims while a voice sequence plays and comes back after it.
			GameObject music = new GameObject("Music", typeof(AudioSource));
			music.AddComponent<AudioManagerExternalSound>().Category = "Music";
			USSequencer voice = Make<USSequencer>("Voice");
			voice.Duration = 2f;
			AutoPlaySequence autoPlay = Make<AutoPlaySequence>();
			autoPlay.sequence = voice;
			autoPlay.delay = 0f;
			autoPlay.dimMusic = true;
			Host.RunFor(1f);
			Assert.Equal(0.3f, music.audio.volume, 3);
			// Music that starts while dimmed starts at the dimmed volume.
			GameObject lateMusic = new GameObject("Late Music", typeof(AudioSource));
			lateMusic.AddComponent<AudioManagerExternalSound>().Category = "Music";
			Host.Step();
			Assert.Equal(0.3f, lateMusic.audio.volume, 3);
			Host.RunFor(2f);
			Assert.Equal(1f, music.audio.volume, 3);

			// A level load while a pooled sound plays takes its source away cleanly.
			audio.Play("Bee", "Flying", Vector3.zero);
			Application.LoadLevel("Main Menu");
			Host.Step();

			GameManager.Instance.Pause();
			Assert.True(AudioListener.pause);
		}
	}
}
