using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.HealthAndEnemyTests;

namespace Game.Tests
{
	// The enemies' own moves: the mantis, slurp drone, skeeter and worm (J29), the furry spider
	// (J30), the bee and the fliers' motor (J31), the frog in the water and the turret section
	// (J33), and the safety zone (J27).
	public class EnemyTests : Scene
	{
		static int Count(string name)
		{
			return Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
		}

		[Fact]
		public void J29_MantisAttackCombo()
		{
			Ground();
			GameObject player = Player(new Vector3(-20f, 0f, 0f));
			GameObject mantis = Bug("Mantis", Vector3.zero, DirectionUtil.DIRECTION.RIGHT, 3);
			AIBehaviors ai = mantis.AddComponent<AIBehaviors>();
			mantis.AddComponent<Mantis>();
			Sensor(mantis, "Attack_Sensor", new Vector3(6f, 4f, 6f));
			PlayerAttack(mantis, Vector3.zero, new Vector3(6f, 4f, 6f), DamageInfo.DamageType.Bug);
			mantis.SetActive(true);
			Animator animator = mantis.GetComponent<Animator>();

			// The player in reach: two left strikes, then a right one, the last with the blade live.
			player.transform.position = new Vector3(-1.5f, 0f, 0f);
			Host.Step(3);
			Assert.Equal(AIBehaviors.State.External, ai.CurrentState);
			Assert.True(animator.GetBool("Left Attack"));
			animator.Play("Attack Left");
			Host.Step();
			Assert.False(animator.GetBool("Left Attack"));
			animator.Play("Idle");
			Host.Step();
			Assert.True(animator.GetBool("Left Attack"));
			Assert.False(animator.GetBool("Right Attack"));
			animator.Play("Attack Left");
			Host.Step();
			Assert.True(animator.GetBool("Right Attack"));
			animator.Play("Idle");
			Host.Step();
			Assert.False(animator.GetBool("Left Attack"));
			animator.Play("Attack Right");
			animator.SetFloat("DamageEnable", 1f);
			Host.Step(2);
			Assert.False(animator.GetBool("Right Attack"));
			Assert.Equal(2, player.GetComponent<Health>().HealthValue);
			animator.SetFloat("DamageEnable", 0f);
			animator.Play("Idle");
			Host.Step();
			Assert.Equal(AIBehaviors.State.Wait, ai.CurrentState);

			// Dead, none of its triggers works any more.
			mantis.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Swatter_MK1, 3));
			Assert.All(mantis.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
		}

