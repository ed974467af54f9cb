using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Patrol routes and their walkers, the side-scrolling camera and its bias triggers, the Bezier
	// curves of the fly boss, and the flight chase.
	public class RouteAndFlightTests : Scene
	{
		static PatrolRoute Route(params Vector3[] points)
		{
			PatrolRoute route = Make<PatrolRoute>("Route");
			route.m_patrolPoints = new PatrolPoint[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				route.m_patrolPoints[i] = Make<PatrolPoint>("Point " + i);
				route.m_patrolPoints[i].transform.position = points[i];
			}
			return route;
		}

		static void Near(Vector3 expected, Vector3 actual, float tolerance)
		{
			Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + " but was " + actual);
		}

		static T Trigger<T>(Vector3 position, Vector3 size) where T : Component
		{
			T t = Make<T>();
			t.transform.position = position;
			BoxCollider box = t.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			return t;
		}

		// A straight curve along z from z0 to z1, its handles a third of the way in from each end.
		static BezierCurveManager Curve(string name, float z0, float z1)
		{
			BezierCurveManager curve = Make<BezierCurveManager>(name);
			curve.m_waypoints = new BezierWaypoint[2];
			for (int i = 0; i < 2; i++)
			{
				float z = i == 0 ? z0 : z1, handle = (z1 - z0) / 3f;
				BezierWaypoint w = Make<BezierWaypoint>("Waypoint " + i);
				w.transform.position = new Vector3(0f, 0f, z);
				w.m_leftPoint = Make<BezierControlPoint>("Left");
				w.m_leftPoint.transform.position = new Vector3(0f, 0f, z - handle);
				w.m_rightPoint = Make<BezierControlPoint>("Right");
				w.m_rightPoint.transform.position = new Vector3(0f, 0f, z + handle);
				curve.m_waypoints[i] = w;
			}
			return curve;
		}

		[Fact]
		public void RouteWrapsAndPathFollowRestoresItsPlace()
		{
			// A square of 40 units walked at 10 a second: after 4.5 s the tracker has gone round once.
			PathFollow tracker = Make<PathFollow>("Tracker");
			tracker.m_patrolRoute = Route(Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10));
			tracker.m_speed = 10f;
			tracker.transform.position = new Vector3(0.5f, 0, 0.5f);
			Host.RunFor(0.5f);
			Near(new Vector3(5, 0, 0), tracker.transform.position, 0.3f);
			tracker.StoreCurrentState();
			Vector3 stored = tracker.transform.position;

			Host.RunFor(4.0f);
			Near(new Vector3(5, 0, 0), tracker.transform.position, 0.6f);

			Host.RunFor(1.5f);
			tracker.RestoreState();
			Assert.Equal(stored, tracker.transform.position);
			Near(Vector3.right, tracker.transform.forward, 0.01f);
		}

		[Fact]
		public void J32_AntWalksItsRoute()
		{
			PatrolRoute route = Route(Vector3.zero, new Vector3(10, 0, 0));
			GameObject ant = new GameObject("Ant", typeof(Animator), typeof(Rigidbody), typeof(BoxCollider));
			AntAI ai = ant.AddComponent<AntAI>();
			ai.m_patrolRoute = route;
			ai.m_movementSpeed = 5f;
			route.m_patrolPoints[1].transform.rotation = Quaternion.Euler(90, 0, 0);

			// First to point 0 where it stands, then along to point 1, then back.
			Host.RunFor(1.0f);
			Near(new Vector3(5, 0, 0), ant.transform.position, 0.2f);
			Near(Vector3.right, ant.transform.forward, 0.01f);
			Near(Vector3.up, ant.transform.up, 0.01f);

			Host.RunFor(2.0f);
			Near(new Vector3(5, 0, 0), ant.transform.position, 0.3f);
			Near(Vector3.left, ant.transform.forward, 0.01f);
			// Walking away from point 1, the ant stands on that point's normal (its up is +z).
			Near(Vector3.forward, ant.transform.up, 0.02f);
		}

		[Fact]
		public void BoneFollowPathWalksTheRoute()
		{
			PatrolRoute route = Route(Vector3.zero, new Vector3(0, 0, 20));
			BoneFollowPath body = Make<BoneFollowPath>("Worm");
			body.m_route = route;
			body.m_speed = 4f;
			GameObject bone = new GameObject("Bone");
			bone.transform.position = new Vector3(0, 0, 15);
			body.m_bones = new[] { new BoneFollowPath.BoneInfo { m_bone = bone, m_parentBone = body.gameObject } };

			Host.RunFor(2.0f);
			Near(new Vector3(0, 0, 8), body.transform.position, 0.2f);
			Near(Vector3.forward, body.transform.forward, 0.01f);
		}

		[Fact]
		public void J22_CameraFollowsWithJumpsAndBiases()
		{
			GameObject camObject = new GameObject("Main Camera", typeof(Camera));
			camObject.tag = "MainCamera";
			SideScrollerCamera cam = camObject.AddComponent<SideScrollerCamera>();
			GameObject player = new GameObject("Player", typeof(BoxCollider), typeof(Rigidbody));
			player.tag = "Player";
			upBiasedTrigger up = Trigger<upBiasedTrigger>(new Vector3(20, 0, 0), new Vector3(4, 4, 4));
			outBiasedTrigger zoom = Trigger<outBiasedTrigger>(new Vector3(40, 0, 0), new Vector3(4, 4, 4));
			zoom.biasAmount = 2f;

			// The player's Start hands itself to the camera.
			cam.FollowTarget = true;
			cam.SetTarget(player);
			Host.Step();
			Near(new Vector3(0, 2, -15), camObject.transform.position, 0.001f);

			// A single jump holds the height it started from; a double jump follows up.
			cam.SingleJump = true;
			player.transform.position = new Vector3(0, 3, 0);
			Host.RunFor(1.0f);
			Near(new Vector3(0, 2, -15), camObject.transform.position, 0.01f);
			cam.SingleJump = false;
			cam.DoubleJump = true;
			player.transform.position = new Vector3(0, 5, 0);
			Host.RunFor(2.0f);
			Near(new Vector3(0, 7, -15), camObject.transform.position, 0.01f);
			cam.DoubleJump = false;
			player.transform.position = Vector3.zero;

			// Inside the up trigger the camera rises by its bias, once however long the player stays.
			player.transform.position = new Vector3(20, 0, 0);
			Host.RunFor(3.0f);
			Near(new Vector3(20, 6, -15), camObject.transform.position, 0.01f);
			player.transform.position = new Vector3(40, 0, 0);
			Host.RunFor(2.0f);
			Near(new Vector3(40, 2, -30), camObject.transform.position, 0.01f);

			// A death puts the camera straight on the player.
			player.transform.position = new Vector3(100, 0, 0);
			cam.ResetInterp();
			Host.Step();
			Near(new Vector3(100, 2, -15), camObject.transform.position, 0.001f);

			// High in the level, a player who comes into the lower half of an up/down trigger sends the camera up.
			Object.Destroy(player);
			GameObject ledge = new GameObject("Ledge", typeof(BoxCollider));
			ledge.layer = LayerMask.NameToLayer("Terrain");
			ledge.transform.position = new Vector3(200, 49.5f, 0);
			ledge.GetComponent<BoxCollider>().size = new Vector3(20, 1, 4);
			Trigger<autoUpDownTrigger>(new Vector3(205, 51, 0), new Vector3(4, 6, 4));
			GameManager.Instance.CreatePlayer(new Vector3(200, 50, 0), PlayerStateManager.PlayerType.Platformer, CharacterType.Zak);
			Host.Step();
			GameManager.Instance.PlayerObject.transform.position = new Vector3(205, 50, 0);
			Host.RunFor(3.0f);
			Assert.Equal(56f, camObject.transform.position.y, 0.1f);
		}

		[Fact]
		public void CurveRunsFromFirstToLastWaypointByArcLength()
		{
			BezierCurveManager curve = Curve("BezierCurve", 10f, 70f);
			Assert.Equal(60f, curve.CurveLength, 2);
			Near(new Vector3(0, 0, 10), curve.GetPositionAtDistance(0f, 0f), 0.001f);
			Near(new Vector3(0, 0, 70), curve.GetPositionAtDistance(curve.CurveLength, 0f), 0.001f);
			Near(new Vector3(0, 0, 25), curve.GetPositionAtDistance(15f, 0f), 0.05f);
			Near(new Vector3(0, 0, 40), curve.GetPositionAtTime(0.5f), 0.001f);
		}

		[Fact]
		public void J34_FlyBossPatrolsAndCapturesThePlayer()
		{
			Application.LoadLevel("Level2_Publish");
			Host.Step();

			FlyBoss boss = Make<FlyBoss>("Fly Boss");
			Animation animation = new GameObject("Model").AddComponent<Animation>();
			animation.transform.parent = boss.transform;
			boss.m_idleAnim = new AnimationClip("Idle", 1f);
			boss.m_walkAnim = new AnimationClip("Walk", 1f);
			animation.AddClip(boss.m_idleAnim, "Idle");
			animation.AddClip(boss.m_walkAnim, "Walk");
			boss.m_movementSpeed = 4f;
			boss.m_patrolRoute = Route(Vector3.zero, new Vector3(10, 0, 0));
			boss.m_chaseScene = "Level2_Chase";
			ObjectSensor capture = Trigger<ObjectSensor>(new Vector3(0, 0, 5), Vector3.one);
			capture.sensorName = "Player Capture";
			capture.transform.parent = boss.transform;

			// Idle five seconds at the first point, then on to the next.
			Host.RunFor(6.0f);
			Near(new Vector3(4, 0, 0), boss.transform.position, 0.3f);

			GameObject player = new GameObject("Player", typeof(BoxCollider), typeof(Rigidbody));
			player.tag = "Player";
			player.transform.position = capture.transform.position;
			Host.RunFor(1.0f);
			Assert.True(boss.transform.position.y > 9f);
			Host.RunFor(4.5f);
			Assert.False(boss);
			Assert.Equal("Level2_Chase", Application.loadedLevelName);
		}

		// The chase scene: the tracker on its route, the fly boss on its curve, the camera with its
		// shake, and the player made by PlayerStart.
		class Flight
		{
			public PathFollow m_tracker;
			public FlyBossFlight m_boss;
			public Camera m_camera;
			public CameraShakeAnimation m_shake;
			public GameObject m_player;
		}

		static Flight StartFlight(float bossStart, float bossSpeed, int bossHealth)
		{
			GameManager gm = GameManager.Instance;
			Application.LoadLevel("Level2_Chase");
			Host.Step();

			Flight f = new Flight();
			f.m_tracker = Make<PathFollow>("Tracker");
			f.m_tracker.tag = "Flight Tracker";
			f.m_tracker.m_patrolRoute = Route(Vector3.zero, new Vector3(0, 0, 5000));

			Curve("BezierCurve", 0f, 5000f);
			f.m_boss = Make<FlyBossFlight>("Fly Boss");
			f.m_boss.tag = "FlyBoss";
			f.m_boss.gameObject.AddComponent<Animator>();
			f.m_boss.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			f.m_boss.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			f.m_boss.m_hitImage = new GameObject("Hit");
			f.m_boss.m_hitImageScale = f.m_boss.m_hitImage.AddComponent<TweenScale>();
			f.m_boss.FadeCamera = new GameObject("Fade", typeof(UISprite));
			f.m_boss.m_startDistanceOnPath = bossStart;
			f.m_boss.Speed = bossSpeed;
			f.m_boss.m_health = bossHealth;

			f.m_camera = new GameObject("Chase Camera", typeof(Camera)).camera;
			f.m_camera.gameObject.AddComponent<FlyChaseCameraController>();
			f.m_shake = Make<CameraShakeAnimation>("Shake");
			f.m_shake.transform.parent = f.m_camera.transform;

			GameObject startObject = new GameObject("Player Start");
			startObject.SetActive(false);
			startObject.AddComponent<PlayerStart>().m_playerType = PlayerStateManager.PlayerType.Chase;
			startObject.SetActive(true);
			f.m_player = gm.PlayerObject;
			Host.Step();
			return f;
		}

		[Fact]
		public void J35_FlightSteersBoostsAndCrashes()
		{
			Flight f = StartFlight(1000f, 20f, 10);
			PlayerFlyChaseController flyer = f.m_player.GetComponent<PlayerFlyChaseController>();
			ReappearTimer pickups = Make<ReappearTimer>("Boost Pickups");
			BoostRefill refill = Trigger<BoostRefill>(new Vector3(8, 0, 80), new Vector3(4, 4, 4));
			refill.transform.parent = pickups.transform;

			// The tracker runs the route at flying speed with the flyer tethered ten behind it;
			// steering right moves the flyer off the line, through a boost pickup.
			Input.SetAxis("Horizontal", 1f);
			Host.RunFor(1.0f);
			Input.SetAxis("Horizontal", 0f);
			Vector3 tracker = f.m_tracker.transform.position;
			Assert.Equal(100f * Time.fixedTime, tracker.z, 1);
			Assert.Equal(tracker.z - 10f, f.m_player.transform.position.z, 1);
			Assert.True(f.m_player.transform.position.x > 7f);
			Assert.False(refill.gameObject.activeSelf);
			Assert.Equal(0.2f, flyer.GetBoostLevel(), 3);

			// Holding jump burns the fuel: faster, with a wider view, until the tank is empty.
			Input.SetButton("Jump", true);
			Host.RunFor(0.5f);
			Assert.True(f.m_tracker.m_speed > 110f);
			Assert.True(f.m_camera.fieldOfView > 65f);
			Host.RunFor(1.0f);
			Input.SetButton("Jump", false);
			Assert.Equal(0f, flyer.GetBoostLevel());

			// A crash into a wall: the speed drops, the flyer blends back to the line, the camera shakes.
			GameObject wall = new GameObject("Wall", typeof(BoxCollider));
			wall.GetComponent<BoxCollider>().size = new Vector3(30, 30, 1);
			wall.transform.position = f.m_player.transform.position + new Vector3(0, 0, 12);
			Host.RunFor(0.3f);
			Assert.True(f.m_tracker.m_speed < 60f);
			Assert.NotEqual(Vector3.zero, f.m_shake.transform.localPosition);
			Host.RunFor(0.5f);
			Assert.Equal(Vector2.zero, f.m_player.GetComponent<TetheredObjectController>().TrackOffset);
			Assert.Equal(Vector3.zero, f.m_shake.transform.localPosition);

			// Steering up pitches the flyer by the steer times its maximum: full up, 20°.
			Input.SetAxis("Vertical", 1f);
			Host.RunFor(2.5f);
			Assert.Equal(340f, f.m_player.transform.eulerAngles.x, 0.5f);

			// Through a no-control zone the flyer banks by its angle, ignores the stick and widens
			// the view to boost; past it, the stick steers again.
			Object.Destroy(wall);
			TriggerDisableControl zone = Trigger<TriggerDisableControl>(f.m_tracker.transform.position + new Vector3(0, 0, 50), new Vector3(40, 40, 100));
			zone.m_bankingAngle = 30f;
			Host.RunFor(1.0f);
			Assert.InRange(f.m_player.transform.eulerAngles.z, 25f, 30.1f);
			Assert.InRange((f.m_player.transform.eulerAngles.x + 180f) % 360f, 177f, 183f);
			Assert.True(f.m_camera.fieldOfView > 85f);
			Host.RunFor(2.0f);
			Assert.Equal(340f, f.m_player.transform.eulerAngles.x, 1f);
			Assert.InRange((f.m_player.transform.eulerAngles.z + 180f) % 360f, 179f, 181f);
		}

		[Fact]
		public void J35_BoostMeterFollowsTheFuel()
		{
			// The meter reads 1 less the fuel: four pickups on the line fill the tank to 0.8 and
			// the meter, eased down to 0.2, shows the high mark alone.
			Flight f = StartFlight(1000f, 20f, 10);
			BoostUI meter = Make<BoostUI>("Boost Meter");
			UISlider slider = meter.gameObject.AddComponent<UISlider>();
			meter.lowHeatIndicator = new GameObject("Low");
			meter.medHeatIndicator = new GameObject("Med");
			meter.highHeatIndicator = new GameObject("High");
			ReappearTimer pickups = Make<ReappearTimer>("Boost Pickups");
			for (int i = 1; i <= 4; i++)
				Trigger<BoostRefill>(new Vector3(0, 0, 20 * i), new Vector3(4, 4, 4)).transform.parent = pickups.transform;
			Host.Step();
			Assert.True(meter.lowHeatIndicator.activeSelf && !meter.highHeatIndicator.activeSelf);

			Host.RunFor(3.0f);
			Assert.Equal(0.8f, f.m_player.GetComponent<PlayerFlyChaseController>().GetBoostLevel(), 3);
			Assert.Equal(0.2f, slider.sliderValue, 0.02f);
			Assert.True(meter.highHeatIndicator.activeSelf);
			Assert.False(meter.lowHeatIndicator.activeSelf || meter.medHeatIndicator.activeSelf);
		}

		[Fact]
		public void J36_FlyBossLockOnSwatAndDeath()
		{
			Flight f = StartFlight(30f, 20f, 2);
			Animator animator = f.m_player.GetComponent<Animator>();
			FlightFlyAttackController attack = f.m_player.GetComponent<FlightFlyAttackController>();

			// The flyer overtakes the slower fly on its line and locks on behind it.
			Host.RunFor(1.0f);
			Assert.True(attack.InAttackMode);
			Assert.False(f.m_player.GetComponent<PlayerFlyChaseController>().enabled);
			Host.RunFor(1.5f);
			Vector3 behindFly = f.m_boss.transform.position - f.m_boss.transform.forward * 3f;
			Near(behindFly, f.m_player.transform.position, 1f);

			// Each swat whose blow lands takes one hit point; the HUD shows what is left.
			HUDManager hud = GameManager.Instance.HUDManager;
			for (int hit = 1; hit <= 2; hit++)
			{
				Input.SetButton("Swat", true);
				Host.Step();
				Input.SetButton("Swat", false);
				Assert.True(animator.GetBool("Attack"));
				animator.Play("Attack.Swat01", 1);
				animator.SetFloat("EnableAttackDamage", 1f);
				Host.RunFor(0.1f);
				animator.SetFloat("EnableAttackDamage", 0f);
				animator.Play("Attack.Nothing", 1);
				Host.RunFor(0.1f);
				Assert.Equal(hit == 1 ? 0.5f : 0f, hud.m_flyBossHealthBar.sliderValue);
			}

			// The dead fly ends the chase: the level after it loads.
			Host.RunFor(2.0f);
			Assert.Equal("Level2_Outro", Application.loadedLevelName);
		}

		[Fact]
		public void J36_LockedOnFlyerCatchesUpWithTheFly()
		{
			// Locked on while the fly is 40 ahead at its full speed, the flyer closes in behind it.
			Flight f = StartFlight(30f, 20f, 2);
			f.m_player.GetComponent<FlightFlyAttackController>().EnterAttackMode();
			Host.RunFor(2.5f);
			Near(f.m_boss.transform.position - f.m_boss.transform.forward * 3f, f.m_player.transform.position, 1f);
		}

		[Fact]
		public void J36_CurveSelectorsPickTheFlysNextCurve()
		{
			// A selector zone the fly meets sends it to a short curve 50 to its right; that curve's
			// own selector sends it on to one 50 to its left as it runs off the end.
			Flight f = StartFlight(1000f, 20f, 10);
			BezierCurveManager right = Curve("Right", 1000f, 1040f), left = Curve("Left", 1040f, 2000f);
			foreach (BezierCurveManager curve in new[] { right, left })
				foreach (BezierWaypoint w in curve.m_waypoints)
					foreach (Transform t in new[] { w.transform, w.m_leftPoint.transform, w.m_rightPoint.transform })
						t.position += new Vector3(curve == right ? 50f : -50f, 0f, 0f);
			System.Reflection.FieldInfo curves = typeof(BezierCurveSelector).GetField("m_curves", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			curves.SetValue(Trigger<BezierCurveSelector>(f.m_boss.transform.position, new Vector3(4, 4, 4)), new[] { right });
			curves.SetValue(right.gameObject.AddComponent<BezierCurveSelector>(), new[] { left });

			Host.RunFor(1.0f);
			Assert.True(f.m_boss.transform.position.x > 10f && f.m_boss.transform.forward.x > 0.5f);
			Host.RunFor(2.0f);
			Assert.True(f.m_boss.transform.forward.x < -0.5f);
		}

		[Fact]
		public void J36_BossKeepsItsHeadingWhenItDoesNotMove()
		{
			// A curve along x and the fly boss set on it facing along it, before the flyer is made.
			PathFollow tracker = Make<PathFollow>("Tracker");
			tracker.tag = "Flight Tracker";
			tracker.m_patrolRoute = Route(Vector3.zero, new Vector3(100f, 0f, 0f));
			BezierCurveManager curve = Curve("BezierCurve", 0f, 100f);
			foreach (BezierWaypoint w in curve.m_waypoints)
				foreach (Transform t in new[] { w.transform, w.m_leftPoint.transform, w.m_rightPoint.transform })
					t.position = new Vector3(t.position.z, 0f, 0f);
			FlyBossFlight boss = Make<FlyBossFlight>("Fly Boss");
			boss.gameObject.AddComponent<Animator>();
			boss.m_hitImage = new GameObject("Hit");
			boss.m_startDistanceOnPath = 10f;
			boss.transform.rotation = Quaternion.LookRotation(Vector3.right);
			Host.Step();
			Near(new Vector3(10f, 0f, 0f), boss.transform.position, 0.05f);
			Near(Vector3.right, boss.transform.forward, 0.001f);

			// Put back on its curve as the flyer respawns at a checkpoint, it still faces along it.
			boss.RespawnAtCheckpoint(null);
			Near(new Vector3(20f, 0f, 0f), boss.transform.position, 0.05f);
			Near(Vector3.right, boss.transform.forward, 0.001f);
		}
	}
}
