using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Health, the sensors and triggers, and the enemies and hazards that hurt the player. The scene
	// helpers here are shared with EnemyTests.
	public class HealthAndEnemyTests : Scene
	{
		// An inactive object with a box collider: the test sets the fields of its scripts, then
		// activates it, so that their Awake runs on the values a scene would hold.
		internal static GameObject Box(string name, Vector3 at, Vector3 size, bool trigger = true)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.transform.position = at;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return go;
		}

		internal static void Ground()
		{
			GameObject ground = Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 10f), false);
			ground.layer = LayerMask.NameToLayer("Terrain");
			ground.SetActive(true);
		}

		// The platformer player as PlayerStart makes it, with the scene's side-scrolling camera.
		internal static GameObject Player(Vector3 at)
		{
			GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(SideScrollerCamera));
			camera.tag = "MainCamera";
			GameManager.Instance.CreatePlayer(at, PlayerStateManager.PlayerType.Platformer, CharacterType.Zak);
			Host.Step();
			return GameManager.Instance.PlayerObject;
		}

		internal static DamageInfo Damage(DamageInfo.DamageType type, int amount)
		{
			return new DamageInfo { damageType = type, damageAmount = amount };
		}

		static DamageZone Zone(Vector3 at, DamageInfo info)
		{
			GameObject go = Box("Damage Zone", at, new Vector3(2f, 4f, 4f));
			DamageZone zone = go.AddComponent<DamageZone>();
			zone.m_damageInfo = info;
			zone.m_dealDamageInstantly = true;
			zone.m_secondsBetweenDamage = 1f;
			go.SetActive(true);
			return zone;
		}

		// A prefab: kept under an inactive holder, so nothing of it runs, as with an asset; its copies
		// are active.
		internal static GameObject Prefab(string name)
		{
			GameObject holder = new GameObject("Prefabs");
			holder.SetActive(false);
			GameObject prefab = new GameObject(name);
			prefab.transform.parent = holder.transform;
			return prefab;
		}

		internal static GameObject Child(GameObject parent, string name, Vector3 localPosition)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			child.transform.localPosition = localPosition;
			child.transform.localRotation = Quaternion.identity;
			return child;
		}

		internal static GameObject Trigger(GameObject parent, string name, Vector3 localPosition, Vector3 size)
		{
			GameObject go = Child(parent, name, localPosition);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			return go;
		}

		internal static ObjectSensor Sensor(GameObject parent, string name, Vector3 size)
		{
			ObjectSensor sensor = Trigger(parent, name, Vector3.zero, size).AddComponent<ObjectSensor>();
			sensor.sensorName = name;
			return sensor;
		}

		internal static Attack PlayerAttack(GameObject parent, Vector3 localPosition, Vector3 size, DamageInfo.DamageType type)
		{
			Attack attack = Trigger(parent, "Attack", localPosition, size).AddComponent<Attack>();
			attack.m_tagsToAttack = new[] { "Player" };
			attack.m_damageInfo = Damage(type, 1);
			return attack;
		}

		// A ground bug as a scene holds it, inactive until the test activates it.
		internal static GameObject Bug(string name, Vector3 at, DirectionUtil.DIRECTION facing, int hitPoints)
		{
			GameObject bug = Box(name, at, new Vector3(1f, 1f, 2f), false);
			bug.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
			bug.tag = "Enemy";
			bug.layer = LayerMask.NameToLayer("Enemy");
			bug.transform.rotation = DirectionUtil.GetDirectionRotation(facing);
			bug.AddComponent<Rigidbody>();
			bug.AddComponent<Animator>();
			bug.AddComponent<Health>().m_maxHealth = hitPoints;
			BugMotor motor = bug.AddComponent<BugMotor>();
			motor.m_attackOnBackInfo = new DamageInfo();
			motor.m_groundDetectOrigin = new Vector3(0f, 0.5f, 0f);
			motor.m_cliffDetectOrigin = new Vector3(0f, 0.5f, 1f);
			motor.m_wallDetectOrigin = new Vector3(0f, 0.5f, 0f);
			return bug;
		}

		[Fact]
		public void J19_DamageDeathAndRevive()
		{
			Ground();
			GameObject player = Player(Vector3.zero);
			Health health = player.GetComponent<Health>();

			GameObject checkpoint = Box("Checkpoint", new Vector3(10f, 1f, 0f), new Vector3(2f, 4f, 4f));
			Checkpoint cp = checkpoint.AddComponent<Checkpoint>();
			cp.m_spawnPoint = new GameObject("Spawn").transform;
			cp.m_spawnPoint.position = new Vector3(10f, 0f, 0f);
			cp.m_exitDirection = DirectionUtil.DIRECTION.LEFT;
			checkpoint.SetActive(true);
			player.transform.position = new Vector3(10f, 0f, 0f);
			Host.Step(2);

			// A bug's bite: one hit point, the damage animation, no more damage until it ends.
			Zone(new Vector3(30f, 1f, 0f), Damage(DamageInfo.DamageType.Bug, 1));
			player.transform.position = new Vector3(30f, 0f, 0f);
			Host.Step(2);
			Assert.Equal(2, health.HealthValue);
			Assert.True(player.GetComponent<Animator>().GetBool("TakeDamage"));
			Assert.False(health.m_enableDamage);

			// A fish swallows him: dead at once, back at the checkpoint facing left with full health.
			player.SendMessage("Kill", DamageInfo.DamageType.Fish);
			Assert.False(health.IsAlive);
			Assert.True(health.m_invincible);
			Host.RunFor(3.5f);
			Assert.True(health.IsAlive);
			Assert.Equal(3, health.HealthValue);
			Assert.False(health.m_invincible);
			Assert.Equal(10f, player.transform.position.x, 1);
			Assert.Equal(DirectionUtil.DIRECTION.LEFT, DirectionUtil.DetectDirection(player));
		}

		[Fact]
		public void J28_GroundBug()
		{
			Ground();
			GameObject wall = Box("Wall", new Vector3(3f, 2f, 0f), new Vector3(1.6f, 4f, 10f), false);
			wall.layer = LayerMask.NameToLayer("Terrain");
			wall.SetActive(true);
			GameObject player = Player(new Vector3(-25f, 0f, 0f));
			Health playerHealth = player.GetComponent<Health>();

			GameObject biomass = Prefab("Biomass");
			biomass.AddComponent<SphereCollider>();
			GameObject bug = Bug("Mite", new Vector3(1.5f, 0f, 0f), DirectionUtil.DIRECTION.RIGHT, 2);
			bug.AddComponent<AIBehaviors>();
			bug.AddComponent<ElectrocutionEffect>();
			bug.AddComponent<BugDeath>().objs = new[] { biomass };
			Sensor(bug, "Chase Sensor", new Vector3(6f, 4f, 16f));
			Sensor(bug, "Attack_Sensor", new Vector3(4f, 4f, 3f));
			PlayerAttack(bug, new Vector3(0f, 0.5f, 1f), new Vector3(4f, 3f, 2f), DamageInfo.DamageType.Bug);
			bug.SetActive(true);
			Animator animator = bug.GetComponent<Animator>();
			Health health = bug.GetComponent<Health>();

			// Wandering up to a wall, it turns round when its turn animation ends.
			Host.Step(3);
			Assert.True(animator.GetBool("Turn Around"));
			animator.Play("Turn Around");
			Host.Step(2);
			animator.Play("Walking");
			Host.Step(2);
			Assert.Equal(DirectionUtil.DIRECTION.LEFT, bug.GetComponent<BugMotor>().FacingDirection);
			Assert.Equal(DirectionUtil.DIRECTION.LEFT, DirectionUtil.DetectDirection(bug));

			// The player comes into the chase sensor, then into the attack sensor: chase, then bite.
			player.transform.position = new Vector3(-4f, 0f, 0f);
			Host.Step(3);
			Assert.Equal(AIBehaviors.State.Chase, bug.GetComponent<AIBehaviors>().CurrentState);
			Assert.True(animator.GetBool("Chasing"));
			player.transform.position = new Vector3(0.2f, 0f, 0f);
			Host.Step(3);
			Assert.Equal(AIBehaviors.State.Attack, bug.GetComponent<AIBehaviors>().CurrentState);
			Assert.False(animator.GetBool("Chasing"));
			animator.Play("Attack");
			animator.SetFloat("DamageEnable", 1f);
			Host.Step(3);
			Assert.Equal(2, playerHealth.HealthValue);
			animator.SetFloat("DamageEnable", 0f);
			animator.Play("Idle");
			Host.Step(2);
			Assert.Equal(AIBehaviors.State.Wait, bug.GetComponent<AIBehaviors>().CurrentState);

			// Two swats: the damage animation, then it splats into biomass and is gone.
			player.transform.position = new Vector3(-20f, 0f, 0f);
			Host.RunFor(1.5f);
			DamageInfo swat = Damage(DamageInfo.DamageType.Swatter_MK1, 1);
			bug.SendMessage("TakeDamage", swat);
			Assert.True(animator.GetBool("Take Damage"));
			Host.RunFor(1.5f);
			bug.SendMessage("TakeDamage", swat);
			Assert.False(health.IsAlive);
			Assert.Equal(AIBehaviors.State.Dying, bug.GetComponent<AIBehaviors>().CurrentState);
			Host.Step();
			Assert.False(bug);
			Assert.NotEmpty(Object.FindObjectsOfType<SphereCollider>());
		}

		[Fact]
		public void J27_TriggerHelpers()
		{
			Ground();
			GameObject player = Player(new Vector3(-20f, 0f, 0f));
			Health health = player.GetComponent<Health>();

			// A cave mouth: shows its enemies while the player is inside, shuts a gate, drops a
			// vine, takes the controls; a drip that hits him is gone; a trigger that works once.
			GameObject mouth = Box("Cave Mouth", new Vector3(10f, 1f, 0f), new Vector3(4f, 4f, 4f));
			GameObject ant = Child(mouth, "Ant", Vector3.zero);
			mouth.AddComponent<EnemySector>();
			GameObject gate = Box("Gate", new Vector3(14f, 1f, 0f), new Vector3(1f, 4f, 4f), false);
			gate.SetActive(true);
			mouth.AddComponent<disableColliderJD>().colliderToDisable = gate;
			GameObject vine = new GameObject("Vine");
			mouth.AddComponent<DisableObjectJD>().objectToDisable = vine;
			mouth.AddComponent<disablePlayerControlsJD>();
			mouth.SetActive(true);
			GameObject once = Box("Once", new Vector3(10f, 1f, 0f), new Vector3(4f, 4f, 4f));
			once.AddComponent<triggerOnlyOnceJD>();
			once.SetActive(true);
			GameObject drip = Box("Drip", new Vector3(10f, 1.5f, 0f), new Vector3(1f, 1f, 1f));
			drip.AddComponent<DestroyOnHit>().m_tagToHit = new[] { "Player" };
			drip.SetActive(true);
			Assert.False(ant.activeSelf);

			player.transform.position = new Vector3(10f, 0f, 0f);
			Host.Step(2);
			Assert.True(ant.activeSelf);
			Assert.False(gate.GetComponent<Collider>().enabled);
			Assert.False(vine.activeSelf);
			Assert.False(once.GetComponent<Collider>().enabled);
			Assert.False(drip);
			Assert.False(player.GetComponent<PlayerPlatformerController>().enabled);
			player.transform.position = new Vector3(-20f, 0f, 0f);
			Host.Step(2);
			Assert.False(ant.activeSelf);

			// Nettles sting on entering and each second inside; the detector beside them sees the
			// player until he dies.
			Zone(Vector3.up, Damage(DamageInfo.DamageType.Ant, 1));
			GameObject watch = Box("Watch", Vector3.up, new Vector3(4f, 4f, 4f));
			DetectPlayer detector = watch.AddComponent<DetectPlayer>();
			watch.SetActive(true);
			player.transform.position = Vector3.zero;
			Host.Step(2);
			Assert.Equal(2, health.HealthValue);
			Assert.True(detector.PlayerInArea);
			Host.RunFor(1.1f);
			Assert.Equal(1, health.HealthValue);
			Host.RunFor(1f);
			Assert.False(health.IsAlive);
			Assert.False(detector.PlayerInArea);
		}

		[Fact]
		public void J29_AphidTermiteRoach()
		{
			Ground();
			GameObject player = Player(new Vector3(-20f, 0f, 0f));
			Health playerHealth = player.GetComponent<Health>();

			// An aphid the player lands on is squashed; its sting zone stops hurting.
			GameObject aphid = Bug("Aphid", Vector3.zero, DirectionUtil.DIRECTION.RIGHT, 3);
			aphid.AddComponent<Aphid>().m_allowSquashing = true;
			GameObject sting = Trigger(aphid, "Sting", Vector3.zero, Vector3.one);
			sting.AddComponent<DamageZone>().m_damageInfo = Damage(DamageInfo.DamageType.Bug, 1);
			aphid.SetActive(true);
			player.transform.position = new Vector3(0f, 3f, 0f);
			Host.RunFor(1f);
			Assert.False(aphid.GetComponent<Health>().IsAlive);
			Assert.True(aphid.GetComponent<Animator>().GetBool("Death"));
			Assert.False(sting.GetComponent<DamageZone>().DamageEnabled);
			Assert.Equal(3, playerHealth.HealthValue);

			// A zapped termite swells and explodes, hurting the player beside it, then is gone.
			GameObject termite = Bug("Termite", new Vector3(-10f, 0f, 0f), DirectionUtil.DIRECTION.RIGHT, 3);
			termite.AddComponent<AIBehaviors>();
			termite.AddComponent<BugDeath>();
			termite.AddComponent<TermiteAI>();
			PlayerAttack(termite, Vector3.zero, new Vector3(6f, 4f, 6f), DamageInfo.DamageType.Explosion);
			termite.SetActive(true);
			Host.Step();
			termite.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Zapper_MK1, 1));
			Assert.True(termite.GetComponent<Animator>().GetBool("Explode"));
			player.transform.position = new Vector3(-8f, 0f, 0f);
			termite.GetComponent<Animator>().Play("Explode", 0, 0.8f);
			Host.Step(3);
			Assert.False(termite.GetComponent<Health>().IsAlive);
			Assert.NotNull(GameObject.Find("TermiteExplosion(Clone)"));
			Assert.Equal(2, playerHealth.HealthValue);
			Host.RunFor(5.5f);
			Assert.False(termite);

			// A roach shrugs off a swat and shoves the player away.
			GameObject roach = Bug("Roach", new Vector3(20f, 0f, 0f), DirectionUtil.DIRECTION.LEFT, 1);
			roach.AddComponent<Roach>();
			roach.SetActive(true);
			roach.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Swatter_MK1, 1));
			Assert.True(roach.GetComponent<Health>().IsAlive);
			Assert.True(roach.GetComponent<Animator>().GetBool("Take Damage"));
			player.transform.position = new Vector3(19.5f, 0f, 0f);
			Host.Step(2);
			Assert.True(player.GetComponent<Animator>().GetBool("KnockBack"));
			Assert.Equal(2, playerHealth.HealthValue);
		}

		[Fact]
		public void J30_LadyBugPillBugSpider()
		{
			Ground();
			GameObject player = Player(new Vector3(-20f, 0f, 0f));
			Health playerHealth = player.GetComponent<Health>();

			// A pill bug curls up into a ball when the player comes near.
			GameObject pill = new GameObject("Pill Bug");
			pill.SetActive(false);
			PillBug pillBug = pill.AddComponent<PillBug>();
			GameObject open = Bug("Open", new Vector3(-40f, 0f, 0f), DirectionUtil.DIRECTION.RIGHT, 1);
			open.transform.parent = pill.transform;
			open.AddComponent<IdleWanderState>();
			open.AddComponent<PullBugUncurled>().m_pillBugRoot = pillBug;
			open.SetActive(true);
			GameObject closed = Child(pill, "Closed", new Vector3(-40f, 0f, 0f));
			closed.AddComponent<Rigidbody>();
			closed.AddComponent<Animator>();
			PillBugCurledUp ball = closed.AddComponent<PillBugCurledUp>();
			ball.m_attack = closed.GetComponent<Attack>();
			ball.m_attack.m_damageInfo = Damage(DamageInfo.DamageType.PillBug, 1);
			ball.m_pillBugRoot = pillBug;
			ball.m_mainJoint = closed;
			pillBug.m_openRoot = open;
			pillBug.m_closedRoot = closed;
			Sensor(pill, "Player Sensor", new Vector3(12f, 4f, 4f)).transform.position = new Vector3(-40f, 1f, 0f);
			pill.SetActive(true);
			player.transform.position = new Vector3(-36f, 0f, 0f);
			Host.RunFor(2.2f);
			Assert.True(open.GetComponent<Animator>().GetBool("Roll Up"));
			open.GetComponent<Animator>().Play("Ball Up", 0, 1f);
			Host.Step(2);
			Assert.True(closed.activeSelf);
			Assert.False(open.activeSelf);
			// It unrolls, and the bug is back on its legs rather than curling straight up again.
			closed.GetComponent<Animator>().Play("Unball", 0, 1f);
			Host.Step(2);
			Assert.True(open.activeSelf);

			// A ladybug charges the player it sees; its swatted shell takes nothing, its back does.
			GameObject lady = Bug("Ladybug", Vector3.zero, DirectionUtil.DIRECTION.RIGHT, 1);
			lady.AddComponent<IdleWanderState>();
			LadyBug ladyBug = lady.AddComponent<LadyBug>();
			ladyBug.m_chargeDetector = Trigger(lady, "Eyes", Vector3.zero, new Vector3(4f, 4f, 20f)).AddComponent<DetectPlayer>();
			ladyBug.m_grabPoint = Child(lady, "Mouth", new Vector3(0f, 0f, 1f)).transform;
			Sensor(lady, "Mouth Sensor", new Vector3(4f, 4f, 3f));
			lady.SetActive(true);
			Animator ladyAnimator = lady.GetComponent<Animator>();
			player.transform.position = new Vector3(6f, 0f, 0f);
			Host.Step(2);
			Assert.True(ladyAnimator.GetBool("Charge"));
			ladyAnimator.Play("Charge");
			player.transform.position = new Vector3(1f, 0f, 0f);
			Host.Step(2);
			Assert.False(playerHealth.IsAlive);
			Assert.Same(ladyBug.m_grabPoint, player.transform.parent);
			lady.SendMessage("TakeDamage", new DamageInfo { damageType = DamageInfo.DamageType.Swatter_MK1, damageAmount = 1, attackingObject = player });
			Assert.True(lady.GetComponent<Health>().IsAlive);
			GameObject behind = new GameObject("Behind");
			behind.transform.position = new Vector3(-3f, 0f, 0f);
			lady.SendMessage("TakeDamage", new DamageInfo { damageType = DamageInfo.DamageType.Swatter_MK1, damageAmount = 1, attackingObject = behind });
			Assert.False(lady.GetComponent<Health>().IsAlive);
		}

		[Fact]
		public void J30_WebSpider()
		{
			Ground();
			GameObject player = Player(new Vector3(-20f, 0f, 0f));

			// A spider drops on the player below it, wraps him in its web and kills him.
			GameObject nest = new GameObject("Nest");
			nest.SetActive(false);
			GameObject spider = Child(nest, "Spider", new Vector3(0f, 8f, 0f));
			Animator animator = spider.AddComponent<Animator>();
			SpiderAI ai = spider.AddComponent<SpiderAI>();
			ai.m_landTarget = Child(nest, "Land", new Vector3(0f, 1f, 0f));
			ai.m_bundlePosition = Child(spider, "Bundle", Vector3.zero);
			Trigger(nest, "Sense", new Vector3(0f, 4f, 0f), new Vector3(4f, 10f, 4f)).AddComponent<SpideySense>();
			Trigger(spider, "Body", Vector3.zero, new Vector3(2f, 2f, 2f)).AddComponent<SpiderCollision>();
			nest.SetActive(true);
			player.transform.position = Vector3.zero;
			Host.RunFor(1f);
			Assert.True(animator.GetBool("Grab"));
			Assert.Same(ai.m_bundlePosition.transform, player.transform.parent);
			PlayerWebbing webbing = player.GetComponentInChildren<PlayerWebbing>();
			int errors = Debug.errorCount;
			animator.Play("Grab");
			Host.Step();
			Assert.False(player.GetComponent<Health>().IsAlive);
			Assert.True(webbing.m_web.activeSelf);

			// The grab over, he is revived out of the web.
			animator.Play("Idle Ground");
			Host.Step(3);
			Assert.True(player.GetComponent<Health>().IsAlive);
			Assert.False(webbing.m_web.activeSelf);
			Assert.Equal(errors, Debug.errorCount);
		}
		// A flier as a scene holds it, inactive until the test activates it.
		internal static T Flier<T>(string name, Vector3 at, DirectionUtil.DIRECTION facing, int hitPoints) where T : FlyingMotor
		{
			GameObject go = Box(name, at, Vector3.one, false);
			go.transform.rotation = DirectionUtil.GetDirectionRotation(facing);
			go.AddComponent<Rigidbody>();
			go.AddComponent<Animator>();
			go.AddComponent<ElectrocutionEffect>();
			go.AddComponent<Health>().m_maxHealth = hitPoints;
			T flier = go.AddComponent<T>();
			flier.m_targetOffsetHeight = 1f;
			return flier;
		}

		[Fact]
		public void J31_Fliers()
		{
			Ground();
			GameObject player = Player(Vector3.zero);
			Health playerHealth = player.GetComponent<Health>();

			// A drone ball shrugs off swats until a zap stuns it; then a swat finishes it.
			SlurpDroneBall ball = Flier<SlurpDroneBall>("Drone Ball", new Vector3(-30f, 1f, 0f), DirectionUtil.DIRECTION.RIGHT, 2);
			ball.gameObject.AddComponent<FireBullet>();
			ball.GetComponent<ElectrocutionEffect>().m_automaticOnDamage = false;
			ball.gameObject.SetActive(true);
			Host.Step();
			DamageInfo swat = Damage(DamageInfo.DamageType.Swatter_MK1, 1);
			ball.SendMessage("TakeDamage", swat);
			Assert.Equal(2, ball.GetComponent<Health>().HealthValue);
			ball.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Zapper_MK1, 1));
			Assert.Equal(1, ball.GetComponent<Health>().HealthValue);
			Assert.True(ball.GetComponent<ElectrocutionEffect>().IsBeingZapped());
			// The stun lasts its three seconds, whatever the frame rate.
			Host.RunFor(2.8f);
			Assert.True(ball.GetComponent<ElectrocutionEffect>().IsBeingZapped());
			ball.SendMessage("TakeDamage", swat);
			Assert.False(ball.GetComponent<Health>().IsAlive);
			Host.Step();
			Assert.False(ball);

			// A mosquito closes in and stings; with one hit point left, the sting kills.
			playerHealth.MaxHealth = 1;
			Mosquito mosquito = Flier<Mosquito>("Mosquito", new Vector3(4f, 1f, 0f), DirectionUtil.DIRECTION.LEFT, 1);
			mosquito.gameObject.SetActive(true);
			Host.RunFor(1f);
			Animator animator = mosquito.GetComponent<Animator>();
			Assert.True(animator.GetBool("Attack"));
			animator.Play("Attack");
			Host.Step(2);
			Assert.True(animator.GetBool("Kill"));
			Assert.False(playerHealth.IsAlive);
			Assert.Equal(5f, player.GetComponent<Animator>().GetFloat("DeathRandom"));
		}
		internal static void SetField(object target, string field, object value)
		{
			target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
		}

		[Fact]
		public void J32_AntColony()
		{
			Ground();
			PatrolRoute route = Make<PatrolRoute>("Route");
			route.m_patrolPoints = new[] { Make<PatrolPoint>("Start"), Make<PatrolPoint>("End") };
			route.m_patrolPoints[1].transform.position = new Vector3(40f, 0f, 0f);

			GameObject ant = Prefab("Ant");
			ant.AddComponent<BoxCollider>();
			ant.AddComponent<Rigidbody>();
			ant.AddComponent<Animator>();
			ant.AddComponent<ElectrocutionEffect>();
			ant.AddComponent<Health>().m_maxHealth = 3;
			ant.AddComponent<SpawnObject>();
			AntAI antAI = ant.AddComponent<AntAI>();
			antAI.m_detectorForPickup = Sensor(ant, "Pickup", new Vector3(2f, 2f, 2f)).gameObject;
			antAI.m_detectorForPickup.GetComponent<ObjectSensor>().m_tagsToDetect = new string[0];
			antAI.m_holdPoint = Child(ant, "Hold", Vector3.up).transform;

			// An ant hole sends its ants along the route: one picks up the crate on its way.
			GameObject hole = new GameObject("Ant Hole");
			hole.SetActive(false);
			hole.AddComponent<AntSpawnPoint>().m_patrolRoute = route;
			hole.GetComponent<SpawnPoint>().m_objectToSpawn = ant;
			hole.GetComponent<SpawnPoint>().m_secondsBetweenSpawns = 10f;
			GameObject crate = Box("Crate", new Vector3(8f, 0.5f, 0f), Vector3.one, false);
			crate.AddComponent<Rigidbody>();
			crate.AddComponent<Liftable>();
			crate.SetActive(true);
			GameObject end = Box("End Zone", new Vector3(20f, 0f, 0f), new Vector3(1f, 4f, 4f));
			end.AddComponent<SendMessageOnTriggerEnter>().m_message = "OnAntEndZone";
			end.SetActive(true);
			hole.SetActive(true);
			Host.RunFor(2.5f);
			AntAI worker = Object.FindObjectOfType<AntAI>();
			Assert.Same(route, worker.m_patrolRoute);
			Assert.True(worker.transform.position.x > 10f);
			Assert.Same(crate.GetComponent<Liftable>(), worker.CarriedObject);
			Assert.Same(worker.transform, crate.transform.parent);

			// Zapped, it dies and drops the crate; the hole sends the next ant after ten seconds.
			worker.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Zapper_MK1, 3));
			Assert.True(worker.GetComponent<Animator>().GetBool("Dying"));
			Assert.Null(crate.transform.parent);
			Assert.False(worker.collider.enabled);
			Host.RunFor(8f);
			Assert.Equal(2, Object.FindObjectsOfType<AntAI>().Length);

			// The next ant takes the crate on to the end zone, where it drops it and is removed.
			Host.RunFor(4f);
			Assert.Single(Object.FindObjectsOfType<AntAI>());
			Assert.Null(crate.transform.parent);

			// A wave spawner's bugs have one hit point and only the weapons hurt them.
			GameObject nest = new GameObject("Nest");
			nest.SetActive(false);
			nest.transform.position = new Vector3(-50f, 0f, 0f);
			SpawnManager waves = nest.AddComponent<SpawnManager>();
			SpawnManager.SpawnWaveInfo wave = new SpawnManager.SpawnWaveInfo { m_numberOfSpawns = 1, m_minSecondsBetweenSpawns = 0.1f, m_maxSecondsBetweenSpawns = 0.1f };
			SetField(waves, "m_spawnWaves", new[] { wave, wave });
			SetField(waves, "m_spawnRegions", new[] { nest.AddComponent<SpawnRegion>() });
			GameObject mite = Prefab("Mite");
			mite.AddComponent<Health>().m_maxHealth = 5;
			mite.AddComponent<SpawnObject>();
			mite.AddComponent<BugDeath>();
			SetField(waves, "m_spawnObjects", new[] { mite });
			nest.AddComponent<CreateWeakSpawnObject>();
			nest.AddComponent<SpawnNextWave>();
			nest.SetActive(true);
			Host.RunFor(0.5f);
			Health weak = GameObject.Find("Mite(Clone)").GetComponent<Health>();
			weak.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Bug, 1));
			Assert.True(weak.IsAlive);
			weak.SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Swatter_MK1, 1));
			Assert.False(weak.IsAlive);

			// The wave cleared, the second and last comes; when it is cleared nothing more does.
			Host.RunFor(0.5f);
			GameObject.Find("Mite(Clone)").SendMessage("TakeDamage", Damage(DamageInfo.DamageType.Swatter_MK1, 1));
			Host.RunFor(0.5f);
			Assert.Null(GameObject.Find("Mite(Clone)"));
		}

		[Fact]
		public void J33_Hazards()
		{
			Ground();
			GameObject player = Player(Vector3.zero);
			Health health = player.GetComponent<Health>();

			// A fish follows the player who passes its trigger; its mouth kills at once.
			GameObject fish = Box("Fish", new Vector3(-30f, 1f, 0f), Vector3.one);
			fish.AddComponent<Rigidbody>();
			fish.AddComponent<Animator>();
			fish.AddComponent<Fish>();
			fish.AddComponent<DieOnTouchTrigger>().m_damageType = DamageInfo.DamageType.Fish;
			fish.SetActive(true);
			GameObject pool = Box("Pool", new Vector3(-10f, 1f, 0f), new Vector3(4f, 4f, 4f));
			pool.AddComponent<FishTrigger>().m_fish = fish.GetComponent<Fish>();
			pool.SetActive(true);
			GameObject end = Box("Fish End", new Vector3(-50f, 1f, 0f), new Vector3(2f, 4f, 4f));
			end.AddComponent<FishEnd>().m_fish = fish.GetComponent<Fish>();
			end.SetActive(true);
			player.transform.position = new Vector3(-10f, 0f, 0f);
			Host.Step(2);
			Assert.True(fish.GetComponent<Animator>().GetBool("Chase"));
			fish.transform.position = new Vector3(-10f, 1f, 0f);
			Host.Step(2);
			Assert.False(health.IsAlive);
			fish.transform.position = new Vector3(-50f, 1f, 0f);
			Host.Step(2);
			Assert.False(fish.GetComponent<Animator>().GetBool("Chase"));
			Host.RunFor(3.5f);
			Assert.True(health.IsAlive);

			// A frog's eyes follow the player it sees; when he enters its reach it shoots its tongue and
			// swallows him.
			GameObject frog = new GameObject("Frog");
			frog.SetActive(false);
			frog.transform.position = new Vector3(20f, 0f, 0f);
			Animator frogAnimator = frog.AddComponent<Animator>();
			Frog frogAI = frog.AddComponent<Frog>();
			GameObject eye = Child(frog, "Eye", Vector3.up);
			frogAI.m_eyeJoints = new[] { eye };
			frogAI.m_tongueTipJoint = Child(frog, "Tongue", Vector3.up);
			frogAI.m_beginTrackingDetector = Trigger(frog, "Watch", Vector3.zero, new Vector3(20f, 4f, 4f)).AddComponent<DetectPlayer>();
			frogAI.m_attackPlayerDetector = Trigger(frog, "Reach", Vector3.zero, new Vector3(6f, 4f, 4f)).AddComponent<DetectPlayer>();
			frog.SetActive(true);
			player.transform.position = new Vector3(12f, 0f, 0f);
			Host.RunFor(1f);
			Assert.True(eye.transform.forward.x < -0.9f);
			player.transform.position = new Vector3(18f, 0f, 0f);
			Host.Step(2);
			Assert.True(frogAnimator.GetBool("Attack"));
			frogAnimator.Play("Attack");
			frogAnimator.SetFloat("Grab", 1f);
			Host.Step(2);
			Assert.False(health.IsAlive);
			Assert.Same(frogAI.m_tongueTipJoint.transform, player.transform.parent);
		}

		[Fact]
		public void J33_FlyTrap()
		{
			Ground();
			GameObject player = Player(Vector3.zero);
			Health health = player.GetComponent<Health>();

			// The player lands on a fly trap's pad: it shuts on him, its pad is back two seconds into
			// the shut, then it opens and lets him out.
			GameObject trap = new GameObject("Fly Trap");
			trap.SetActive(false);
			Animation clips = trap.AddComponent<Animation>();
			FlyTrap flyTrap = trap.AddComponent<FlyTrap>();
			flyTrap.m_idleAnim = new AnimationClip("Idle", 1f);
			flyTrap.m_beginClampShutAnim = new AnimationClip("Begin Shut", 0.5f);
			flyTrap.m_clampShutAnim = new AnimationClip("Shut", 3f);
			flyTrap.m_clampShutWithBulgeAnim = new AnimationClip("Shut Bulge", 3f);
			foreach (AnimationClip clip in new[] { flyTrap.m_idleAnim, flyTrap.m_beginClampShutAnim, flyTrap.m_clampShutAnim, flyTrap.m_clampShutWithBulgeAnim })
				clips.AddClip(clip, clip.name);
			GameObject pad = Box("Pad", new Vector3(20f, 0.25f, 0f), new Vector3(3f, 0.5f, 3f), false);
			pad.transform.parent = trap.transform;
			pad.AddComponent<FlyTrapPlatform>();
			pad.SetActive(true);
			trap.SetActive(true);
			player.transform.position = new Vector3(20f, 0.6f, 0f);
			Host.RunFor(1f);
			Assert.False(health.IsAlive);
			Assert.True(clips.IsPlaying("Shut Bulge"));
			Assert.False(pad.collider.enabled);
			Host.RunFor(1.7f);
			Assert.True(clips.IsPlaying("Shut Bulge"));
			Assert.True(pad.collider.enabled);
			Host.RunFor(1.8f);
			Assert.True(health.IsAlive);
			Assert.Equal(3, health.HealthValue);
		}

		[Fact]
		public void Health_InvincibleTakesNeitherDamageNorKill()
		{
			Ground();
			GameObject player = Player(Vector3.zero);
			Make<PlayerInvincible>();
			Zone(Vector3.up, Damage(DamageInfo.DamageType.Ant, 1));
			Host.Step(2);
			player.SendMessage("Kill", DamageInfo.DamageType.Frog);
			Assert.Equal(3, player.GetComponent<Health>().HealthValue);
		}

		[Fact]
		public void Health_ReceiversChangeOnlyTheirCopyOfTheHit()
		{
			// One swing of the swatter over a roach and a bug: the roach cancels its share only.
			GameObject roach = Bug("Roach", Vector3.zero, DirectionUtil.DIRECTION.LEFT, 1);
			roach.AddComponent<Roach>();
			roach.SetActive(true);
			GameObject bug = Bug("Mite", Vector3.right, DirectionUtil.DIRECTION.LEFT, 1);
			bug.SetActive(true);
			DamageInfo swing = Damage(DamageInfo.DamageType.Swatter_MK1, 1);
			roach.SendMessage("TakeDamage", swing);
			bug.SendMessage("TakeDamage", swing);
			Assert.True(roach.GetComponent<Health>().IsAlive);
			Assert.False(bug.GetComponent<Health>().IsAlive);
			Assert.Equal(1, swing.damageAmount);
		}
	}
}
