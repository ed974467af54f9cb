/*
 * Tests that drive profile slots, menu buttons, debug tools, settings and touch input through a
 * stepped host. Each test builds its objects with Make, Go, Mat and Text, wires their fields by
 * hand, then advances frames with Host.Step and asserts on PlayerProfile, GameManager and
 * Application. Host.Reset stands in for a restart, so a value that still reads back after it must
 * have reached the profile store. Tests change shared statics such as the platform, the current
 * profile and the loaded level, and Dispose puts the platform back.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Save slots and the profile store, the menus' buttons, debug tools, settings and the touch controls.
	public class ProfileAndMenuTests : Scene
	{
		/// <summary>
		/// J26 switches the platform to Android to get touch controls; resetting it here keeps
		/// later tests from running with the Android code paths.
		/// </summary>
		public override void Dispose()
		{
			Application.platform = RuntimePlatform.WindowsPlayer;
			base.Dispose();
		}

		/// <summary>
		/// Builds a bare object with a chosen active state, so a test can start a panel hidden and
		/// then assert that a click shows it.
		/// </summary>
		static GameObject Go(string name, bool active = true)
		{
			GameObject go = new GameObject(name);
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// Each material is named after the slot it stands for, and tests compare by reference with
		/// Assert.Same, so only the material instance matters.
		/// </summary>
		static Material Mat(string name) { return new Material(Shader.Find("Diffuse")) { name = name }; }

		/// <summary>
		/// The object also gets a UILabel because UILocalize is added alongside one; tests read
		/// back the localisation key that a button writes.
		/// </summary>
		static UILocalize Text(string name)
		{
			GameObject go = new GameObject(name, typeof(UILabel));
			return go.AddComponent<UILocalize>();
		}

		[Fact]
		public void J02_SaveSlots()
		{
			// Player1 is saved with swatter level 2 before switching back to Player0. Choosing
			// slot 1 later must therefore load that level from the store and not carry over
			// Player0's data.
			PlayerProfile.SwitchProfile("Player1");
			new PlayerInfo { SwatterLevel = 2 }.Save();
			PlayerProfile.SwitchProfile("Player0");

			Material[] slots = { Mat("Player0"), Mat("Player1"), Mat("Player2") };
			SwapPlayerSelectionMaterials materials = Make<SwapPlayerSelectionMaterials>("Menu Zak");
			materials.m_playerMaterials = slots;
			materials.m_renderers = new[] { materials.gameObject.AddComponent<Renderer>() };
			PlayerSelectIdles idles = materials.gameObject.AddComponent<PlayerSelectIdles>();
			idles.m_animator = materials.gameObject.AddComponent<Animator>();
			GameObject[] triangles = { Go("Triangle 1"), Go("Triangle 2"), Go("Triangle 3") };
			CurrentPlayerTracker[] buttons = new CurrentPlayerTracker[3];
			for (int i = 0; i < 3; i++)
			{
				buttons[i] = Make<CurrentPlayerTracker>("Slot " + i);
				buttons[i].playerNumber = "Player" + i;
				buttons[i].Player1_Triangle = triangles[0];
				buttons[i].Player2_Triangle = triangles[1];
				buttons[i].Player3_Triangle = triangles[2];
				buttons[i].materialScript = materials;
				buttons[i].m_playerIdlesScript = idles;
			}
			// After one frame the slot matching the current profile, Player0, shows the first
			// triangle and holds the UI selection.
			Host.Step();
			Assert.True(triangles[0].activeSelf);
			Assert.False(triangles[1].activeSelf);
			Assert.Same(buttons[0].gameObject, UICamera.selectedObject);

			// Clicking slot 1 switches the profile, moves the triangle, puts slots[1] on the menu
			// renderer and sets the animator's SpecialIdle to the value the assertion expects.
			buttons[1].SendMessage("OnClick");
			Assert.Equal("Player1", PlayerProfile.CurrentPlayer);
			Assert.False(triangles[0].activeSelf);
			Assert.True(triangles[1].activeSelf);
			Assert.Same(slots[1], materials.m_renderers[0].sharedMaterial);
			Assert.Equal(2, idles.m_animator.GetInteger("SpecialIdle"));

			// Accept loads the named menu on the next frame. The GameManager's PlayerInfo then
			// reads 2, the level saved for Player1 at the start.
			PlayerSelectAcceptButtonAction accept = Make<PlayerSelectAcceptButtonAction>("Accept");
			accept.mainMenuName = "Main Menu";
			accept.SendMessage("OnClick");
			Host.Step();
			Assert.Equal("Main Menu", Application.loadedLevelName);
			Assert.Equal(2, GameManager.Instance.PlayerInfo.SwatterLevel);
		}

		[Fact]
		public void J03_DeleteProfile()
		{
			// Player2 gets 40 eggs and zapper level 2, and Player0 gets 7 eggs. The Player0 value
			// is a witness that deleting one slot leaves the others alone.
			PlayerProfile.SwitchProfile("Player2");
			PlayerProfile.SetValue("BugEggs", 40);
			GameManager.Instance.PlayerInfo.ZapperLevel = 2;
			GameManager.Instance.PlayerInfo.Save();
			PlayerProfile.SwitchProfile("Player0");
			PlayerProfile.SetValue("BugEggs", 7);
			// Player2 is made current again because the delete buttons act on the current slot.
			PlayerProfile.SwitchProfile("Player2");

			GameObject dialog = Go("Delete Dialog", false), main = Go("Main Panel"), background = Go("Character BG");
			DeletePlayerButton delete = Make<DeletePlayerButton>("Delete");
			delete.deletePlayerPanel = dialog;
			delete.MainPanel = main;
			delete.CharacterPanelBG = background;
			delete.PlayerPromptText = Text("Prompt");
			delete.YesButtonText = Text("Yes Text");
			delete.NoButtonText = Text("No Text");
			DeletePlayerNo no = Make<DeletePlayerNo>("No");
			no.deletePlayerPanel = dialog;
			no.MainPanel = main;
			no.CharacterPanelBG = background;
			DeletePlayerYes yes = Make<DeletePlayerYes>("Yes");
			yes.deletePlayerPanel = dialog;
			yes.MainPanel = main;
			yes.CharacterPanelBG = background;
			yes.LevelTitleGO = new GameObject[0];
			yes.PlayerMaterials = new[] { Mat("Player0"), Mat("Player1"), Mat("Player2") };
			yes.ZakMaterials = new[] { Mat("Zak") };
			// After deletion these textures are expected on the deleted slot's material and on the
			// Zak material. Player0's material keeps no texture.
			Texture2D diffuse = new Texture2D(4, 4), specular = new Texture2D(4, 4);
			yes.PlayerDefaultTextures = new Texture[] { diffuse, specular };
			Host.Step();

			delete.SendMessage("OnClick");
			// For slot Player2 the prompt key ends in 3, one more than the slot's digit.
			Assert.Equal("DeletePlayer3", delete.PlayerPromptText.key);
			Assert.True(dialog.activeSelf);
			Assert.False(main.activeSelf);
			// No only closes the dialog, so the 40 eggs are still there.
			no.SendMessage("OnClick");
			Assert.False(dialog.activeSelf);
			Assert.True(main.activeSelf);
			Assert.Equal(40, (int)PlayerProfile.GetValue("BugEggs", 0));

			// Second round: Yes clears the slot's profile values and its PlayerInfo, and restores
			// the panels.
			delete.SendMessage("OnClick");
			yes.SendMessage("OnClick");
			Assert.False(dialog.activeSelf);
			Assert.True(main.activeSelf);
			Assert.Equal(0, (int)PlayerProfile.GetValue("BugEggs", 0));
			Assert.Equal(0, GameManager.Instance.PlayerInfo.ZapperLevel);
			Assert.Same(diffuse, yes.PlayerMaterials[2].GetTexture("_Diffuse"));
			Assert.Same(specular, yes.ZakMaterials[0].GetTexture("_Specular"));
			Assert.Null(yes.PlayerMaterials[0].GetTexture("_Diffuse"));

			// The deletion stays after a restart; the other slots keep their values.
			Host.Reset();
			// A fresh PlayerInfo after the reset still reads zapper level 0, so the cleared value
			// was stored.
			Assert.Equal(0, new PlayerInfo().ZapperLevel);
			PlayerProfile.SwitchProfile("Player0");
			Assert.Equal(7, (int)PlayerProfile.GetValue("BugEggs", 0));
		}

		[Fact]
		public void J04_ProfileStore()
		{
			// One value of each kind (int, bool, float and string) is set and saved. BugEggs is
			// set after the save, so the reset below loses it and it reads 0.
			PlayerProfile.SwitchProfile("Player1");
			PlayerProfile.SetValue("Furthest Level", 12);
			PlayerProfile.SetValue("unlocked_all", true);
			PlayerProfile.SetValue("Level1_Publish/BestTime", 61.25f);
			PlayerProfile.SetValue("LevelLastPlayed", "Level2_Publish");
			PlayerProfile.Save();
			PlayerProfile.SetValue("BugEggs", 5);

			Host.Reset();
			// The current profile itself survives a restart.
			Assert.Equal("Player1", PlayerProfile.CurrentPlayer);
			Assert.Equal(12, PlayerProfile.GetValue("Furthest Level", 0));
			Assert.Equal(true, PlayerProfile.GetValue("unlocked_all", false));
			Assert.Equal(61.25f, PlayerProfile.GetValue("Level1_Publish/BestTime", 0f));
			Assert.Equal("Level2_Publish", PlayerProfile.GetValue("LevelLastPlayed", ""));
			Assert.Equal(0, PlayerProfile.GetValue("BugEggs", 0));
			// A value set and not saved is kept when the game quits.
			PlayerProfile.SetValue("BugEggs", 5);
			Make<ExitGameButtonAction>().SendMessage("OnClick");
			Host.Reset();
			Assert.Equal(5, PlayerProfile.GetValue("BugEggs", 0));

			// unlocked_all was only set on Player1, so Player0 still gets the default.
			PlayerProfile.SwitchProfile("Player0");
			Assert.Equal(false, PlayerProfile.GetValue("unlocked_all", false));
		}

		[Fact]
		public void Profile_UnknownKeyGivesItsDefault()
		{
			// A new profile has no furthest level: the cutscene keeps it unset below the default 11.
			Application.LoadLevel("Intro");
			Host.Step();
			Make<CutsceneLatestLevelUpdate>();
			Host.Step();
			// The cutscene writes 8 as the next level to load but leaves Furthest Level unset.
			// GetValue hands back whatever default is passed for a missing key, null included.
			Assert.Equal(8, PlayerProfile.GetValue("LevelNextToLoad", 0));
			Assert.Equal(11, PlayerProfile.GetValue("Furthest Level", 11));
			Assert.Null(PlayerProfile.GetValue("Furthest Level", null));
			Assert.Equal("none", PlayerProfile.GetValue("LevelLastPlayed", "none"));
		}

		[Fact]
		public void J05_MenuButtons()
		{
			FliesButtonAction flies = Make<FliesButtonAction>();
			flies.FliesSceneName = "Theatre";
			// The step lets the button start before the click; the scene change only shows after
			// the following step.
			Host.Step();
			flies.SendMessage("OnClick");
			Host.Step();
			Assert.Equal("Theatre", Application.loadedLevelName);

			// Pausing first shows that the level select button resumes play right away, with state
			// Play and time scale 1. This happens before the load finishes on the next frame.
			GameManager.Instance.Pause();
			UIMenuLevelSelect levelSelect = Make<UIMenuLevelSelect>();
			levelSelect.levelSelectSceneName = "Level Select";
			levelSelect.SendMessage("OnClick");
			Assert.Equal(GameManager.GameState.Play, GameManager.Instance.State);
			Assert.Equal(1f, Time.timeScale);
			Host.Step();
			Assert.Equal("Level Select", Application.loadedLevelName);

			E3MenuScriptForV2 e3 = Make<E3MenuScriptForV2>();
			e3.levelName = "Weapon Shop";
			e3.btnTexture = new Texture2D(400, 160);
			// The click rectangle starts at 40% of the screen width and 45% of its height and is
			// the texture's size. Two frames pass before the loaded level name changes.
			GUI.Click(new Rect(0.4f * Screen.width, 0.45f * Screen.height, 400, 160));
			Host.Step();
			Host.Step();
			Assert.Equal("Weapon Shop", Application.loadedLevelName);

			// The A button goes on to the next scene in the build order, Start to the one named.
			LoadNextLevelAButtonJD aButton = Make<LoadNextLevelAButtonJD>();
			aButton.LevelName = "";
			Host.Step();
			// Jump is held for two frames and then released, and the load is only asserted after
			// the frame with the release.
			Input.SetButton("Jump", true);
			Host.Step(2);
			Input.SetButton("Jump", false);
			Host.Step();
			Assert.Equal("Level Hub", Application.loadedLevelName);
			LoadNextLevelStartButtonJD startButton = Make<LoadNextLevelStartButtonJD>();
			startButton.LevelName = "Credits";
			Host.Step();
			Input.SetButton("Pause", true);
			Host.Step(2);
			Assert.Equal("Credits", Application.loadedLevelName);

			// ConfirmQuit starts active; clicking quit requests a quit and hides it.
			GameObject confirm = Go("ConfirmQuit");
			QuitButtonController quit = Make<QuitButtonController>();
			Host.Step();
			quit.SendMessage("OnClick");
			Assert.True(Application.quitRequested);
			Assert.False(confirm.activeSelf);
			// After a reset, the exit button is checked on its own for a quit request.
			Host.Reset();
			Make<ExitGameButtonAction>().SendMessage("OnClick");
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void J08_LegacyLevelSelect()
		{
			GameObject cam = Go("Main Camera");
			// The camera is tagged MainCamera and the icon's 2×2 collider sits on the screen
			// centre ten units in front. A touch that begins at the centre and then lifts picks
			// that icon.
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			Make<LevelSelect>();
			LevelIcon icon = Make<LevelIcon>("Level 2 Icon");
			icon.m_level = "Level2_Publish";
			icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
			icon.transform.position = new Vector3(0, 0, 10);
			Host.Step();

			Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Began });
			Host.Step();
			Input.SetTouches();
			Host.Step();
			Assert.Equal("Level2_Publish", Application.loadedLevelName);
			// The GameManager's level index follows the level that was loaded.
			Assert.Equal(Application.loadedLevel, GameManager.Instance.LevelIndex);
		}

		[Fact]
		public void J11_FlyTrophies()
		{
			// Fly Boss 1 is unlocked, so its inactive trophy is shown, while Fly 2's trophy starts
			// active and is hidden.
			PlayerProfile.SetValue("Fly Boss 1", true);
			FliesUnlockVisibility trophies = Make<FliesUnlockVisibility>();
			trophies.m_flies = new[]
			{
				new FliesUnlockVisibility.FlyInfo { m_flyName = "Fly Boss 1", m_fly = Go("Fly 1", false) },
				new FliesUnlockVisibility.FlyInfo { m_flyName = "Fly Boss 2", m_fly = Go("Fly 2") }
			};
			Host.Step();
			Assert.True(trophies.m_flies[0].m_fly.activeSelf);
			Assert.False(trophies.m_flies[1].m_fly.activeSelf);

			// With unlocked_all set, a second component shows Fly 2 even though its own key was
			// never set.
			PlayerProfile.SetValue("unlocked_all", true);
			FliesUnlockVisibility all = Make<FliesUnlockVisibility>();
			all.m_flies = new[] { new FliesUnlockVisibility.FlyInfo { m_flyName = "Fly Boss 2", m_fly = trophies.m_flies[1].m_fly } };
			Host.Step();
			Assert.True(trophies.m_flies[1].m_fly.activeSelf);
		}

		[Fact]
		public void J12_DebugTools()
		{
			DebugUIToggle debug = Make<DebugUIToggle>();
			GameObject panel = Go("Buttons");
			panel.transform.parent = debug.transform;
			Host.Step();
			// U is pressed for one frame and then released. The frame at 285 sees it up, so the
			// next press counts as a new one and toggles the panel back on.
			Input.SetKey(KeyCode.U, true);
			Host.Step();
			Input.SetKey(KeyCode.U, false);
			Assert.False(panel.activeSelf);
			Host.Step();
			Input.SetKey(KeyCode.U, true);
			Host.Step();
			Assert.True(panel.activeSelf);

			debug.m_showDebugButtons = true;
			// The debug buttons give 100 eggs, and Unlock All also sets Furthest Level to 45.
			// Reset Game clears both but marks the new-game animation as seen.
			GUI.Click("Add Eggs");
			GUI.Click("Unlock All");
			Host.Step();
			Assert.Equal(100, PlayerProfile.GetValue("BugEggs", 0));
			Assert.Equal(true, PlayerProfile.GetValue("unlocked_all", false));
			Assert.Equal(45, PlayerProfile.GetValue("Furthest Level", 0));
			GUI.Click("Reset Game");
			Host.Step();
			Assert.Equal(0, PlayerProfile.GetValue("BugEggs", 0));
			Assert.Equal(false, PlayerProfile.GetValue("unlocked_all", false));
			Assert.Equal(true, PlayerProfile.GetValue("Start New Game Animation/Seen", false));

			// The level inputs take text, parse it and write the number to the current PlayerInfo.
			Make<InputSwatterLevel>().SendMessage("OnSubmit", "2");
			Make<InputZapperLevel>().SendMessage("OnSubmit", "1");
			Assert.Equal(2, GameManager.Instance.PlayerInfo.SwatterLevel);
			Assert.Equal(1, GameManager.Instance.PlayerInfo.ZapperLevel);
		}

		[Fact]
		public void J14_Settings()
		{
			Make<QualityOverrides>();
			// a camera kept across the load, with the effects a non-Shield build drops when a level loads
			GameObject cam = new GameObject("Camera");
			Bloom bloom = cam.AddComponent<Bloom>();
			FastBloom fastBloom = cam.AddComponent<FastBloom>();
			Object.DontDestroyOnLoad(cam);
			AmbientLightAdjuster ambient = Make<AmbientLightAdjuster>();
			ambient.ambientLightColor = new Color(0.1f, 0.2f, 0.3f, 1f);
			// After one frame a GameManager exists and the adjuster has pushed its colour into
			// RenderSettings.
			Host.Step();
			Assert.NotNull(GameManager.Instance);
			Assert.Equal(ambient.ambientLightColor, RenderSettings.ambientLight);
			Application.LoadLevel("Main Menu");
			Host.Step(2);
			Assert.Equal(0, QualitySettings.GetQualityLevel());
			// Unity's == overload reports a destroyed component as null, so these assertions show
			// that loading a level removed both bloom effects.
			Assert.True(bloom == null);
			Assert.True(fastBloom == null);
		}

		[Fact]
		public void J26_TouchControls()
		{
			// On Android, CreatePlayer gives the player a TouchControlHandler, which the assertion
			// checks before any touch.
			Application.platform = RuntimePlatform.Android;
			GameObject cam = Go("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<SideScrollerCamera>();
			GameManager gm = GameManager.Instance;
			Make<LevelOverlay>();
			gm.CreatePlayer(Vector3.zero, PlayerStateManager.PlayerType.Platformer, CharacterType.Zak);
			Assert.NotNull(gm.PlayerObject.GetComponent<TouchControlHandler>());
			Host.Step(2);

			// Left thumb down at x 200, right thumb on the jump button (bottom right, 256 pixels a side).
			Input.SetTouches(
				new Touch { fingerId = 3, position = new Vector2(200, 300), phase = TouchPhase.Began },
				new Touch { fingerId = 4, position = new Vector2(1150, 100), phase = TouchPhase.Began });
			Host.Step();
			// These two touches register jump and pause together, but not swat.
			Assert.True(gm.InputManager.JumpPressed);
			Assert.False(gm.InputManager.SwatPressed);
			Assert.True(gm.InputManager.PausePressed);

			// A drag of 40 pixels is half of the 80-pixel limit (less the dead zone).
			Input.SetTouches(
				new Touch { fingerId = 3, position = new Vector2(240, 300), phase = TouchPhase.Moved },
				new Touch { fingerId = 4, position = new Vector2(1150, 100), phase = TouchPhase.Stationary });
			Host.Step();
			Assert.Equal(0.5f, gm.InputManager.Horizontal, 2);
			Assert.Equal(0f, gm.InputManager.Vertical, 2);
			Assert.True(gm.InputManager.JumpPressed);

			// Only the jump finger is reported, as ended. With finger 3 gone, horizontal goes to 0
			// and jump is released.
			Input.SetTouches(new Touch { fingerId = 4, position = new Vector2(1150, 100), phase = TouchPhase.Ended });
			Host.Step();
			Assert.Equal(0f, gm.InputManager.Horizontal);
			Assert.False(gm.InputManager.JumpPressed);
			// With the movement finger up, the handler reports no drag either.
			bool jump = false, swat = false, fire = false, skip = false;
			// The drag values start at 1 so the call below must overwrite them with zero.
			float dragVertical = 1f, dragHorizontal = 1f;
			gm.PlayerObject.GetComponent<TouchControlHandler>().ProcessTouchEvents(ref jump, ref swat, ref fire, ref skip, ref dragVertical, ref dragHorizontal);
			Assert.Equal(Vector2.zero, new Vector2(dragHorizontal, dragVertical));
			// With no touches left, pause is no longer pressed.
			Input.SetTouches();
			Host.Step();
			Assert.False(gm.InputManager.PausePressed);
		}
	}
}
