/*
 * Runs the platformer player, the weapon shop, the suit menu and the secret crates through
 * scripted frames, and checks the results. Each test builds the objects it needs with small
 * factory helpers and drives Input. It advances time with Host.Step or Host.RunFor, then asserts
 * on animator parameters, transforms, PlayerProfile values and UI state. Level loads a scene and
 * lets a caller's build action add geometry before the player start exists, then returns the
 * player held by GameManager. Shop wires a full weapon panel whose buttons send their messages
 * back to the WeaponUIManager on its root.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The platformer player (made by PlayerStart from the Player prefab), the weapon shop, the suit menu
	// and the secret crates.
	public class PlayerAndShopTests : Scene
	{
		// A platformer scene: the camera, the ground, what build adds and the player start; returns the player.
		static GameObject Level(string scene = "Level2_Publish", System.Action build = null)
		{
			// The manager is fetched before the load, and its PlayerObject is what the method
			// returns at the end.
			GameManager gm = GameManager.Instance;
			Application.LoadLevel(scene);
			// In Unity a load started with Application.LoadLevel completes on the following frame,
			// so this step comes first and the objects built afterwards belong to the loaded
			// level.
			Host.Step();
			// Build runs before the player start exists, so walls and triggers are already there
			// when the player appears.
			if (build != null) build();
			new GameObject("Main Camera", typeof(Camera), typeof(SideScrollerCamera)).tag = "MainCamera";
			// Centre y -0.5 with height 1 puts the top face at y 0, which is why the tests expect
			// a standing player at y 0. The width 100 spans x -50 to 50.
			Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 4), "Terrain");
			// The start is created last, and the step after it is what makes the player available
			// as PlayerObject.
			new GameObject("Player Start", typeof(PlayerStart));
			Host.Step();
			return gm.PlayerObject;
		}

		/// <summary>
		/// Makes an object that has only a BoxCollider on the named layer. With trigger true it
		/// becomes an overlap volume instead of solid ground.
		/// </summary>
		static GameObject Box(string name, Vector3 center, Vector3 size, string layer, bool trigger = false)
		{
			GameObject go = new GameObject(name);
			go.layer = LayerMask.NameToLayer(layer);
			go.transform.position = center;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return go;
		}

		/// <summary>
		/// A unit box on the Enemy layer. The tests read HealthValue against hitPoints, for example
		/// 5 before a hit and 5 - 3 after a Mark III swat.
		/// </summary>
		static Health Enemy(Vector3 at, int hitPoints)
		{
			Health health = Box("Bug", at, Vector3.one, "Enemy").AddComponent<Health>();
			health.MaxHealth = hitPoints;
			return health;
		}

		/// <summary>
		/// Passing active false lets a test add components and set fields before they are
		/// activated. In Unity, inactive objects do not run Awake or OnEnable until
		/// SetActive(true).
		/// </summary>
		static GameObject Go(string name, bool active = true)
		{
			GameObject go = new GameObject(name);
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// Transform.Find with a plain name searches only direct children. A missing child makes
		/// this throw, which fails the test.
		/// </summary>
		static bool Shown(GameObject player, string child) { return player.transform.Find(child).gameObject.activeSelf; }

		[Fact]
		public void J15_LevelStart()
		{
			GameObject player = Level();
			// Half a second lets the player spawn and settle on the ground before the checks.
			Host.RunFor(0.5f);

			Assert.Equal("Player", player.tag);
			Assert.Equal(0f, player.transform.position.y, 2);
			Assert.Equal(DirectionUtil.DIRECTION.RIGHT, DirectionUtil.DetectDirection(player));
			Assert.True(GameManager.Instance.m_guiCamera.activeSelf);
			Assert.Equal(HUDManager.HUDState.Platformer, GameManager.Instance.HUDManager.HudState);
			// Starting the level records its name under LevelLastPlayed in the profile.
			Assert.Equal("Level2_Publish", PlayerProfile.GetValue("LevelLastPlayed", ""));

			// Left standing with a single idle of his own, he plays it each time his idle comes round.
			PlayerPlatformerController ppc = player.GetComponent<PlayerPlatformerController>();
			// The idle timings are shortened to 0.2 s, so within the 1 s run the idle switch comes
			// round at least once.
			ppc.m_normalIdleCount = 1;
			ppc.m_secondsToIdleSwitch = 0.2f;
			ppc.m_pauseTimeBeforeNextIdle = 0.2f;
			ppc.m_secondsToSpecialIdleSwitch = -1;
			// Forcing the Idle state starts the idle timers from a known state.
			player.GetComponent<Animator>().Play("Base Layer.Idle");
			Host.RunFor(1.0f);
			// OtherIdles holds 1, the one normal idle allowed by m_normalIdleCount.
			Assert.Equal(1, player.GetComponent<Animator>().GetInteger("OtherIdles"));
		}

		[Fact]
		public void J16_PlayerMovement()
		{
			// A wall right of the start, its top 4 up, under a high ceiling; a trigger at the start
			// turns the player left.
			GameObject player = Level("Level2_Publish", () =>
			{
				// Centre x 1.25 with width 1.5 spans x 0.5 to 2.0. Height 4 from y 0 puts the
				// ledge at y 4.
				Box("Wall", new Vector3(1.25f, 2, 0), new Vector3(1.5f, 4, 2), "Terrain");
				// The ceiling at y 20 is far above, so it cannot block the ledge grab.
				Box("Ceiling", new Vector3(0, 20, 0), new Vector3(20, 1, 4), "Terrain");
				// This 1x1 trigger at (0, 1) overlaps the player where he spawns, so he starts
				// inside it.
				Box("Face Left", new Vector3(0, 1, 0), Vector3.one, "Default", true).AddComponent<ForceWalkDirectionLeftRightJD>().Left = true;
			});
			PlayerPlatformerController ppc = player.GetComponent<PlayerPlatformerController>();
			Animator animator = player.GetComponent<Animator>();
			animator.Play("Base Layer.Idle");
			// One step inside the trigger is enough to set his facing to left.
			Host.Step();
			Assert.Equal(DirectionUtil.DIRECTION.LEFT, ppc.m_direction);

			// Walking right turns him round and runs the walk up to full speed.
			Input.SetAxis("Horizontal", 1);
			Host.RunFor(0.7f);
			// Speed is compared to two decimal places, so 0.7 s must bring the walk to full speed.
			Assert.Equal(1f, animator.GetFloat("Speed"), 2);
			Assert.Equal(DirectionUtil.DIRECTION.RIGHT, ppc.m_direction);
			Input.SetAxis("Horizontal", 0);
			// Released for 0.6 s so he stands before the jump.
			Host.RunFor(0.6f);

			// Jump, then jump again in the air: the jetpack fires for the double jump.
			Input.SetButton("Jump", true);
			Host.RunFor(0.4f);
			float firstJump = player.transform.position.y;
			// Held for 0.4 s, the jump passes the single-jump maximum, because he keeps coasting
			// upward after reaching it.
			Assert.True(firstJump > ppc.m_singleJumpMaxHeight);
			Input.SetButton("Jump", false);
			// The button is released for one step so that the next press counts as a new press in
			// the air.
			Host.Step();
			Input.SetButton("Jump", true);
			// Two steps give the double jump time to show the Jetpack Burst child.
			Host.Step(2);
			Assert.True(Shown(player, "Jetpack Burst"));
			Input.SetButton("Jump", false);
			Host.RunFor(0.2f);
			Assert.True(player.transform.position.y > firstJump);

			// Falling past the wall's top edge, he grabs the ledge (the ceiling is far above his
			// head); up and jump climb it.
			Host.RunFor(1.5f);
			Assert.True(animator.GetBool("GrabLedge"));
			Assert.False(Shown(player, "Jetpack Burst"));
			Input.SetAxis("Vertical", 1);
			Input.SetButton("Jump", true);
			// Up held together with jump sets Climb within two steps.
			Host.Step(2);
			Assert.True(animator.GetBool("Climb"));
		}

		// Steps until the condition holds, at most the given seconds.
		static void Until(System.Func<bool> done, float seconds = 1.5f)
		{
			// The condition is checked before every step, so nothing is stepped if it already
			// holds. Time advances by Host.frameDeltaTime; a frame time of 0.02 would allow at
			// most 75 steps for 1.5 s. Running out of time does not fail here, so callers assert
			// afterwards.
			for (float t = 0; t < seconds && !done(); t += Host.frameDeltaTime) Host.Step();
		}

		[Fact]
		public void J16_WallSlideAndWallJump()
		{
			// This wall spans x 0.5 to 2.0 and y 0 to 8, too tall for any ledge to be reached.
			GameObject player = Level("Level2_Publish", () => Box("Wall", new Vector3(1.25f, 4, 0), new Vector3(1.5f, 8, 2), "Terrain"));
			PlayerPlatformerController ppc = player.GetComponent<PlayerPlatformerController>();
			Animator animator = player.GetComponent<Animator>();
			animator.Play("Base Layer.Idle");

			// A running jump at the tall wall: falling against it, facing it, he slides.
			Input.SetAxis("Horizontal", 1);
			Host.RunFor(0.6f);
			Input.SetButton("Jump", true);
			Host.RunFor(0.35f);
			Input.SetButton("Jump", false);
			// Waits up to 1.5 s for contact with the wall to raise WallSlide.
			Until(() => animator.GetBool("WallSlide"));
			Assert.True(animator.GetBool("WallSlide"));
			Vector3 onWall = player.transform.position;
			// A height above 1 shows that the slide happens in the air, not on the ground.
			Assert.True(onWall.y > 1);

			// Jump again: he springs off up and away from the wall, and faces away once the
			// wall-jump animation is over.
			Input.SetAxis("Horizontal", 0);
			Input.SetButton("Jump", true);
			Host.Step();
			Assert.True(animator.GetBool("Wall Jump"));
			Assert.False(animator.GetBool("WallSlide"));
			// The test puts the animator in the Wall Jump state itself, so the flag can clear once
			// that state plays out in the next 0.3 s.
			animator.Play("Base Layer.Wall Jump");
			Host.RunFor(0.3f);
			Assert.False(animator.GetBool("Wall Jump"));
			// He must end more than 2 units left of where he clung, and higher than that point.
			Assert.True(player.transform.position.x < onWall.x - 2);
			Assert.True(player.transform.position.y > onWall.y);
			// While the wall jump plays he still faces the wall. Only after Falling plays does his
			// facing flip to left.
			Assert.Equal(DirectionUtil.DIRECTION.RIGHT, ppc.m_direction);
			animator.Play("Base Layer.Falling");
			Host.Step(2);
			Assert.Equal(DirectionUtil.DIRECTION.LEFT, ppc.m_direction);
			Assert.Equal(DirectionUtil.DIRECTION.LEFT, DirectionUtil.DetectDirection(player));
		}

		[Fact]
		public void J16_CrouchZonesShrinkHimAndStopJumps()
		{
			// A crouch-only vent in the air ahead, then a tunnel on the ground.
			GameObject player = Level("Level2_Publish", () =>
			{
				// Centre (3, 3) with size 2x6 makes a trigger over x 2 to 4 and y 0 to 6, which he
				// passes through mid-jump.
				Box("Vent", new Vector3(3, 3, 0), new Vector3(2, 6, 4), "Default", true).AddComponent<CrouchTrigger>();
				// Centre (16, 0.5) with size 18x1 covers x 7 to 25 and y 0 to 1, where he lands.
				Box("Tunnel", new Vector3(16, 0.5f, 0), new Vector3(18, 1, 4), "Default", true).AddComponent<CrouchTrigger>();
			});
			CharacterController controller = player.GetComponent<CharacterController>();
			Animator animator = player.GetComponent<Animator>();
			animator.Play("Base Layer.Idle");

			Input.SetAxis("Horizontal", 1);
			Host.RunFor(0.6f);
			Input.SetButton("Jump", true);
			Host.RunFor(0.2f);
			Input.SetButton("Jump", false);
			Until(() => player.transform.position.x > 3);
			// Inside the vent, animator layer 5 is fully weighted and the controller height drops
			// from 2 to 1.
			Assert.Equal(1f, animator.GetLayerWeight(5));
			Assert.Equal(1f, controller.height);
			// Past x 5.5 he has left the vent, which ends at x 4, so the layer weight and height
			// must be restored.
			Until(() => player.transform.position.x > 5.5f);
			Assert.Equal(0f, animator.GetLayerWeight(5));
			Assert.Equal(2f, controller.height);

			// Landed in the tunnel he is crouched, and jump does nothing.
			Until(() => animator.GetBool("Grounded"), 2);
			Assert.Equal(1f, controller.height);
			Input.SetButton("Jump", true);
			Host.RunFor(0.3f);
			// y stays 0 to two decimals and Jump stays false, so the press is ignored while he is
			// crouched.
			Assert.Equal(0f, player.transform.position.y, 2);
			Assert.False(animator.GetBool("Jump"));
		}

		[Fact]
		public void J16_SkidTurnAndAForcedFacingOverhead()
		{
			GameObject player = Level("Level2_Publish", () =>
				Box("Face Right", new Vector3(2, 3, 0), new Vector3(8, 1, 4), "Default", true).AddComponent<ForceWalkDirectionLeftRightJD>());
			PlayerPlatformerController ppc = player.GetComponent<PlayerPlatformerController>();
			Animator animator = player.GetComponent<Animator>();
			animator.Play("Base Layer.Idle");

			// Reversing at full speed skids: he slides on while he turns to face left.
			Input.SetAxis("Horizontal", 1);
			Host.RunFor(0.6f);
			Input.SetAxis("Horizontal", -1);
			// One step after reversing at full speed is enough to raise Skid.
			Host.Step();
			Assert.True(animator.GetBool("Skid"));
			animator.Play("Base Layer.Skid");
			Host.RunFor(0.3f);
			Assert.False(animator.GetBool("Skid"));
			Assert.Equal(DirectionUtil.DIRECTION.LEFT, ppc.m_direction);
			Assert.Equal(DirectionUtil.DIRECTION.LEFT, DirectionUtil.DetectDirection(player));
			// Still right of x 1 after turning, so the skid carried him forward while he turned.
			Assert.True(player.transform.position.x > 1);

			// Jumping up into a face-right trigger turns him round in the air.
			animator.Play("Base Layer.Locomotion");
			Input.SetAxis("Horizontal", 0);
			Host.RunFor(0.5f);
			Input.SetButton("Jump", true);
			Until(() => player.transform.position.y > 1);
			// Once he is above y 1, two more steps let the overhead trigger take effect.
			Host.Step(2);
			Assert.Equal(DirectionUtil.DIRECTION.RIGHT, ppc.m_direction);
			Assert.Equal(DirectionUtil.DIRECTION.RIGHT, DirectionUtil.DetectDirection(player));
		}

		[Fact]
		public void J17_MeleeSwatterHitsWithItsMarkDamage()
		{
			GameObject player = Level();
			// A SwatterLevel of 2 shows the Swatter MK3 child, so levels count from 0 for Mark I.
			GameManager.Instance.PlayerInfo.SwatterLevel = 2;
			// The event is fired after the level is set, and the swat that follows shows the Mark
			// III model.
			new GameObject("Change Weapon").AddComponent<TurnOffBroomCharacterJD>().FireEvent();
			// At x 1.5 the bug is within reach of a swing made from the start.
			Health bug = Enemy(new Vector3(1.5f, 1, 0), 5);

			Input.SetButton("Swat", true);
			Host.Step();
			Animator animator = player.GetComponent<Animator>();
			Assert.True(animator.GetBool("Attack"));
			Assert.True(Shown(player, "Swatter MK3"));

			// The swing's animation opens the hit bounds.
			animator.SetFloat("AttackBoundsEnable", 1);
			Host.Step(3);
			// Mark III takes 3 points: 5 - 3 leaves 2.
			Assert.Equal(5 - 3, bug.HealthValue);
		}

		[Fact]
		public void J18_ZapperFiresAndRefills()
		{
			GameObject player = Level();
			// The hand holds the gun pointing down; the animator's IK pass turns it the way he faces.
			player.transform.Find("Zapper Beam").localRotation = Quaternion.Euler(90, 0, 0);
			// ZapperLevel 1 is Mark II. Because the bug accepts only Zapper_MK2 damage, any hurt
			// proves the zap counted as Mark II.
			GameManager.Instance.PlayerInfo.ZapperLevel = 1;
			// Only a Mark II zap can hurt this one.
			Health bug = Enemy(new Vector3(5, 1.2f, 0), 5);
			bug.m_allowDamageTypes = new[] { DamageInfo.DamageType.Zapper_MK2 };
			UISlider meter = GameManager.Instance.m_GUI.GetComponent<ZapperMeterController>().m_meter;

			Input.SetButton("Fire", true);
			Host.RunFor(1.0f);
			// One second of fire lands 2 points of damage and draws the meter down from 1 to 0.8.
			Assert.Equal(5 - 2, bug.HealthValue);
			Assert.Equal(0.8f, meter.sliderValue, 3);
			Input.SetButton("Fire", false);
			Host.RunFor(1.0f);

			// A battery above him: a jump takes it and refills the meter; it comes back after its delay.
			GameObject battery = new GameObject("Battery Spawn", typeof(ReappearTimer));
			// The pickup is a trigger at (0, 3) straight above the start and is a child of the
			// timer's object, which brings it back.
			GameObject pickup = Box("Battery", new Vector3(0, 3, 0), Vector3.one, "Default", true);
			pickup.AddComponent<ZapperRefill>();
			pickup.transform.parent = battery.transform;
			Input.SetButton("Jump", true);
			Host.RunFor(0.5f);
			Input.SetButton("Jump", false);
			// The jump reaches the battery, which fills the meter to 1 and hides the pickup.
			Assert.Equal(1f, meter.sliderValue, 3);
			Assert.False(pickup.activeSelf);
			// Within 3.2 s the timer has shown the pickup again.
			Host.RunFor(3.2f);
			Assert.True(pickup.activeSelf);
		}

		[Fact]
		public void J19_PlayerDiesAndTheCloneOMaticRevivesHim()
		{
			// A checkpoint at the start, its spawn point 3 to the left, and its clone-o-matic.
			CloneOMaticController com = null;
			GameObject player = Level("Level2_Publish", () =>
			{
				GameObject group = new GameObject("Checkpoint 1");
				// The trigger at (0, 1) overlaps the player where he spawns, so he reaches the
				// checkpoint at once.
				GameObject checkpoint = Box("Checkpoint", new Vector3(0, 1, 0), Vector3.one, "Default", true);
				checkpoint.transform.parent = group.transform;
				Checkpoint cp = checkpoint.AddComponent<Checkpoint>();
				cp.m_spawnPoint = Go("Spawn Point").transform;
				cp.m_spawnPoint.position = new Vector3(-3, 0, 0);
				GameObject machine = Go("Clone_o_Matic_Unity", false);
				machine.transform.parent = group.transform;
				machine.AddComponent<Animator>();
				com = machine.AddComponent<CloneOMaticController>();
				com.m_spawnEffectRoot = Go("Spawn Effect");
				com.m_lightEffectRoot = Go("Light", false);
				machine.SetActive(true);
			});
			Animator machineAnimator = com.GetComponent<Animator>();
			Host.Step();
			// The light starts inactive, and reaching the checkpoint turns it on.
			Assert.True(com.m_lightEffectRoot.activeSelf);

			Health health = player.GetComponent<Health>();
			Animator animator = player.GetComponent<Animator>();
			// A fixed seed makes DeathRandom the same on every run.
			Random.seed = 1;
			// 3 damage matches the player's 3 health seen in the hot-plate test (3 - 1), so this
			// one hit kills him.
			player.SendMessage("TakeDamage", new DamageInfo { damageType = DamageInfo.DamageType.Bug, damageAmount = 3, attackingObject = com.gameObject });
			Assert.False(health.IsAlive);
			// A bug's kill picks its death animation at random between the first two.
			float deathRandom = animator.GetFloat("DeathRandom");
			Assert.InRange(deathRandom, 0f, 1f);
			Assert.NotEqual(0f, deathRandom);
			// The test plays the death state on layer 3 itself so the death can run to its end.
			animator.Play("Deaths.Deaths", 3);
			Host.RunFor(1.1f);

			// Revived at the checkpoint's machine: hidden and waiting until its doors are open.
			Assert.True(health.IsAlive);
			Assert.True(machineAnimator.GetBool("Deploy"));
			// He is alive again, but control stays off until the machine has deployed.
			Assert.False(player.GetComponent<PlayerPlatformerController>().enabled);
			// Playing Deploy by hand lets the machine's animation reach the point where it raises
			// Respawn on the player.
			machineAnimator.Play("Base Layer.Deploy");
			Host.RunFor(1.1f);
			Assert.True(animator.GetBool("Respawn"));
			animator.Play("Base Layer.Respawn Right");
			Host.Step(2);
			// After the respawn animation he stands at the spawn point's x of -3.
			Assert.Equal(-3f, player.transform.position.x, 2);
			animator.Play("Base Layer.Idle");
			Host.Step(2);
			Assert.True(player.GetComponent<PlayerPlatformerController>().enabled);
			// Once he is idle, control returns and the machine's Deploy flag is cleared.
			Assert.False(machineAnimator.GetBool("Deploy"));
		}

		[Fact]
		public void J20_PlayerIsCarriedAndJumpsFree()
		{
			GameObject player = Level();
			GameObject ant = Go("Ant");
			Liftable liftable = player.GetComponent<Liftable>();
			Animator animator = player.GetComponent<Animator>();

			// PickUp returns true when the player is free to be lifted.
			Assert.True(liftable.PickUp(ant));
			ant.transform.position = new Vector3(4, 0, 0);
			// Moving the ant to x 4 drags the player there within two steps.
			Host.Step(2);
			Assert.Equal(4f, player.transform.position.x, 3);
			Assert.True(animator.GetBool("Carried"));

			Input.SetButton("Jump", true);
			Host.RunFor(0.2f);
			// A jump ends the carry: he is no longer held, has no parent, and Carried is cleared.
			// He is also already above y 0.5.
			Assert.False(liftable.IsHeld);
			Assert.Null(player.transform.parent);
			Assert.False(animator.GetBool("Carried"));
			Assert.True(player.transform.position.y > 0.5f);
		}

		[Fact]
		public void J21_JumpsUpThroughAOneWayPlatformThatHurtsAndCarries()
		{
			GameObject platform = null;
			GameObject player = Level("Level2_Publish", () =>
			{
				// Centre y 2.1 with thickness 0.2 puts the top at 2.2. A jump from below passes up
				// through it and lands on it.
				platform = Box("Hot Plate", new Vector3(0, 2.1f, 0), new Vector3(3, 0.2f, 2), "Terrain");
				platform.AddComponent<OneWayPlatform>();
				DamagePlatform hot = platform.AddComponent<DamagePlatform>();
				hot.m_damageInfo = new DamageInfo { damageType = DamageInfo.DamageType.Bug, damageAmount = 1 };
				hot.m_tagToDamage = "Player";
			});

			Input.SetButton("Jump", true);
			Host.RunFor(1.5f);
			Assert.Equal(2.2f, player.transform.position.y, 1);
			// The hot plate deals its 1 point of damage: 3 - 1 leaves 2.
			Assert.Equal(3 - 1, player.GetComponent<Health>().HealthValue);

			platform.transform.position += new Vector3(1, 0, 0);
			Host.Step(2);
			// Shifting the platform 1 along x moves him from 0 to 1, so he rides it.
			Assert.Equal(1f, player.transform.position.x, 2);
		}

		[Fact]
		public void J24_SecretCrateUnlocksTheNextMark()
		{
			GameObject player = Level();
			GameObject crate = Box("Crate", new Vector3(0, 1, 0), Vector3.one, "Default", true);
			// The crate stays inactive while configured. Activating it at (0, 1) overlaps the
			// player, which opens it.
			crate.SetActive(false);
			UnlockableCrate unlock = crate.AddComponent<UnlockableCrate>();
			unlock.m_unlockItemType = UnlockableCrate.UnlockItemType.Swatter;
			unlock.CrateMesh = Go("Crate Mesh");
			crate.SetActive(true);
			Host.Step(2);

			Assert.Equal(1, PlayerProfile.GetValue("SwatterUnlockLevel", 0));
			Assert.True((bool)PlayerProfile.GetValue("SwatterMarkII", false));
			// The secret is counted under the level's own profile key and in GameManager.
			Assert.Equal(1, PlayerProfile.GetValue("Level2_Publish/Secrets", 0));
			Assert.Equal(1, GameManager.Instance.SecretsCount);
			Assert.Equal("SwatterMarkII", GameManager.Instance.HUDManager.m_collectibleUnlockLabel.GetComponent<UILocalize>().key);
			Assert.False(unlock.CrateMesh.activeSelf);

			// In the shop, the swatter's Mark II can now be chosen, not yet its Mark III.
			EnableDisableWeaponMarkButton mark2 = new GameObject("Mark II", typeof(UIImageButton)).AddComponent<EnableDisableWeaponMarkButton>();
			EnableDisableWeaponMarkButton mark3 = new GameObject("Mark III", typeof(UIImageButton)).AddComponent<EnableDisableWeaponMarkButton>();
			// Mark II keeps its default m_markLevel while Mark III is set to 2. With
			// SwatterUnlockLevel now 1, only the former is enabled.
			mark3.m_markLevel = 2;
			mark2.SwitchWeaponTypeButtons(EnableDisableWeaponMarkButton.UnlockedItemsType.Swatter);
			mark3.SwitchWeaponTypeButtons(EnableDisableWeaponMarkButton.UnlockedItemsType.Swatter);
			Assert.True(mark2.GetComponent<UIImageButton>().isEnabled);
			Assert.False(mark3.GetComponent<UIImageButton>().isEnabled);
		}

		// ---- the weapon shop ----

		// The shop scene's weapon panel: weapon buttons, Mark buttons in a toggle group, labels and the
		// purchase button; Mark II leads down to the purchase button, or to Back when there is none.
		static WeaponUIManager Shop()
		{
			GameObject root = Go("Weapon Panel", false);
			WeaponUIManager shop = root.AddComponent<WeaponUIManager>();
			shop.m_swatters = new[] { Go("Swatter I"), Go("Swatter II", false), Go("Swatter III", false) };
			shop.m_zappers = new[] { Go("Zapper I", false), Go("Zapper II", false), Go("Zapper III", false) };
			shop.m_swatterAnimation = Go("Swatter Stand").AddComponent<Animation>();
			shop.m_swatterDeployClip = new AnimationClip("Deploy", 1);
			shop.m_swatterResetClip = new AnimationClip("Reset", 1);
			shop.m_flyEggsLabel = Make<UILabel>("Eggs");
			shop.m_damageLabelCounter = Make<UILabel>("Damage");
			shop.m_costLabelCounter = Make<UILabel>("Cost");
			shop.m_markLabelCounter = Make<UILabel>("Mark");
			shop.m_purchaseConfirmLabel = Make<UILabel>("Confirm Text").gameObject.AddComponent<UILocalize>();
			shop.m_descriptionLocalize = Make<UILabel>("Description").gameObject.AddComponent<UILocalize>();
			shop.m_weaponSelectRoot = Go("Select");
			shop.m_confirmPurchaseRoot = Go("Confirm", false);
			shop.m_notEnoughFlyEggsRoot = Go("Not Enough Eggs", false);
			shop.m_flyEggCostGroup = Go("Cost Group");
			// UIButtonKeys lets Mark II's down navigation target this button. On click,
			// UIButtonMessage sends AttemptPurchase to the root.
			shop.m_purchaseButton = new GameObject("Purchase", typeof(UIButtonKeys));
			UIButtonMessage buy = shop.m_purchaseButton.AddComponent<UIButtonMessage>();
			buy.target = root;
			buy.functionName = "AttemptPurchase";
			shop.m_ownedLabel = Go("Owned");
			shop.m_lockedLabel = Go("Locked");
			shop.m_confirmPurchaseButton = Make<UIButtonKeys>("Yes");
			// Builds ConfirmPurchase on the Yes button and CancelPurchase on a new object named
			// No, which tests find with GameObject.Find.
			foreach (string answer in new[] { "Confirm", "Cancel" })
			{
				UIButtonMessage message = (answer == "Confirm" ? shop.m_confirmPurchaseButton.gameObject : new GameObject("No")).AddComponent<UIButtonMessage>();
				message.target = root;
				message.functionName = answer + "Purchase";
			}
			shop.m_swatterButton = new GameObject("Swatter", typeof(UIImageButton));
			shop.m_zapperButton = new GameObject("Zapper", typeof(UIImageButton));
			// Only the zapper button gets a WeaponButton, typed Zapper. The swatter button has no
			// such component.
			shop.m_zapperButton.AddComponent<WeaponButton>().m_weaponUIManager = shop;
			shop.m_zapperButton.GetComponent<WeaponButton>().m_weaponType = WeaponManager.WeaponType.Zapper;

			GameObject[] marks = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				// MarkButton levels count from 0. Mark 1 has no EnableDisableWeaponMarkButton, so
				// nothing disables it by unlock level.
				marks[i] = new GameObject("Mark " + (i + 1), typeof(UIImageButton), typeof(UIButtonKeys));
				MarkButton mark = marks[i].AddComponent<MarkButton>();
				mark.m_weaponUIManager = shop;
				mark.m_markLevel = i;
				if (i > 0) marks[i].AddComponent<EnableDisableWeaponMarkButton>().m_markLevel = i;
			}
			shop.m_mark1Button = marks[0];
			shop.m_mark2Button = marks[1];
			shop.m_mark3Button = marks[2];
			// The group is built inactive and switched on only after its button array is filled.
			shop.m_toggleScript = Go("Mark Group", false).AddComponent<ImageButtonToggleGroup>();
			shop.m_toggleScript.m_imageButtons = new[] { marks[0].GetComponent<UIImageButton>(), marks[1].GetComponent<UIImageButton>(), marks[2].GetComponent<UIImageButton>() };
			shop.m_toggleScript.gameObject.SetActive(true);

			// Both targets point down. The test shows Purchase chosen while a purchase is offered
			// and Back once the mark is owned.
			UpgradeButtonDirection down = marks[1].AddComponent<UpgradeButtonDirection>();
			down.m_targets = new[]
			{
				new UpgradeButtonDirection.DirectionTarget { m_direction = UpgradeButtonDirection.Direction.Down, m_targetType = UpgradeButtonDirection.TargetButton.Purchase, m_target = shop.m_purchaseButton.GetComponent<UIButtonKeys>() },
				new UpgradeButtonDirection.DirectionTarget { m_direction = UpgradeButtonDirection.Direction.Down, m_targetType = UpgradeButtonDirection.TargetButton.Other, m_target = Make<UIButtonKeys>("Back") },
			};
			shop.m_directionList = new[] { down };
			root.SetActive(true);
			return shop;
		}

		/// <summary>
		/// Sends OnClick as if the button were pressed, reaching every component on that object
		/// that handles it.
		/// </summary>
		static void Click(GameObject button) { button.SendMessage("OnClick"); }

		[Fact]
		public void J09_WeaponShopBuysAnUpgrade()
		{
			PlayerProfile.SetValue("BugEggs", 60);
			// An unlock level of 1 opens Mark II but not Mark III, and 60 eggs covers Mark II's
			// cost.
			PlayerProfile.SetValue("SwatterUnlockLevel", 1);
			GameManager gm = GameManager.Instance;
			WeaponUIManager shop = Shop();
			Host.Step();
			Assert.Equal("60", shop.m_flyEggsLabel.text);
			Assert.Equal("I", shop.m_markLabelCounter.text);
			Assert.True(shop.m_ownedLabel.activeSelf);
			Assert.True(shop.m_mark2Button.GetComponent<UIImageButton>().isEnabled);
			Assert.False(shop.m_mark3Button.GetComponent<UIImageButton>().isEnabled);

			Click(shop.m_mark2Button);
			Assert.Equal("II", shop.m_markLabelCounter.text);
			// Mark II costs 25 eggs and deals 2 damage, the same amount the zapper's Mark II did
			// in the firing test.
			Assert.Equal("25", shop.m_costLabelCounter.text);
			Assert.Equal("2", shop.m_damageLabelCounter.text);
			Assert.Equal("SwatterMarkIIDescription", shop.m_descriptionLocalize.key);
			Assert.True(shop.m_purchaseButton.activeSelf);
			Assert.Equal("Purchase", shop.m_mark2Button.GetComponent<UIButtonKeys>().selectOnDown.name);

			Click(shop.m_purchaseButton);
			Assert.True(shop.m_confirmPurchaseRoot.activeSelf);
			Assert.Equal("PurchaseMark2Swatter", shop.m_purchaseConfirmLabel.key);
			// Cancelling closes the dialog and leaves SwatterLevel at 0.
			Click(GameObject.Find("No"));
			Assert.False(shop.m_confirmPurchaseRoot.activeSelf);
			Assert.Equal(0, gm.PlayerInfo.SwatterLevel);
			Click(shop.m_purchaseButton);
			Click(shop.m_confirmPurchaseButton.gameObject);
			Assert.Equal(1, gm.PlayerInfo.SwatterLevel);
			// 60 - 25 leaves 35 eggs, and the 25 is added to FlyEggsSpent.
			Assert.Equal("35", shop.m_flyEggsLabel.text);
			Assert.Equal(25, PlayerProfile.GetValue("FlyEggsSpent", 0));
			Assert.True(shop.m_ownedLabel.activeSelf);
			// Mark II is now owned, so no purchase is offered and down leads to Back.
			Assert.Equal("Back", shop.m_mark2Button.GetComponent<UIButtonKeys>().selectOnDown.name);

			// The zapper shows its own Mark I; its Mark II is still locked.
			Click(shop.m_zapperButton);
			// Switching weapons resets the toggle to Mark 1. The zapper's Mark II stays disabled
			// because no zapper unlock is set here.
			Assert.Same(shop.m_mark1Button.GetComponent<UIImageButton>(), shop.m_toggleScript.ToggleButton);
			Assert.True(shop.m_zappers[0].activeSelf);
			Assert.False(shop.m_mark2Button.GetComponent<UIImageButton>().isEnabled);
		}

		[Fact]
		public void Shop_RefusesAPurchaseWithoutEnoughEggsAndNeverSellsAnOwnedMark()
		{
			PlayerProfile.SetValue("BugEggs", 30);
			PlayerProfile.SetValue("SwatterUnlockLevel", 2);
			GameManager.Instance.PlayerInfo.SwatterLevel = 1;
			WeaponUIManager shop = Shop();
			Host.Step();

			// Marks I and II are owned: no purchase offered.
			Assert.Equal("II", shop.m_markLabelCounter.text);
			Assert.False(shop.m_purchaseButton.activeSelf);
			Click(shop.m_mark1Button);
			Assert.False(shop.m_purchaseButton.activeSelf);
			Assert.True(shop.m_ownedLabel.activeSelf);

			// Mark III costs 50 of the 30 eggs.
			Click(shop.m_mark3Button);
			Click(shop.m_purchaseButton);
			Assert.True(shop.m_notEnoughFlyEggsRoot.activeSelf);
			Assert.False(shop.m_confirmPurchaseRoot.activeSelf);
			Assert.Equal(1, GameManager.Instance.PlayerInfo.SwatterLevel);
			// The refusal spends nothing and changes no level.
			Assert.Equal("30", shop.m_flyEggsLabel.text);
		}

		// ---- suits ----

		[Fact]
		public void J10_SuitsBrowseEquipAndIdle()
		{
			// Only suit 2 is unlocked here. Browsing from suit 0 passes the locked suit 1 first.
			PlayerProfile.SetValue("Suit02Unlocked", true);
			Texture2D[] colours = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
			Texture2D[] specs = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
			Material zak = new Material(Shader.Find("Zak"));
			Material[] slots = { new Material(Shader.Find("Zak")), new Material(Shader.Find("Zak")), new Material(Shader.Find("Zak")) };

			GameObject menuObject = Go("Suits", false);
			DLCMenu menu = menuObject.AddComponent<DLCMenu>();
			menu.colorTextures = colours;
			menu.specTextures = specs;
			menu.characterMaterials = new[] { zak };
			menu.playerSelect = slots;
			menu.m_equipButton = Make<UIImageButton>("Equip");
			menu.m_suitEquippedLabel = Make<UILabel>("Equipped");
			menu.m_lockedSuitLabel = Make<UILabel>("Locked");
			ChangeMenuKeyButton[] keys = new ChangeMenuKeyButton[3];
			for (int i = 0; i < 3; i++)
			{
				keys[i] = new GameObject("Key " + i, typeof(UIButtonKeys)).AddComponent<ChangeMenuKeyButton>();
				// Each key button gets an array of three empty entries.
				keys[i].buttonSwitch = new UIButtonKeys[3];
			}
			menu.m_backButton = keys[0];
			menu.m_nextButton = keys[1];
			menu.m_previousButton = keys[2];
			ChangeSkinIncrement next = keys[1].gameObject.AddComponent<ChangeSkinIncrement>();
			next.DLCMenu = menuObject;
			// Every click on Next advances the menu's suit index by 1.
			next.incrementValue = 1;
			menuObject.SetActive(true);
			Host.Step();

			Click(next.gameObject);
			Assert.True(menu.m_lockedSuitLabel.gameObject.activeSelf);
			Assert.False(menu.m_equipButton.gameObject.activeSelf);
			Click(next.gameObject);
			Assert.True(menu.m_equipButton.gameObject.activeSelf);
			// Browsing applies the current suit's colour texture to the menu's character material
			// straight away.
			Assert.Same(colours[2], zak.GetTexture("_Diffuse"));
			menu.EquipSuit();
			Assert.Equal(2, PlayerProfile.GetValue("currentSelectedSkin", 0));
			// Equipping saves index 2 to the profile and applies it to the first select slot's
			// material.
			Assert.Same(colours[2], slots[0].GetTexture("_Diffuse"));

			// In a level the equipped suit goes on Zak.
			Material levelZak = new Material(Shader.Find("Zak"));
			DefaultZaksSkinJD skin = Go("Zak Skin", false).AddComponent<DefaultZaksSkinJD>();
			skin.colorTextures = colours;
			skin.specTextures = specs;
			skin.characterMaterials = new[] { levelZak };
			skin.playerSelect = slots;
			skin.gameObject.SetActive(true);
			Host.Step();
			// A level's skin component reads the equipped suit and applies its specular texture to
			// the level material.
			Assert.Same(specs[2], levelZak.GetTexture("_Specular"));

			// The menu Zak's jetpack idle lights the main flame.
			GameObject menuZak = Go("Menu Zak", false);
			Animator animator = menuZak.AddComponent<Animator>();
			JetPackOnOff jetpack = menuZak.AddComponent<JetPackOnOff>();
			// Empty so that only the main flame's response to the idle is checked.
			jetpack.m_jetpackEffects = new GameObject[0];
			jetpack.m_mainConstantEffects = new[] { Go("Main Flame", false) };
			DLCIdles idles = menuZak.AddComponent<DLCIdles>();
			idles.m_dlcAnimator = animator;
			idles.timeToTransition = 5;
			AnimatorEventGenerator events = menuZak.AddComponent<AnimatorEventGenerator>();
			// These fields are private, so reflection sets the animator to watch and the object
			// that receives its events.
			typeof(AnimatorEventGenerator).GetField("m_animatorToMonitor", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(events, animator);
			typeof(AnimatorEventGenerator).GetField("m_messageReceiver", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(events, menuZak);
			menuZak.SetActive(true);
			Host.Step();
			animator.CrossFade("Base Layer.Idle_JetPack01", 0.5f);
			Host.Step();
			// One step after the cross-fade into the jetpack idle, the main flame is active.
			Assert.True(jetpack.m_mainConstantEffects[0].activeSelf);
		}

		// ---- rules the player's jobs rest on ----

		[Fact]
		public void Jump_HeightIsBoundedByItsMaximum()
		{
			GameObject player = Level();
			float max = player.GetComponent<PlayerPlatformerController>().m_singleJumpMaxHeight;

			// Holding jump rises at full speed to the maximum, then coasts as high again under gravity
			// alone (the disabled cutscene controller adds none); a tap only coasts.
			float held = JumpPeak(player, 2.0f);
			float tapped = JumpPeak(player, 0.02f);
			// With a maximum of 2, the held peak must fall between 3.75 and 4.25.
			Assert.InRange(held, 2 * max - 0.25f, 2 * max + 0.25f);
			// A tap still lifts him at least 0.5, yet stays at least 0.5 below the held jump.
			Assert.InRange(tapped, 0.5f, held - 0.5f);
		}

		static float JumpPeak(GameObject player, float holdSeconds)
		{
			// Starting at 0 means a jump that never rises returns 0.
			float peak = 0;
			Input.SetButton("Jump", true);
			for (float t = 0; t < 2.0f; t += Host.frameDeltaTime)
			{
				// The button is released once t reaches holdSeconds. A hold of 0.02 s lets only
				// the first frames see it pressed.
				if (t >= holdSeconds) Input.SetButton("Jump", false);
				Host.Step();
				peak = Mathf.Max(peak, player.transform.position.y);
			}
			Input.SetButton("Jump", false);
			Host.Step();
			// He must be back on the ground, so the next call starts from y 0.
			Assert.Equal(0f, player.transform.position.y, 2);
			return peak;
		}

		[Fact]
		public void Zapper_CannotFireInALevelThatStartsWithoutIt()
		{
			// Level1_Publish is the level that starts without the zapper.
			GameObject player = Level("Level1_Publish");
			Health bug = Enemy(new Vector3(5, 1.2f, 0), 5);

			Input.SetButton("Fire", true);
			Host.RunFor(1.0f);
			Assert.Equal(5, bug.HealthValue);
			Assert.False(player.GetComponent<Animator>().GetBool("Shoot"));
			// Held fire does no damage, never sets Shoot and leaves the meter full at 1.
			Assert.Equal(1f, GameManager.Instance.m_GUI.GetComponent<ZapperMeterController>().m_meter.sliderValue, 3);
		}
	}
}
