/*
 * Tests the game's start-up and achievement code by driving scenes through a host that steps time
 * and resets. A splash scene sets up achievements and then loads the next level. Achievements are
 * awarded through Steam stats, and their progress is also kept in PlayerPrefs. A language chooser
 * switches localization, and labels follow it. Host.Reset stands for quitting and restarting, so
 * anything expected to survive it must be stored.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartAndAchievementTests : Scene
	{
		/// <summary>
		/// Reads the achieved percentage that Steam stats hold for an achievement; these tests
		/// treat 100 as awarded and 0 as not.
		/// </summary>
		static float Awarded(string id) { return Steamworks.SteamInterface.Stats.GetAchievementAchievedPercent(id).sender; }

		[Fact]
		public void J01_SplashInitialisesAchievementsAndLoadsItsNextScene()
		{
			Splash_01 splash = Make<Splash_01>("Splash");
			splash.sceneToLoadName = "Main Menu";
			Host.Step();
			Assert.Equal(4, AchievementController.Instance.m_achievements.Length);
			Host.RunFor(2.9f);
			Assert.Equal("Splash", Application.loadedLevelName);
			// Together with the 2.9 seconds above, this pins the level load to between 2.9 and 3.1
			// seconds of running.
			Host.RunFor(0.2f);
			Assert.Equal("Main Menu", Application.loadedLevelName);
			// the controller is kept across the level load; the splash is not
			Assert.NotNull(Object.FindObjectOfType(typeof(AchievementController)));
			Assert.False(splash);

			// The start, told a scene that is not in the build, says that no level was loaded.
			TextWriter console = System.Console.Out;
			StringWriter output = new StringWriter();
			System.Console.SetOut(output);
			System.Reflection.Assembly.Load("Example").EntryPoint.Invoke(null, new object[] { new[] { "No Such Scene" } });
			// The console is restored before asserting, so a failed check does not leave later
			// output captured.
			System.Console.SetOut(console);
			Assert.Contains("No level was loaded", output.ToString());
		}

		[Fact]
		public void J40_AwardAchievementSetsItThroughSteamAndKeepsProgressLocally()
		{
			AchievementController.Instance.Initialise(true);
			Make<AwardAchievement>().m_achievementName = "going_for_gold";
			Host.Step();
			Assert.Equal(100f, Awarded("going_for_gold"));
			// The progress kept locally is still there after the game quits and starts again.
			Make<ExitGameButtonAction>().SendMessage("OnClick");
			Host.Reset();
			Assert.Equal(100f, PlayerPrefs.GetFloat("going_for_gold"));
			// Awarding going_for_gold must not award any other achievement.
			Assert.Equal(0f, Awarded("fully_loaded"));
		}

		[Fact]
		public void J40_ProgressKeptLocallyIsAwardedAgainOnInitialise()
		{
			PlayerPrefs.SetFloat("suits_you_sir", 100f);
			PlayerPrefs.SetFloat("fully_loaded", 50f);
			AchievementController.Instance.Initialise(true);
			Assert.Equal(100f, Awarded("suits_you_sir"));
			// Only stored progress of 100 is awarded again, so 50 leaves fully_loaded unawarded.
			Assert.Equal(0f, Awarded("fully_loaded"));
		}

		[Fact]
		public void J40_PartialProgressAndUnknownNamesAwardNothing()
		{
			AchievementController ach = AchievementController.Instance;
			ach.Initialise(true);
			ach.ReportAchievementProgress("suits_you_sir", 40f);
			ach.SetAchievement("no_such_achievement");
			Assert.Equal(0f, Awarded("suits_you_sir"));
			// The partial 40 is still stored locally, so later progress can build on it.
			Assert.Equal(40f, PlayerPrefs.GetFloat("suits_you_sir"));
			Assert.False(PlayerPrefs.HasKey("no_such_achievement"));
		}

		[Fact]
		public void J06_ChangeLanguageSwitchesLocalizationAndLabelsFollow()
		{
			GameObject labelObject = new GameObject("Label");
			UILabel label = labelObject.AddComponent<UILabel>();
			labelObject.AddComponent<UILocalize>().key = "XOfY";
			ChangeLanguageJD chooser = Make<ChangeLanguageJD>("Language");
			chooser.m_languageFileMappings = new[]
			{
				new ChangeLanguageJD.LanguageMapping { language = "English", languageFile = "English" },
				new ChangeLanguageJD.LanguageMapping { language = "French", languageFile = "French" },
			};
			Host.Step();
			// With the first mapping active, the XOfY key gives the English text.
			Assert.Equal("of", label.text);

			chooser.SendMessage("OnSelectionChange", "French");
			Assert.Equal("French", Localization.instance.currentLanguage);
			Assert.Equal("sur", label.text);

			// A language that has no mapping leaves the current language as it was.
			chooser.SendMessage("OnSelectionChange", "Unknown");
			Assert.Equal("French", Localization.instance.currentLanguage);
			// The chosen language is kept after the game quits and starts again.
			Make<ExitGameButtonAction>().SendMessage("OnClick");
			Host.Reset();
			Assert.Equal("French", Localization.instance.currentLanguage);
		}
	}
}