		[Fact]
		public void J29_SlurpDroneChargesZapsAndShields()
		{
			Ground();
			GameObject player = Player(new Vector3(-20f, 0f, 0f));
			GameObject drone = Bug("Slurp Drone", Vector3.zero, DirectionUtil.DIRECTION.RIGHT, 1);
			SetField(drone.AddComponent<ElectrocutionEffect>(), "m_zapMaterial", new Material((Shader)null));
			FireBullet gun = drone.AddComponent<FireBullet>();
			gun.m_shotPrefab = Prefab("Zap");
			gun.m_shotPoint = Child(drone, "Gun Tip", new Vector3(0f, 1f, 1f)).transform;
			SlurpDrone ai = drone.AddComponent<SlurpDrone>();
			ai.m_aimJoint = Child(drone, "Aim", Vector3.up).transform;
			GameObject shield = Trigger(drone, "Shield", Vector3.zero, new Vector3(4f, 3f, 4f));
			ai.m_shieldRenderer = shield.AddComponent<Renderer>();
			ai.m_shieldAttack = shield.AddComponent<Attack>();
			ai.m_shieldAttack.m_tagsToAttack = new[] { "Player" };
			ai.m_shieldAttack.m_damageInfo = Damage(DamageInfo.DamageType.Knockback, 1);
			ai.m_shieldAttack.m_objectToMessage = drone;
			ai.m_shieldAttack.m_sendOnAttackZoneEnteredEvent = true;
			drone.SetActive(true);
			Animator animator = drone.GetComponent<Animator>();
			Host.Step();

			// In range it takes over from the bug AI, charges two seconds, then zaps until he leaves.
			player.transform.position = new Vector3(3.5f, 0f, 0f);
			Host.Step();
			Assert.Equal(AIBehaviors.State.External, drone.GetComponent<AIBehaviors>().CurrentState);
			Assert.True(animator.GetBool("Firing"));
			Host.RunFor(1.9f);
			Assert.Equal(0, Count("Zap(Clone)"));
			Host.RunFor(1.2f);
			Assert.Equal(2, Count("Zap(Clone)"));
			player.transform.position = new Vector3(12f, 0f, 0f);
			Host.Step();
			Assert.False(gun.FiringEnabled);
			Assert.False(animator.GetBool("Firing"));
			Assert.Equal(AIBehaviors.State.Wander, drone.GetComponent<AIBehaviors>().CurrentState);

			// Too close: the shield goes up and knocks him back, and is down a second later.
			player.transform.position = new Vector3(1.6f, 0f, 0f);
			Host.Step(2);
			Assert.True(ai.m_shieldRenderer.enabled);
			Assert.Equal(2, player.GetComponent<Health>().HealthValue);
			Host.RunFor(1.1f);
			Assert.False(ai.m_shieldRenderer.enabled);

			// A zap takes no hit point: it stuns the drone, shield off, for two seconds.
			player.transform.position = new Vector3(12f, 0f, 0f);
			drone.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Zapper_MK1, 1));
			Host.Step();
			Assert.Equal(1, drone.GetComponent<Health>().HealthValue);
			Assert.True(drone.GetComponent<ElectrocutionEffect>().IsBeingZapped());
			Assert.False(ai.m_shieldAttack.IsAttackEnabled());
			Host.RunFor(2.1f);
			Assert.False(drone.GetComponent<ElectrocutionEffect>().IsBeingZapped());
			Assert.True(ai.m_shieldAttack.IsAttackEnabled());
		}

		[Fact]
		public void J29_SkeeterStridesAndTakesARider()
		{
			Ground();
			GameObject player = Player(new Vector3(-20f, 0f, 0f));
			GameObject skeeter = Bug("Skeeter", Vector3.zero, DirectionUtil.DIRECTION.RIGHT, 1);
			SkeeterAI ai = skeeter.AddComponent<SkeeterAI>();
			ai.m_idleTime = 1f;
			skeeter.SetActive(true);
			Animator animator = skeeter.GetComponent<Animator>();
			BugMotor motor = skeeter.GetComponent<BugMotor>();

			// It strides forward.
			animator.Play("Idle");
			Host.Step(2);
			Assert.True(animator.GetBool("Walking"));
			Assert.Equal(2f, motor.Velocity.x, 3);

			// The player lands on its back: it stands while it takes his weight, then walks on.
			player.transform.position = new Vector3(0f, 3f, 0f);
			Host.RunFor(0.5f);
			Assert.True(animator.GetBool("Weight On"));
			animator.Play("ZakWeight_On");
			Host.Step(2);
			Assert.Equal(Vector3.zero, motor.Velocity);
			animator.Play("Walking");
			Host.Step(2);
			Assert.Equal(2f, motor.Velocity.x, 3);

			// Told to turn at the end of its water, it idles a while before it walks on.
			skeeter.SendMessage("BeginTurnAround");
			Assert.False(animator.GetBool("Walking"));
			animator.Play("Idle");
			Host.RunFor(0.9f);
			Assert.False(animator.GetBool("Walking"));
			Host.RunFor(0.2f);
			Assert.True(animator.GetBool("Walking"));
		}

		[Fact]
		public void J29_WormWalksAndTurns()
		{
			GameObject worm = new GameObject("Worm", typeof(BoxCollider), typeof(Rigidbody));
			worm.SetActive(false);
			Animation clips = worm.AddComponent<Animation>();
			WormAI ai = worm.AddComponent<WormAI>();
			ai.m_idleAnim = new AnimationClip("Idle", 1f);
			ai.m_walkAnim = new AnimationClip("Walk", 1f);
			clips.AddClip(ai.m_idleAnim, "Idle");
			clips.AddClip(ai.m_walkAnim, "Walk");
			GameObject end = Box("End Point", new Vector3(-3.2f, 0f, 0f), new Vector3(1.1f, 1f, 1f));
			end.AddComponent<SendMessageOnTriggerEnter>().m_message = "OnEndPointReached";
			end.SetActive(true);
			worm.SetActive(true);

			// Walked into its end point, it idles once through, then walks back the other way.
			Host.RunFor(2f);
			Assert.Equal(-2f, worm.transform.position.x, 1);
			Assert.True(Quaternion.Angle(worm.transform.rotation, Quaternion.Euler(0f, 180f, 0f)) < 45f);
			Assert.True(clips.IsPlaying("Idle"));
			Host.RunFor(0.9f);
			Assert.Equal(-2f, worm.transform.position.x, 1);
			Host.RunFor(2.1f);
			Assert.True(clips.IsPlaying("Walk"));
			Assert.Equal(0f, worm.transform.position.x, 0);
			Assert.True(Quaternion.Angle(worm.transform.rotation, Quaternion.identity) < 45f);
		}

		[Fact]
		public void J30_FurrySpiderStrikeJumpAndThrow()
		{
			Ground();
			GameObject player = Player(new Vector3(-20f, 0f, 0f));
			Health health = player.GetComponent<Health>();
			GameObject spider = Bug("Furry Spider", Vector3.zero, DirectionUtil.DIRECTION.LEFT, 3);
			FurrySpider ai = spider.AddComponent<FurrySpider>();
			ai.m_timeUntilJump = 0.5f;
			ai.m_timeAfterAttack = 1f;
			ai.m_playerSnapPosition = Child(spider, "Snap", new Vector3(0f, 0f, 3f)).transform;
			Sensor(spider, "Attack Sensor", new Vector3(16f, 1.6f, 16f));
			Sensor(spider, "Strike Sensor", new Vector3(4f, 1.6f, 4f));
			ai.m_damageZoneForJump = PlayerAttack(spider, new Vector3(0f, 0f, 4f), new Vector3(6f, 4f, 6f), DamageInfo.DamageType.Bug);
			spider.SetActive(true);
			Animator animator = spider.GetComponent<Animator>();

			// Close in front: it strikes and knocks him back (he gets up: the host's part).
			player.transform.position = new Vector3(-1.5f, 0f, 0f);
			Host.Step(4);
			Assert.True(animator.GetBool("Attack Mode"));
			Assert.True(animator.GetBool("Attack"));
			Assert.Equal(0f, animator.GetFloat("Attack Type"));
			animator.Play("Attack");
			Host.Step();
			Assert.Equal(2, health.HealthValue);
			Assert.False(animator.GetBool("Attack"));
			animator.Play("Idle");
			player.GetComponent<Animator>().Play("Getup", 0, 0.5f);
			Host.Step();
			player.GetComponent<Animator>().Play("Idle");

			// Further off: after a wait it jumps on him, its landing zone live only during the jump.
			player.transform.position = new Vector3(-6f, 0f, 0f);
			Host.RunFor(1.7f);
			Assert.True(animator.GetBool("Attack"));
			Assert.Equal(1f, animator.GetFloat("Attack Type"));
			animator.Play("Attack");
			Host.Step(4);
			Assert.True(ai.m_damageZoneForJump.IsAttackEnabled());
			Assert.Equal(1, health.HealthValue);
			animator.Play("Idle");
			Host.Step(2);
			Assert.False(ai.m_damageZoneForJump.IsAttackEnabled());

			// On its back: it grabs him and throws him down in front of it.
			player.transform.position = new Vector3(0f, 3f, 0f);
			Host.RunFor(0.5f);
			Assert.True(animator.GetBool("Grab"));
			animator.Play("Grab");
			Host.Step();
			Assert.False(animator.GetBool("Grab"));
			Assert.Equal(-3f, player.transform.position.x, 1);
		}

		[Fact]
		public void J31_BeePatrolsStingsAndDies()
		{
			Ground();
			GameObject player = Player(new Vector3(-40f, 0f, 0f));
			GameObject bee = Box("Bee", new Vector3(0f, 4f, 0f), Vector3.one, false);
			bee.tag = "Enemy";
			bee.layer = LayerMask.NameToLayer("Enemy");
			bee.transform.rotation = DirectionUtil.GetDirectionRotation(DirectionUtil.DIRECTION.RIGHT);
			bee.AddComponent<Rigidbody>();
			Animator animator = bee.AddComponent<Animator>();
			bee.AddComponent<ElectrocutionEffect>();
			bee.AddComponent<Health>();
			Bee ai = bee.AddComponent<Bee>();
			ai.m_attack = PlayerAttack(bee, new Vector3(0f, -2f, 0f), new Vector3(2f, 4f, 2f), DamageInfo.DamageType.Bug);
			AnimatorEventGenerator events = bee.AddComponent<AnimatorEventGenerator>();
			SetField(events, "m_animatorToMonitor", animator);
			SetField(events, "m_messageReceiver", bee);
			bee.SetActive(true);

			// It patrols right to the end of its beat and turns round there.
			Host.RunFor(1f);
			Assert.True(animator.GetBool("TurnAround"));
			Assert.True(bee.transform.position.x > 5f);
			animator.Play("Turn Around");
			Host.Step(2);
			animator.Play("Flying");
			Host.Step();
			Assert.Equal(DirectionUtil.DIRECTION.LEFT, DirectionUtil.DetectDirection(bee));

			// The player near: it closes in, winds up, dives at his head and stings.
			player.transform.position = new Vector3(-2f, 0f, 0f);
			Host.Step(3);
			Assert.True(animator.GetBool("Chase"));
			animator.CrossFade("Begin Attack", 0.1f);
			Host.RunFor(0.2f);
			animator.CrossFade("Dive", 0.1f);
			Host.RunFor(0.6f);
			Assert.True(animator.GetBool("Attack"));
			Assert.InRange(bee.transform.position.x, -3.3f, -0.7f);
			animator.Play("Attack");
			animator.SetFloat("EnableDamage", 1f);
			Host.Step(3);
			Assert.False(animator.GetBool("Attack"));
			Assert.Equal(2, player.GetComponent<Health>().HealthValue);
			animator.SetFloat("EnableDamage", 0f);
			animator.Play("Flying");
			Host.Step();
			Assert.False(ai.m_attack.IsAttackEnabled());

			// Swatted, it dies: its death state starts and it drops to the ground.
			bee.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Swatter_MK1, 1));
			Assert.True(animator.GetBool("Death"));
			animator.CrossFade("Death", 0.2f);
			Host.Step();
			Assert.False(animator.GetBool("Death"));
			Host.RunFor(2f);
			Assert.True(animator.GetBool("Hit Ground"));
			// There it stays.
			float y = bee.transform.position.y;
			Host.RunFor(1f);
			Assert.Equal(y, bee.transform.position.y, 3);
		}

		[Fact]
		public void J31_FlyingMotorWandersChasesAndGoesHome()
		{
			Ground();
			GameObject player = Player(new Vector3(-40f, 0f, 0f));
			Mosquito fly = Flier<Mosquito>("Mosquito", new Vector3(0f, 1f, 0f), DirectionUtil.DIRECTION.RIGHT, 1);
			fly.m_idleFlightRange = 4f;
			fly.gameObject.SetActive(true);
			Animator animator = fly.GetComponent<Animator>();

			// It flies its beat to the right and back.
			Host.RunFor(0.5f);
			Assert.True(fly.transform.position.x > 2f);
			Host.RunFor(0.5f);
			float x = fly.transform.position.x;
			Host.Step(5);
			Assert.True(fly.transform.position.x < x);

			// The player ahead within its chase distance: it flies at him.
			player.transform.position = new Vector3(fly.transform.position.x - 9f, 0f, 0f);
			float distance = Vector3.Distance(fly.transform.position, player.transform.position);
			Host.Step(5);
			Assert.True(animator.GetBool("Chase"));
			Assert.True(Vector3.Distance(fly.transform.position, player.transform.position) < distance);

			// He gets away: it goes back home and takes up its beat again.
			player.transform.position = new Vector3(-60f, 0f, 0f);
			Host.RunFor(3f);
			Assert.False(animator.GetBool("Chase"));
			Assert.InRange(fly.transform.position.x, 0f, 4f);
			Assert.Equal(1f, fly.transform.position.y, 1);
		}

		[Fact]
		public void J27_SafetyZoneSendsChasersHome()
		{
			Ground();
			GameObject player = Player(new Vector3(-40f, 0f, 0f));
			Mosquito fly = Flier<Mosquito>("Mosquito", new Vector3(0f, 1f, 0f), DirectionUtil.DIRECTION.LEFT, 1);
			fly.gameObject.tag = "Enemy";
			fly.gameObject.SetActive(true);
			GameObject zone = Box("Safety Zone", new Vector3(-4f, 1f, 0f), new Vector3(2f, 6f, 6f));
			zone.AddComponent<SafetyZone>();
			zone.SetActive(true);

			// Chasing the player, it flies into the zone and turns back though he is still near.
			player.transform.position = new Vector3(-8f, 0f, 0f);
			Host.RunFor(0.5f);
			float x = fly.transform.position.x;
			Host.Step(5);
			Assert.True(x > -3f);
			Assert.True(fly.transform.position.x > x);
		}

		[Fact]
		public void J33_FrogWaterMovement()
		{
			Ground();
			GameObject player = Player(new Vector3(-40f, 0f, 0f));
			GameObject pond = new GameObject("Pond");
			pond.SetActive(false);
			GameObject bob = Child(pond, "Bob", Vector3.zero);
			FrogWaterMovement water = bob.AddComponent<FrogWaterMovement>();
			water.enableFrogMovement = true;
			water.frogDescendSpeed = 2f;
			water.frogPopupSpeed = 4f;
			water.travelDistance = 1f;
			water.idleTime = 0.5f;
			GameObject frog = Child(bob, "Frog", Vector3.zero);
			frog.AddComponent<Animator>();
			Frog frogAI = frog.AddComponent<Frog>();
			frogAI.m_eyeJoints = new GameObject[0];
			frogAI.m_tongueTipJoint = Child(frog, "Tongue", Vector3.up);
			frogAI.m_beginTrackingDetector = Trigger(frog, "Watch", Vector3.zero, new Vector3(20f, 4f, 4f)).AddComponent<DetectPlayer>();
			frogAI.m_attackPlayerDetector = Trigger(frog, "Reach", Vector3.zero, new Vector3(6f, 4f, 4f)).AddComponent<DetectPlayer>();
			pond.SetActive(true);

			// It sinks its travel distance, waits, and pops back up.
			Host.RunFor(0.25f);
			Assert.Equal(-0.5f, bob.transform.position.y, 1);
			Host.RunFor(0.5f);
			Assert.Equal(-1f, bob.transform.position.y, 1);
			Host.RunFor(0.6f);
			Assert.InRange(bob.transform.position.y, 0f, 0.1f);

			// While the frog attacks, it holds still.
			Host.RunFor(0.6f);
			player.transform.position = new Vector3(2f, 0f, 0f);
			Host.Step(2);
			Assert.True(frogAI.Attacking);
			float y = bob.transform.position.y;
			Host.RunFor(0.3f);
			Assert.Equal(y, bob.transform.position.y);
		}

		[Fact]
		public void J33_TurretSection()
		{
			GameObject camera = new GameObject("Main Camera", typeof(Camera));
			GameObject turret = new GameObject("Turret");
			turret.SetActive(false);
			TurretController controller = turret.AddComponent<TurretController>();
			GameObject joint = Child(turret, "Joint", Vector3.zero);
			GameObject bolt = Prefab("Bolt");
			GameObject[] blasters = { Child(joint, "Blaster L", Vector3.left), Child(joint, "Blaster R", Vector3.right) };
			foreach (GameObject blaster in blasters)
			{
				FireBullet gun = blaster.AddComponent<FireBullet>();
				gun.m_shotPrefab = bolt;
				gun.m_shotPoint = blaster.transform;
			}
			GameObject[] damage = { Child(turret, "Smoke", Vector3.zero), Child(turret, "Fire", Vector3.zero) };
			SetField(controller, "m_turretJoint", joint);
			SetField(controller, "m_cameraTransform", camera.transform);
			SetField(controller, "m_blasters", blasters);
			SetField(controller, "m_gunJointsForRotation", new Transform[0]);
			SetField(controller, "m_damageEffects", damage);
			SetField(controller, "m_blinkingLight", Child(turret, "Light", Vector3.zero));
			turret.SetActive(true);
			Host.Step();
			ShipHealthController hud = GameManager.Instance.HUDManager.GetComponent<ShipHealthController>();
			Assert.Equal(InputManager.InputControlMode.SHOOTER, GameManager.Instance.InputManager.ControlMode);
			Assert.Same(joint.transform, camera.transform.parent);
			Assert.Equal(5, hud.m_healthIcons.Count(i => i.activeSelf));
			Assert.False(damage[0].activeSelf);

			// Steering turns the guns up to their limit; fire shoots from both, four times a second.
			Input.SetAxis("Horizontal", 1f);
			Input.SetButton("Fire", true);
			Host.RunFor(2f);
			Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, joint.transform.rotation), 1);
			Assert.InRange(Count("Bolt(Clone)"), 14, 18);
			Input.SetButton("Fire", false);
			Host.Step(2);
			Assert.False(blasters[0].GetComponent<FireBullet>().FiringEnabled);

			// Each hit lights a damage effect and takes an icon off the HUD; the fifth restarts.
			turret.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Bug, 1));
			Assert.True(damage[0].activeSelf);
			Assert.Equal(4, hud.m_healthIcons.Count(i => i.activeSelf));
			for (int i = 0; i < 4; i++) turret.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Bug, 1));
			Assert.Equal(0, hud.m_healthIcons.Count(i => i.activeSelf));
			Host.Step();
			Assert.False(turret);
		}
	}
}
