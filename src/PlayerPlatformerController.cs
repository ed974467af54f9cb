/*
 * Runs a side-scrolling player character in Unity. Update reads input, runs swatter attacks,
 * zapper firing and idle variations, and caches the base-layer animator states. OnAnimatorMove
 * then turns that input into jumps, double jumps, wall slides, ledge hangs, turns and a
 * CharacterController move. The two loops share state through fields such as jumpPressed,
 * m_desiredMoveSpeed, m_velocity and the cached AnimatorStateInfo values. Damage, death and revive
 * are handled by message methods that set flags (m_dying, m_gettingKnocked, m_hanging) which both
 * loops check first. Start must run before either loop, because it caches components, the tint
 * materials and the attack layer mask.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Liftable))]
[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("Player/Platformer/Player Platformer Controller")]
[RequireComponent(typeof(Health))]
[RequireComponent(typeof(CheckpointManager))]
public partial class PlayerPlatformerController : MonoBehaviour
{
	// Animation layers
    private const int ANIMATION_LAYER_BASE = 0;
    /// <summary>
    /// Indices of Animator layers. The arm layers are switched by EquipWeapon, the attack layer by
    /// ProcessAttack, the deaths layer by OnDead and Revive, and the crouch layer by
    /// UpdateCrouchState. The shoot layer is switched by BeginFiring and EndFiring.
    /// </summary>
    private const int ANIMATION_LAYER_ARM_SWATTER = 1;
    private const int ANIMATION_LAYER_ATTACK = 2;
    private const int ANIMATION_LAYER_DEATHS = 3;
    private const int ANIMATION_LAYER_ARM_GUN = 4;
    private const int ANIMATION_LAYER_CROUCH = 5;
    private const int ANIMATION_LAYER_SHOOT = 7;
	
	/// <summary>
	/// The min and max bound the random "DeathRandom" float picked by OnDead's default case. The
	/// fixed values below are written to the same parameter for specific damage types instead.
	/// </summary>
	private const int DEATH_RANDOM_MIN = 0;
	private const int DEATH_RANDOM_MAX = 1;
	private const float WEB_SPIDER_DEATH_ANIM_VALUE = 2.0f;
	private const float WATER_DEATH_ANIM_VALUE = 3.0f;
	private const float LADYBUG_DEATH_ANIM_VALUE = 4.0f;
	private const float MOSQUITO_DEATH_ANIM_VALUE = 5.0f;
	private const float PILLBUG_DEATH_ANIM_VALUE = 6.0f;
	
	/// <summary>
	/// Y rotation in degrees when facing right. Facing left adds 180, giving 270, both in
	/// SetDirection and in the turn interpolation in ProcessTurnAround.
	/// </summary>
	private const float CHARACTER_DEFAULT_ROTATION = 90.0f;
	
	private const float m_crossHairOffset = 400.0f;
	
	private CharacterController characterController;
	
	/// <summary>
	/// Holds colliders whose collision with the player was switched off after bumping into a
	/// OneWayPlatform from below. OnAnimatorMoveEnabledState switches them back on and clears the
	/// list once the player moves down and is not attacking.
	/// </summary>
	private List<Collider> m_oneWayPlatformColliders = new List<Collider>(25);
	
	private JetPackOnOff m_jetPackController;
	private SideScrollerCamera m_sideCamController;
	
	/// <summary>
	/// Height at the start of a ground jump. Update compares the current height against it to stop
	/// the camera's jump tracking once the player is back below where the jump began.
	/// </summary>
	private float m_yAxisTrackPreJump = 0.0f;
	
	public ZapperMk3Gun m_zapperEffect;
	
	public float maxMoveOffset = 50.0f;
	public float m_maxJumpSpeed = 10.0f;
	public float m_standingJumpMaxSpeed = 5.0f; // this is the forward speed when jumping at rest
	
	/// <summary>
	/// Heights that CalculateJumpSpeed turns into a launch speed. The active one also caps how long
	/// the jump button keeps the player rising.
	/// </summary>
	public float m_singleJumpMaxHeight = 2.0f;
	public float m_doubleJumpMaxHeight = 2.0f;
	
	public float jumpSensitivity = 10.0f;
	/// <summary>
	/// Air accelerations for m_normalizedSpeed. On the ground the controller uses m_acceleration,
	/// which Start derives from m_timeToMaxSpeed.
	/// </summary>
	public float m_singleJumpAcceleration = 0.1f;
	public float m_doubleJumpAcceleration = 1.0f;
	
	public float crouchSensitivity = 10.0f;
	public float m_fallAcceleration = 30.0f;
	/// <summary>
	/// Seconds to reach full normalized speed on the ground. Start computes m_acceleration = 1.0 /
	/// 0.5 = 2 per second, so with a 0.02 s fixed step the speed grows by 0.04 each step.
	/// </summary>
	public float m_timeToMaxSpeed = 0.5f;
	public float m_moveDeadZone = 0.1f;
	
	public float m_numSecondsToRotateOnGround = 0.25f;
	public float m_numSecondsToRotateInAir = 0.25f;
	/// <summary>
	/// Fraction of a 180 degree air turn applied at once. With 0.6 and a turn to the left,
	/// interpolation starts at 0.6, a yaw of 90 + 0.6 * 180 = 198. It then grows by (0.4 / 0.25) *
	/// dt per step and reaches 1 (yaw 270) after 0.25 s.
	/// </summary>
	public float m_inAirInstantTurnAmount = 0.6f;
	
	public float m_wallFallSpeed = 2.0f;
	
	public float m_wallJumpSecondsBeforeControl = 0.25f;
	public float m_landingForce = 20.0f;
	public float m_knockBackForce = 1.0f;
	
	/// <summary>
	/// Time a wall slide holds the player still on the wall, with zero vertical velocity and move
	/// controls off. After that the player falls at m_wallFallSpeed.
	/// </summary>
	public float m_wallStickSeconds = 0.75f;
	private float m_maxNormalizedSpeed = 1.0f;
	
	public float m_skidMaxSpeed = 10.0f;
	
	public float m_crouchControllerHeight = 0.5f;
	public Vector3 m_crouchControllerCenter;
	
	public float m_deathFrogTimer = 5.0f;
	public float m_deathFlyTrapTimer = 5.0f;
	public float m_deathFishTimer = 3.0f;
	public float m_deathKnockBackTimer = 5.0f;
	
	/// <summary>
	/// Shape the ledge probes in DetectLedge and OnDrawGizmos. The start vectors are local offsets,
	/// rotated by the character's facing.
	/// </summary>
	public Vector3 m_wallTopDetectorStart = Vector3.zero;
	public float m_wallTopDetectorLength = 1.0f;
	public Vector3 m_wallHangHandOffset = Vector3.zero;
	
	public Vector3 m_wallDetectorForHangStart = Vector3.zero;
	public float m_wallDetectorLength = 1.0f;
	
	public Vector3 m_attackOffset;
	/// <summary>
	/// Start ORs these masks into m_attackLayers, which is the single mask the swatter overlap test
	/// uses.
	/// </summary>
	public LayerMask[] m_layersToAttack;
	public float m_attackRadius = 1.0f;
	
	public float m_secondsToFire = 0.7f;
	public float m_secondsOfZap = 1.0f;
	
	/// <summary>
	/// Weapon models indexed by upgrade level in EquipWeapon. Negative levels are clamped to 0, so
	/// index 0 must exist.
	/// </summary>
	public GameObject[] m_flySwatters;
	public GameObject[] m_zappers;
	public GameObject m_broom;

	public bool broomEquip = true;

	public bool m_enableWallHang = false;
	
	private Liftable m_liftableComponent;
	
	public GameObject m_waterSplashFootstepEffect;
	
	public GameObject m_swatterHitEffect;
	
	public Vector3 crouchOffset;
	
	private GameObject m_currentSwatter;
	private GameObject m_currentZapper;
		
	/// <summary>
	/// Velocity for the CharacterController. Y is in units per second and is always scaled by
	/// fixedDeltaTime in ProcessCharacterMove. X is scaled too, unless it was copied from animator
	/// root motion, which is already a distance for one step.
	/// </summary>
	private Vector3 m_velocity;
	/// <summary>
	/// Signed speed from -1 to 1, eased toward m_desiredMoveSpeed. Its sign gives the direction of
	/// travel, and its absolute value feeds the animator "Speed" parameter.
	/// </summary>
	private float m_normalizedSpeed;
	/// <summary>
	/// Target speed from horizontal input, from -1 to 1. Update sets it, and wall sliding, death
	/// and cutscenes zero it.
	/// </summary>
	private float m_desiredMoveSpeed;
	private float m_acceleration; 
	private float m_jumpStartHeight;
	/// <summary>
	/// Set once the jump button is up while airborne. A double jump needs this flag, so holding the
	/// button through a jump cannot trigger a second one.
	/// </summary>
	private bool m_jumpReleased = true;
	/// <summary>
	/// True while a held jump is still rising. ProcessGravity skips gravity and
	/// ProcessCharacterMove refuses grounding while it is set.
	/// </summary>
	private bool m_jumpingUp = false;
	public bool m_jumping = false;
	private bool m_doubleJumping = false;
	private bool m_hanging = false;
	private bool m_climbing = false;
	private bool m_wallSliding = false;
	private bool m_gettingKnocked = false;
	private bool m_wallJump = false;
	private bool m_skidding = false;
	private bool m_previousJumpButton = false;
	
	private bool m_touchingCieling = false;
	
	private float m_airStartTime = 0.0f;
	
	private bool m_fullControlDisable = false;
	
	private bool m_firing = false;
	private bool m_shotFired = false;
	
	public bool m_EnableFiring = true;
	
	private bool m_crouching = false;
	private bool m_newCrouchState = false;
	
	/// <summary>
	/// Grace period, set to 0.25 s on a knockback death. Until it runs out, reaching idle or
	/// locomotion does not count as having got up.
	/// </summary>
	private float m_checkAnimTime = 0;
	
	private int m_numRevives = 0;
	
	/// <summary>
	/// The object stood on, set by HitGround. It is used to carry the player with moving platforms
	/// and to send "ObjectHasLanded" and "ObjectHasLeft" messages.
	/// </summary>
	private GameObject m_activePlatform;
	private GameObject m_lastActivePlatform;
	
	/// <summary>
	/// The player's position after the last move, kept both in the platform's local space and in
	/// world space. The next step compares them to find how far the platform carried the player.
	/// </summary>
	private Vector3 m_activeLocalPlatformPoint;
	private Vector3 m_activeGlobalPlatformPoint;
	
	private bool m_paused = false;
	
	private Vector3 m_hitNormal = Vector3.zero;
	
	private List<GameObject> m_triggersInsideOf = new List<GameObject>(10);
		
	private Renderer[] m_renderers;
	private Material[] m_materials;
	private Color[] m_defaultTint;
	private Animator m_animator;
	private AnimatorStateInfo m_currentAnimState;
	private AnimatorStateInfo m_nextAnimState;
	private DamageInfo.DamageType m_currentDamageType = DamageInfo.DamageType.None;
	
	private bool m_dying = false;
	
	private Health m_health;
	
	private bool m_enteredTakeDamageAnim = false;
	
	private float m_damageTimer = 0;
	
	private PlayerCutsceneController m_cutsceneController;
		
	private CloneOMaticController m_lastCloneOMatic;	
	
	private CheckpointManager m_checkpointManager;
	
	/// <summary>
	/// The stick timer counts down the wall hold. The away timer briefly keeps speed at zero when
	/// pushing off a wall during a slide. The wall direction is set by DetectWall and marks which
	/// side a wall jump pushes away from.
	/// </summary>
	private float m_wallStickTimer = 0.0f;
	private float m_wallAwayTimer = 0.0f;
	private DirectionUtil.DIRECTION m_wallDirection = DirectionUtil.DIRECTION.NONE;
	
	private float m_originalControllerHeight;
	private Vector3 m_originalControllerCenter;
	
	/// <summary>
	/// Horizontal speed cap while airborne. Velocity x is m_normalizedSpeed times this value.
	/// </summary>
	private float m_currentMaxJumpSpeed;
	private ZapperMeterController m_ZapperMeter;
	private float m_shotTimer = 0.0f;
	private int m_attackLayers = 0;
	
	private Vector3 m_wallHangTarget = Vector3.zero;
	
	private bool m_footStepPlaying = false;
	
	// idle handling
	private float m_timingOutIdle;
	/// <summary>
	/// m_totalIdleTime counts up while idle and picks normal or special idles. m_specialIdleTime
	/// counts down as a pause between idle picks. The public counts and times are set in the
	/// inspector.
	/// </summary>
	private float m_totalIdleTime;
	private float m_specialIdleTime;
	private int m_previousIdlePlayed;
	private int m_previousIdleSpecialPlayed;
	public int m_normalIdleCount;
	public int m_specialIdleCount;
	public float m_pauseTimeBeforeNextIdle;
	public float m_secondsToIdleSwitch;
	public float m_secondsToSpecialIdleSwitch;
	
	private CharacterPropVisControlJD m_weaponScript;
	private bool m_keepJetpackOn = false;
	private AnimateSandwich m_sandwhichScript;
	
	private Transform m_myTransform;
	private TouchControlHandler m_touchController;
	private PlayerUtil.Weapon m_equippedWeapon;
	
	private AudioManager.AudioSourceElementMap m_zapperSound;
	
	/// <summary>
	/// Attack-state hash from the previous frame. A change in it marks the start of a new swing,
	/// which clears the "Attack" bool.
	/// </summary>
	private int m_previousFrameAttackAnimState;
	private bool m_attackAnimStarted = false;
	private bool m_attackAudioPlayed = false;
	
	// animation 
	private int m_animationDead = Animator.StringToHash("Deaths.Deaths");
	/// <summary>
	/// Compared with AnimatorStateInfo.nameHash, the hash of "Layer.State", to tell which
	/// base-layer state is playing.
	/// </summary>
	private int m_animationLocomotion = Animator.StringToHash("Base Layer.Locomotion");
	private int m_animationIdle = Animator.StringToHash("Base Layer.Idle");
	private int m_animationTurnAround = Animator.StringToHash("Base Layer.Turn Around");
	private int m_animationHang = Animator.StringToHash("Base Layer.Hanging");
	private int m_animationClimb = Animator.StringToHash("Base Layer.Climb");
	private int m_animationWallJump = Animator.StringToHash("Base Layer.Wall Jump");
	private int m_animationFalling = Animator.StringToHash("Base Layer.Falling");
	private int m_animationDamage = Animator.StringToHash("Base Layer.Damage");
	private int m_animationKnockBack = Animator.StringToHash("Base Layer.Knockback");
	private int m_animationKnockBackFall = Animator.StringToHash("Base Layer.Knockback-Fall");
	private int m_animationGetUp = Animator.StringToHash("Base Layer.Getup");
	private int m_animationKnockBackDead = Animator.StringToHash("Base Layer.Knockback Dead");
	private int m_animationRespawn = Animator.StringToHash("Base Layer.Respawn");
	
	// more and less annoying idle animations
	private int m_animationIdleState05 = Animator.StringToHash("Other Idles.Idle05");
	private int m_animationIdleState06 = Animator.StringToHash("Other Idles.Idle06");
	private int m_animationIdleState07 = Animator.StringToHash("Other Idles.Idle07");
	private int m_animationIdleState09 = Animator.StringToHash("Other Idles.Idle09");
	
	/// <summary>
	/// Swing and swing-return states. ProcessAttack checks them on both the attack layer and the
	/// base layer to tell whether an attack is animating.
	/// </summary>
	private int m_animationSwat01 = Animator.StringToHash("Swats.Swat01");
	private int m_animationSwat02 = Animator.StringToHash("Swats.Swat02");
	private int m_animationSwat03 = Animator.StringToHash("Swats.Swat03");
	private int m_animationSwat04 = Animator.StringToHash("Swats.Swat04");
	private int m_animationSwat05 = Animator.StringToHash("Swats.Swat05");
	private int m_animationSwatReturn01 = Animator.StringToHash("Swats.Swat01_Return");
	private int m_animationSwatReturn02 = Animator.StringToHash("Swats.Swat02_Return");
	private int m_animationSwatReturn03 = Animator.StringToHash("Swats.Swat03_Return");
	
	/// <summary>
	/// How OnAnimatorMoveEnabledState decides a death is over. Timer counts down m_timer, Anim
	/// waits for the death clip to finish, Trigger waits for OnKillFinished, and KnockBack waits
	/// for the knockback-dead, idle or locomotion state.
	/// </summary>
	private enum DEATH_FINISH_TYPE {
		Timer,
		Anim,
		Trigger,
		KnockBack
	}
	
	/// <summary>
	/// IN_AIR turns by interpolating yaw in code, and this is also used for ground turns that are
	/// not wall jumps. ON_GROUND waits for the turn-around or wall-jump animation to play and then
	/// snaps the yaw.
	/// </summary>
	private enum CHANGE_DIRECTION_STATE {
		IN_AIR,
		ON_GROUND,
		NONE
	}
	
	public DirectionUtil.DIRECTION m_direction = DirectionUtil.DIRECTION.RIGHT;
	
	
	
	private float m_timer = 0;
	
	private DEATH_FINISH_TYPE m_deathFinishType;
	
	private bool m_killFinished = false;
	
	private float m_wallJumpTimer = 0;
	private bool m_enableMoveControls = true;
	private bool m_usingWallJumpTimer = false;
	
	private CHANGE_DIRECTION_STATE m_changeDirectionState = CHANGE_DIRECTION_STATE.NONE;
	
	private bool m_changingDirection = false;
	private DirectionUtil.DIRECTION m_changingDirectionTo = DirectionUtil.DIRECTION.NONE;
	
	private bool m_turnAroundAnimStarted = false;
	
	private float m_directionInterp = 0;
	
	private float m_jumpStartSpeed = 0;
	
	public bool m_grounded = false;
	private bool m_attacking = false;
	private bool m_attackingWhileIdle = false;
	private List<Collider> m_enemiesDamaged = new List<Collider>(10);
	
	/// <summary>
	/// The clone machine tied to the last checkpoint entered. Revive calls Deploy on it.
	/// </summary>
	public CloneOMaticController CurrentCloneOMatic {
		get {
			return m_lastCloneOMatic;
		}
	}
	
	public PlayerCutsceneController CutsceneController {
		get {
			return m_cutsceneController;
		}
	}
	
	/// <summary>
	/// Stops horizontal motion, drops the platform link and jump state, then hands control to the
	/// cutscene controller. It does this by disabling this component, which makes OnAnimatorMove
	/// take its disabled branch.
	/// </summary>
	public void SetCutsceneMode(bool enable)
	{
		m_normalizedSpeed = 0.0f;
		m_desiredMoveSpeed = 0.0f;
		m_velocity.x = 0.0f;
		m_activePlatform = null;
		m_animator.SetFloat("Speed", 0);
		
		ResetJump();
		enabled = !enable;
		m_cutsceneController.enabled = enable;
	}
	
	/// <summary>
	/// Zeroes movement and turns m_enableMoveControls off. Controls stay off until another path
	/// turns them back on, such as getting up, leaving a wall, the wall-jump timer or Revive.
	/// </summary>
	public void SetGuzeLock(bool enable) {
		m_enableMoveControls = false;
		m_normalizedSpeed = 0.0f;
		m_desiredMoveSpeed = 0.0f;
		m_velocity.x = 0.0f;
		m_activePlatform = null;
		ResetJump();
	}
	
	/// <summary>
	/// Adds the touch handler in Awake, so it exists before any Start runs. OnDead later calls
	/// ResetTouches on it.
	/// </summary>
	void Awake()
	{
		m_touchController = this.gameObject.AddComponent<TouchControlHandler>();
	}
	
	// Use this for initialization
	void Start () {
		
		// Caches the transform and the components used every step. This expects a camera tagged
		// MainCamera with a SideScrollerCamera, and a GameManager GUI object with a
		// ZapperMeterController.
		m_myTransform = this.transform;
		
		GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
		m_sideCamController = camera.GetComponent<SideScrollerCamera>();
		m_sideCamController.FollowTarget = true;
		
		m_ZapperMeter = GameManager.Instance.m_GUI.GetComponent<ZapperMeterController>();
		
		m_health = this.GetComponent<Health>();
		
		characterController = this.GetComponent<CharacterController>();
		m_checkpointManager = this.GetComponent<CheckpointManager>();
		m_cutsceneController  = this.GetComponent<PlayerCutsceneController>();
		
		m_checkAnimTime = 0;
		
		m_cutsceneController.enabled = false;
		
		m_weaponScript = this.GetComponent<CharacterPropVisControlJD>();
		m_sandwhichScript = this.GetComponent<AnimateSandwich>();
		
		m_liftableComponent = this.GetComponent<Liftable>();
		
		m_sideCamController.SetTarget(this.gameObject);
		
		m_jetPackController = this.GetComponent<JetPackOnOff>();
		if (m_jetPackController != null) {
			m_jetPackController.StopJetpack();
		}
		
		m_animator = this.GetComponent<Animator>();
		
		m_animator.SetLayerWeight(ANIMATION_LAYER_ATTACK, 0);
		
		m_renderers = this.GetComponentsInChildren<Renderer>();
		// Two passes over the renderers: the first counts materials that have "_Diffuse_Tint", the
		// second fills an array of exactly that size. Renderer.materials gives per-renderer
		// instances, so tinting changes only this character.
		int numMats = 0;
		foreach (Renderer renderer in m_renderers)
		{
			foreach (Material material in renderer.materials)
			{
				if (material.HasProperty("_Diffuse_Tint")) {
					++numMats;
				}
			}
		}
		
		m_materials= new Material[numMats];
		int matIndex = 0;
		foreach (Renderer renderer in m_renderers)
		{
			foreach (Material material in renderer.materials)
			{
				if (material.HasProperty("_Diffuse_Tint")) {
					m_materials[matIndex++] = material;
				}
			}
		}
		
		m_wallStickTimer = m_wallStickSeconds;
		
		// Saves each material's starting tint, so DisableTint can restore it after the red damage
		// flash.
		m_defaultTint = new Color[m_materials.Length];
		for (int index = 0; index < m_materials.Length; ++index) {
			m_defaultTint[index] = m_materials[index].GetColor("_Diffuse_Tint");
		}
		
		
		foreach (GameObject swatter in m_flySwatters) {
			swatter.SetActive(false);
		}
		
		
		m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_GUN, 0);		
		m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_SWATTER, 0);
		m_animator.SetLayerWeight(ANIMATION_LAYER_CROUCH, 0);
		
		// With max speed 1 and 0.5 s to reach it, the ground acceleration is 2 normalized units
		// per second.
		m_acceleration = m_maxNormalizedSpeed / m_timeToMaxSpeed;
		
		// Because of a unity issue I have to set the rotation on the character from here instead of having it set in the inspector
		m_myTransform.rotation = Quaternion.Euler(0.0f, CHARACTER_DEFAULT_ROTATION, 0.0f);
		
		// Each LayerMask.value is a bit field, so ORing them gives one mask that hits any of the
		// listed layers.
		m_attackLayers = 0;	
		foreach (LayerMask attackLayer in m_layersToAttack) {
			m_attackLayers |= attackLayer.value;
		}
		
		// Saved so UpdateCrouchState can restore the standing capsule after a crouch.
		m_originalControllerHeight = characterController.height;
		m_originalControllerCenter = characterController.center;
	}
	

	
	
	
	/// <summary>
	/// Reads the horizontalAim field that Update sets each frame. Positive gives RIGHT, negative
	/// gives LEFT, and exactly zero gives NONE.
	/// </summary>
	private DirectionUtil.DIRECTION GetDirection(float motion) {
		if (horizontalAim > 0.0f) {
			return DirectionUtil.DIRECTION.RIGHT;
		} else if (horizontalAim < 0.0f) {
			return DirectionUtil.DIRECTION.LEFT;
		}
		
		return DirectionUtil.DIRECTION.NONE;
	}
	
	/// <summary>
	/// Maps a base-layer state hash to a readable label. Idle variants, swats and any other hash
	/// return "Unknown".
	/// </summary>
	private string GetAnimationFriendlyName(int hash) {
		if (hash == m_animationFalling) {
			return "Falling";
		} else if (hash == m_animationDead) {
			return "Dead";
		} else if (hash == m_animationGetUp) {
			return "GetUp";
		} else if (hash == m_animationHang) {
			return "Hang";
		} else if (hash == m_animationIdle) {
			return "Idle";
		} else if (hash == m_animationKnockBack) {
			return "KnockBack";
		} else if (hash == m_animationLocomotion) {
			return "Locomotion";
		} else if (hash == m_animationTurnAround) {
			return "TurnAround";
		} else if (hash == m_animationWallJump) {
			return "WallJump";
		} else if (hash == m_animationClimb) {
			return "Climb";
		} else if (hash == m_animationKnockBackDead) {
			return "KnockBackDead";
		} else if (hash == m_animationKnockBackFall) {
			return "KnockBackFall";
		} else if (hash == m_animationDamage) {
			return "Damage";
		} else if (hash == m_animationRespawn) {
			return "Respawn";
		}
		
		
		return "Unknown";
	}
	
	/// <summary>
	/// Input for one frame. Update clears and refills these each frame, and
	/// OnAnimatorMoveEnabledState reads them in the movement step that follows.
	/// </summary>
	private bool jumpPressed = false;
	private bool attackPressed = false;
	private bool firePressed = false;
	private bool fireReleased = false;
	private bool crouchPressed = false;
	private float verticalAim = 0.0f;
	private float horizontalAim = 0.0f;
	
	private bool m_furrySpiderStarted = false;
		
	// Update is called once per frame
	void Update () {
		
		// Applied first, so the collider height and center are settled before any input or
		// movement this frame.
		UpdateCrouchState();
		
		// Ends the camera's single-jump tracking once the player is wall sliding, or is falling
		// without having jumped, for example after walking off a ledge.
		bool fallingState = m_currentAnimState.nameHash == m_animationFalling || m_nextAnimState.nameHash == m_animationFalling;
		
		if ((m_wallSliding || (fallingState && !m_jumping && !m_doubleJumping))) {
			m_sideCamController.SingleJump = false;
		}
		
		// this allows the player to be above their starting height when double jumping
		// This means the camera needs to show us above our starting height even though we aren't rising
		// so we have to preserve the initial camera setting so we don't pan on a falling off a ledge
		if ((!m_grounded && m_jumping && m_yAxisTrackPreJump > m_myTransform.position.y) || (m_doubleJumping && m_yAxisTrackPreJump > m_myTransform.position.y) ) {
			m_sideCamController.SingleJump = false;
			m_sideCamController.DoubleJump = false;
		}
		
		// On the ground both camera jump modes are switched off, so the next jump starts tracking
		// again.
		if (m_grounded) {
			m_sideCamController.SingleJump = false;
			m_sideCamController.DoubleJump = false;
		}
		
		// Clears the edge-type inputs first. An early return during death then leaves them false
		// for the movement step.
		jumpPressed = false;
		crouchPressed = false;
		attackPressed = false;
		firePressed = false;
		fireReleased = false;
		
		// OnDamageTaken sets 0.5 s. The red tint is removed on the frame the timer crosses zero.
		if (m_damageTimer > 0) {
			m_damageTimer -= Time.deltaTime;
			
			if (m_damageTimer <= 0) {
				DisableTint();
			}
		}
		
		// A normal death freezes input and returns here. A knockback death (m_gettingKnocked)
		// continues, so the get-up checks below can end it.
		if (m_dying && !m_gettingKnocked)  {
			horizontalAim = 0.0f;
			verticalAim = 0.0f;
			m_desiredMoveSpeed = 0.0f;
			
			jumpPressed = false;
			crouchPressed = false;
			return;
		}
		
		//non dying PC update	
		m_desiredMoveSpeed = 0.0f;
		
		InputManager im = GameManager.Instance.InputManager;
		
		// m_dying can still be true here during a knockback death, and then horizontal input is
		// forced to zero.
		horizontalAim = m_dying ? 0.0f : im.Horizontal;
		
		m_desiredMoveSpeed = horizontalAim * m_maxNormalizedSpeed;
		
		verticalAim = im.Vertical;
		
		if (!m_dying)
		{
			jumpPressed |= im.JumpPressed;
			crouchPressed |= im.CrouchPressed;
			attackPressed |= im.SwatPressed;
			firePressed |= im.FirePressed;
			fireReleased |= im.FireReleased;
		}
		
		// can't swat and fire at same time
		if (attackPressed && firePressed) {
			attackPressed = false;
		}
		
		// While carried by a Liftable, movement and actions are cancelled and the rotation is
		// reset, so the carrier decides the pose.
		if (m_liftableComponent.IsHeld)
		{
			m_desiredMoveSpeed = 0;
			m_velocity.x = 0;
			crouchPressed = false;
			attackPressed = false;
			firePressed = false;
			m_myTransform.localRotation = Quaternion.identity;
		}
				
		//
		// Animation code, look away!
		//
		
		m_currentAnimState = m_animator.GetCurrentAnimatorStateInfo(ANIMATION_LAYER_BASE);
		// Cached for both this Update and the next OnAnimatorMove, which reads these fields
		// instead of querying again.
		m_nextAnimState = m_animator.GetNextAnimatorStateInfo(ANIMATION_LAYER_BASE);
				
		// Solves a bug where unity doesn't remove the bool KnockBack from animator even though
		// we don't have a transition for it to switch to
		if (m_nextAnimState.nameHash == m_animationKnockBack || m_currentAnimState.nameHash == m_animationKnockBack) {
			m_animator.SetBool("KnockBack", false);
		}
		
		
		// Runs before the damage and death checks below. ProcessAttack itself bails out while
		// dying, knocked, hanging or wall sliding.
		ProcessAttack(attackPressed);
		
		// "TakeDamage" is cleared once the animator reaches Damage or is heading to Getup.
		// m_enteredTakeDamageAnim remembers this, so the first frame after leaving those states
		// turns damage back on.
		bool damageState = m_nextAnimState.nameHash == m_animationDamage || m_currentAnimState.nameHash == m_animationDamage;
		bool getUpState = m_nextAnimState.nameHash == m_animationGetUp;
		
		bool exitDamageState = damageState || getUpState;
		
		if (exitDamageState) {
			m_animator.SetBool("TakeDamage", false);
			m_enteredTakeDamageAnim = true;
		} else if (m_enteredTakeDamageAnim) {
			m_enteredTakeDamageAnim = false;
			m_health.m_enableDamage = true;
		}
		
		// Getting up cancels any carried-over horizontal speed, so the player does not slide while
		// standing.
		if (getUpState) {
			m_normalizedSpeed = 0;
			m_velocity.x = 0;
		}
				
		// Getup counts as done halfway through the clip, at normalized time 0.5.
		bool getKnockedUpDone = m_currentAnimState.nameHash == m_animationGetUp && m_currentAnimState.normalizedTime >= 0.5f;
		
		// keep getting knocked forever bug fix.
		if (m_dying && m_gettingKnocked) {
			// In a knockback death, after the 0.25 s grace, reaching idle or locomotion also
			// counts as getting up. Without this the knocked state would never end if Getup is not
			// played.
			if (m_checkAnimTime > 0) {
				m_checkAnimTime -= Time.deltaTime;
			} else if (m_currentAnimState.nameHash == m_animationIdle || m_currentAnimState.nameHash == m_animationLocomotion) {
				getKnockedUpDone = true;
			}
			
			
		}
		
		// One of the get up states are finished
		if (getKnockedUpDone) {
			// Ends knockback: movement returns and the Health component accepts damage again.
			m_gettingKnocked = false;
			m_enableMoveControls = true;
			
			m_health.m_enableDamage = true;
		} 
		
		// All later logic (firing and idles) is skipped while dying, including knockback deaths.
		if (m_dying) {
			return;
		}
		
		//
		// Shooting code for glowbug zapper
		//
		if (
			m_EnableFiring
			&& !m_fullControlDisable
			&&!m_firing 
			&& firePressed
			&& fireReleased
			&& GameManager.Instance.GetCurrentCharacterInfo().HasZapper
		) {
			// Firing starts only when firing is enabled, control is not disabled, the character
			// has a zapper, and both fire input flags are set in the same frame.
			BeginFiring();
		}
		
		// Aiming is cancelled if the button is let go before the shot goes off. Being carried also
		// cancels it for a character with a zapper.
		if ((m_firing 
			&& !firePressed
			&& !m_shotFired)
			|| (m_liftableComponent.IsHeld && GameManager.Instance.GetCurrentCharacterInfo().HasZapper)
		){
			EndFiring();
		}
		 
		// Two-phase timer. After m_secondsToFire (0.7 s) of aiming, the zap fires and the timer is
		// reset to m_secondsOfZap (1.0 s). When that runs out, EndFiring runs, so a full shot
		// lasts 1.7 s by default.
		if (m_firing) {
			m_shotTimer -= Time.deltaTime;
			if (m_shotTimer <= 0.0f) {
					if (!m_shotFired) {
						m_zapperEffect.OnBeginFire();
						m_ZapperMeter.Zap();
						m_shotFired = true;
						m_shotTimer = m_secondsOfZap;
						
					} else {
						EndFiring();
					}
			}
		}
		
		
		
		// idle code
		
		bool idleState = !jumpPressed 
						&& !crouchPressed 
						&& !attackPressed 
						&& !firePressed 
						&& m_animator.GetFloat("Speed") == 0;
		
		// if we're in normal idle state
		if (idleState) {
			// Idle here means no action input and an animator Speed of exactly 0. The total timer
			// chooses between normal and special idles, and the countdown spaces the picks apart.
			m_totalIdleTime += Time.deltaTime;
			m_specialIdleTime -= Time.deltaTime;
			
			// if we have had x amount of idle time reset, chose random idle
			if (m_specialIdleTime <= 0) {
				
				// turn off the stop idle bool in animator, at first idle started timers need to get to zero to prevent idle never happening
				m_animator.SetBool("StopIdles", false);
				
				// are we in idle05? if so reset out of that state
				if (m_currentAnimState.nameHash == m_animationIdleState05) {
					// Idle05 is left by setting "OtherIdles" to -1, which releases the jetpack
					// idle that OnBeginAnimationTransition holds for 10 s.
					m_animator.SetInteger("OtherIdles", -1);
				}
				
				// if we're in the idle (just standing around annoyng the player, normal idle)
				// and our normal idle timer says its time and 
				// our special timer says its not time, OR it's disabled
				// so pick a normal idle
				if (m_currentAnimState.nameHash == m_animationIdle && m_totalIdleTime >= m_secondsToIdleSwitch) {
					// A special switch time of -1 turns special idles off, so only normal idles
					// are picked. Otherwise normal idles play until the total idle time reaches
					// the special threshold.
					if (m_totalIdleTime < m_secondsToSpecialIdleSwitch || m_secondsToSpecialIdleSwitch == -1) {
						RandomIdlePicking(false);			
						m_specialIdleTime = m_pauseTimeBeforeNextIdle;
					}
				}
				
				// if we're in the idle state, and our total idle time is greater than the special 
				// switch time or its disabled
				// pick a special animation and reset the normal idle timer
				if (m_currentAnimState.nameHash == m_animationIdle && m_totalIdleTime >= m_secondsToSpecialIdleSwitch && m_secondsToSpecialIdleSwitch != -1) {
					// After a special idle the total time restarts from zero, so the
					// normal-then-special cycle repeats.
					RandomIdlePicking(true);
					m_totalIdleTime = 0;
				}
				
			}
		}		
		
		// if we are moving in anyway or leave idle
		// reset all animations and timers to default
		else {
			// Any action or movement resets both idle timers, tells the animator to stop idles,
			// and puts the weapon visuals back.
			m_totalIdleTime = 0;
			m_specialIdleTime = 0;
			m_animator.SetBool("StopIdles", true);
			
			// reset idle
			m_animator.SetInteger("OtherIdles", 0);
			
			m_weaponScript.ResetWeaponVis();
		}
		 
	}
	
	/// <summary>
	/// Triggers are tracked so Revive can send them a synthetic OnTriggerExit when the player is
	/// moved to a checkpoint.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		TriggerHang(other);
		m_triggersInsideOf.Add (other.gameObject);
	}
	
	void OnTriggerStay(Collider other)
	{
		TriggerHang(other);
	}
	
	void OnTriggerExit(Collider other)
	{
		m_triggersInsideOf.Remove (other.gameObject);
	}
	
	/// <summary>
	/// Grabs a "Hang" trigger only while not moving upward and only if the trigger lies in front of
	/// the character. A positive dot product with the forward vector means in front.
	/// </summary>
	void TriggerHang(Collider other)
	{
		// don't detect walls while being knocked back
		if (!m_enableWallHang || m_gettingKnocked) {
			return;
		}
		if (other.tag == "Hang") {
			// if not going up
			if (m_velocity.y > 0.0f) 
				return;
			
			Vector3 hangLocation = other.transform.position;
			Vector3 directionToHangWall = hangLocation - m_myTransform.position;
			float directionToHangDot = Vector3.Dot(directionToHangWall, m_myTransform.forward);
			if (directionToHangDot > 0) {				
				m_wallHangTarget = hangLocation;
				m_hanging = true;
				
				m_animator.SetBool("GrabLedge", true);
				m_animator.SetBool("WallSlide", false);
			}
		}
	}
	
	
	/// <summary>
	/// When full control is disabled, neither movement path runs, so root motion and gravity both
	/// stop.
	/// </summary>
	void OnAnimatorMove() {
		
		if (m_fullControlDisable) {
			return;
		}
		
		if (enabled) {
			OnAnimatorMoveEnabledState();
		} else {
			OnAnimatorMoveDisabled();
		}
	}
	
	/// <summary>
	/// Normal idles use "OtherIdles" values 1 to N and special idles use N+1 to N+M, because
	/// Random.Range with ints excludes the max. For example, with N=3 and M=2, normal picks are 1-3
	/// and special picks are 4-5. The loop redraws to avoid repeating the last pick, except when a
	/// group has fewer than two entries.
	/// </summary>
	private void RandomIdlePicking(bool specialIdle)
	{
		int rand;
	
		if(!specialIdle)
		{
			// prevent duplicates
			rand = m_previousIdlePlayed;
			
			while(rand==m_previousIdlePlayed)
			{
				rand = Random.Range (1, m_normalIdleCount+1);
				if(m_normalIdleCount < 2) break; // a single idle can only repeat
			}				
			
			m_animator.SetInteger("OtherIdles", rand);
			m_previousIdlePlayed = rand;
		}
		
		else
		{
			// prevent duplicates
			rand = m_previousIdleSpecialPlayed;
			
			while(rand==m_previousIdleSpecialPlayed)
			{
				rand = Random.Range (m_normalIdleCount+1, m_normalIdleCount+m_specialIdleCount+1);
				if(m_specialIdleCount < 2) break; // a single idle can only repeat
			}
			
			m_animator.SetInteger("OtherIdles", rand);				
			m_previousIdleSpecialPlayed = rand;
		}
	}
	
	/// <summary>
	/// Sends "Revive" to every component on this object, which reaches this class's Revive.
	/// </summary>
	private void RevivePlayer() {
		SendMessage("Revive");
	}
	
	/// <summary>
	/// Runs the whole movement step in order: turn root rotation, spider grab, death, ledge, climb,
	/// jump request, acceleration, wall timers, double jump, gravity, wall slide, turning, platform
	/// carry, move, then ground resets. Many steps depend on flags set by earlier ones in the same
	/// call.
	/// </summary>
	void OnAnimatorMoveEnabledState() {
		
		
		
		if (m_paused) {
			return;
		}

		bool animatingTurn = m_currentAnimState.nameHash == m_animationTurnAround
			|| m_currentAnimState.nameHash == m_animationWallJump;
		
		// During turn-around and wall-jump clips the animator's root rotation decides facing,
		// instead of ProcessTurnAround's yaw.
		if (animatingTurn) {
			m_myTransform.rotation = m_animator.rootRotation;
		}
		
		bool transitioning = m_animator.IsInTransition(ANIMATION_LAYER_BASE);
		
		// A spider grab freezes the player. Once the damage clip is reached, root motion moves the
		// body. When the animator starts a transition, control returns and m_gettingKnocked is
		// set, so Update's get-up logic later restores movement.
		if (m_currentDamageType == DamageInfo.DamageType.FurrySpiderGrab) {
			m_activePlatform = null;
			if (m_currentAnimState.nameHash == m_animationDamage) {
				m_animator.SetBool("TakeDamage", false);
				m_furrySpiderStarted = true;
			}
			m_velocity = Vector3.zero;
			
			m_desiredMoveSpeed = 0.0f;
			m_normalizedSpeed = 0.0f;
			
			if (m_furrySpiderStarted) {
				if (transitioning) {	
					m_currentDamageType = DamageInfo.DamageType.None;
					characterController.enabled = true;
					m_furrySpiderStarted = false;
					
					m_gettingKnocked = true;	
				} else {
					characterController.Move(m_animator.deltaPosition);
					m_myTransform.rotation = m_myTransform.rotation * m_animator.deltaRotation;
				}
			}
			
			
			
			return;
		} 
		// While dying, root motion is added straight to the transform, because most death types
		// disable the CharacterController.
		if (m_dying) {
			AnimatorStateInfo deathAnimState = m_animator.GetCurrentAnimatorStateInfo(ANIMATION_LAYER_DEATHS);

			m_myTransform.position += m_animator.deltaPosition;
			m_myTransform.rotation = m_myTransform.rotation * m_animator.deltaRotation;
			
			bool deathAnimDone = false;
			
			switch (m_deathFinishType) {
				case DEATH_FINISH_TYPE.Anim:
				if (deathAnimState.nameHash != m_animationDead || deathAnimState.normalizedTime < 1.0f) {
					return;
				}
				
				RevivePlayer();
				
				break;
			case DEATH_FINISH_TYPE.Timer:
				
				// Counts down by fixedDeltaTime on each call, so a 5 s frog timer revives after 5
				// s of fixed-step time.
				m_timer -= Time.fixedDeltaTime;
			
				if (m_timer > 0.0f) {
					return;
				}
				
				
				RevivePlayer();
				break;
			case DEATH_FINISH_TYPE.Trigger:
				if (!m_killFinished) {
					return;
				}
				
				RevivePlayer();
				break;
			// A knockback death revives once the knockback-dead state plays or the player is back
			// in idle or locomotion. Unlike the other types it sets deathAnimDone, so the rest of
			// the step still runs and moves the knocked body.
			case DEATH_FINISH_TYPE.KnockBack:
				if (m_currentAnimState.nameHash == m_animationKnockBackDead 
				|| (!m_gettingKnocked 
					&& (m_currentAnimState.nameHash == m_animationIdle 
						|| m_currentAnimState.nameHash == m_animationLocomotion))) {
					m_gettingKnocked = false;
					m_enableMoveControls = true;
					
					m_health.m_enableDamage = true;
					RevivePlayer();
				}
				
				deathAnimDone = true;
				
				
				break;
			}
		
			if (!deathAnimDone) {
				return;
			}
		}
		
		// Ledge detection comes before the hang handling below, so a ledge found this step can
		// start matching the hand target.
		DetectLedge();
		
		bool isHanging = m_currentAnimState.nameHash == m_animationHang;
		bool hangAnimStarting = m_nextAnimState.nameHash == m_animationHang 
										|| (isHanging && m_currentAnimState.normalizedTime < 0.25f);
		if (hangAnimStarting)
		{			
			// During the first quarter of the hang clip, the left hand is pulled to
			// m_wallHangTarget in x and y only (mask 1,1,0, rotation weight 0). The pull happens
			// over normalized time 0.01 to 0.05.
			m_animator.MatchTarget(m_wallHangTarget, 
			                      Quaternion.identity,
			                      AvatarTarget.LeftHand, 
			                      new MatchTargetWeightMask(new Vector3(1.0f, 1.0f, 0.0f), 0), 
			                      0.01f, 
			                      0.05f
			);
		}
		
		// While climbing, the animator drives everything, so the step ends after clearing the
		// climb request.
		bool climbState = m_currentAnimState.nameHash == m_animationClimb || m_nextAnimState.nameHash == m_animationClimb;
		
		if (climbState)
		{
			m_animator.SetBool("Climb", false);
			m_climbing = false;
			return;
		}
	
	// detect if we should reset some variables from getting knocked
		bool jumpRequested = false;
		
		// A jump request needs a new press, because the previous frame's button must have been up.
		// It is also refused while jumping, knocked back, in the damage animation or getting up.
		// When carried, the jump drops the player first.
		if (!m_jumping && !m_previousJumpButton && !m_gettingKnocked 
			&& !m_enteredTakeDamageAnim
			&& m_animationGetUp != m_currentAnimState.nameHash
			&& jumpPressed
		) {
			
			if (m_liftableComponent.IsHeld)
			{
				m_liftableComponent.Drop();
				m_velocity = Vector3.zero;
				m_activePlatform = null;
				
				m_myTransform.rotation = DirectionUtil.GetDirectionRotation(m_direction);
				
			}
			
			// Holding is blocked until the player lands, where it is switched back on, so a
			// carrier cannot pick the player up again mid-air.
			m_liftableComponent.m_allowHolding = false;
			m_animator.SetBool("Carried", false);
			
			jumpRequested = true;
		}
		
		// Stored for the edge check above on the next step.
		m_previousJumpButton = jumpPressed;
		
		if (m_liftableComponent != null && m_liftableComponent.IsHeld) {
			return;
		}
		
		// Releasing the button while airborne arms the double jump.
		if (!jumpPressed && !m_grounded) {
			m_jumpReleased = true;
		}
		
		#region Ground/Air/Hanging handling
		
		// A non-NONE wall direction means DetectWall found a wall, which allows jumping off it
		// even though the player is not grounded.
		bool wallJumped = m_wallDirection != DirectionUtil.DIRECTION.NONE;
		
		if (m_grounded || m_hanging || m_wallSliding || wallJumped) {
			if (jumpRequested && !m_crouching) {
					m_jumpReleased = false;
				
					// Jumping from a hang uses vertical aim and input. Down (below -0.5) just lets
					// go, up or pushing into the wall climbs, and anything else jumps off.
					if (m_hanging) {
						m_hanging = false;
						
						if (verticalAim < -0.5f) {
							m_jumping = false;
						} else if (verticalAim > 0.5f || (m_wallDirection == DirectionUtil.DIRECTION.LEFT && m_desiredMoveSpeed < 0.0f)
							|| (m_wallDirection == DirectionUtil.DIRECTION.RIGHT && m_desiredMoveSpeed > 0.0f))
						{
							m_animator.SetBool("Climb", true);
							m_jumping = false;
							m_climbing = true;
						} else {
							m_jumping = true;
						}
						
						m_currentMaxJumpSpeed = m_standingJumpMaxSpeed;
						
						m_animator.SetBool("GrabLedge", false);
						
					} else {
						m_jumping = true;
						
						m_sideCamController.SingleJump = true;
						m_yAxisTrackPreJump = m_myTransform.position.y;
					}
					
					
					// Launch speed comes from CalculateJumpSpeed. A wall jump pushes away from the
					// wall with horizontal speed equal to the vertical speed, and locks control
					// until the wall-jump timer runs out.
					if (m_jumping) {
						if (wallJumped) {
							m_animator.SetBool("Wall Jump", true);
						}
						m_wallStickTimer = m_wallStickSeconds;
						m_wallAwayTimer = 0.5f;
						m_grounded = false;
						
						
						
						m_animator.SetBool("Jump", true);
						
						m_jumpStartHeight = m_myTransform.position.y;
						
						m_velocity.y = CalculateJumpSpeed();
						
						m_enableMoveControls = false;
					
						if (m_wallDirection == DirectionUtil.DIRECTION.LEFT) {
							m_velocity.x = m_velocity.y;
							m_desiredMoveSpeed = m_normalizedSpeed = 1.0f;
							m_wallJump = true;
							m_usingWallJumpTimer = true;
							m_currentMaxJumpSpeed = m_maxJumpSpeed;
						} else if (m_wallDirection == DirectionUtil.DIRECTION.RIGHT) {
							m_velocity.x = -m_velocity.y;
							m_desiredMoveSpeed = m_normalizedSpeed = -1.0f;
							m_wallJump = true;
							m_usingWallJumpTimer = true;
							m_currentMaxJumpSpeed = m_maxJumpSpeed;
						} else {
							// For a ground jump, the start speed is kept for a later double jump
							// and the air speed cap is lerped from the current speed.
							m_jumpStartSpeed = m_normalizedSpeed;
							m_currentMaxJumpSpeed = CalculateJumpHorizontalSpeed();
							
							float movement = m_normalizedSpeed * m_maxJumpSpeed;
							m_velocity.x = Mathf.Abs(movement / Time.fixedDeltaTime);
							m_enableMoveControls = true;
						}
					}
			}
		}
		
		#endregion
		
		#region Movement
		
		// Eases m_normalizedSpeed toward the target. For example, on the ground with acceleration
		// 2 and a 0.02 s step, it moves 0.04 per step. In the air the rate is scaled by |target|,
		// with a floor of 0.3. Speeds inside ±0.05 snap to ±0.05, so the walk threshold is crossed
		// at once. The result is clamped so it never passes the target.
		if (m_enableMoveControls) {	
			float currentAcceleration = m_grounded ? m_acceleration
				: (m_doubleJumping ? m_doubleJumpAcceleration : m_singleJumpAcceleration);
			
			float speedMultipler = !m_grounded ? Mathf.Max(Mathf.Abs(m_desiredMoveSpeed), 0.3f) : 1.0f;
			
			float delta = (currentAcceleration * speedMultipler) * Time.fixedDeltaTime;
				
			if (m_desiredMoveSpeed > m_normalizedSpeed) {
				m_normalizedSpeed += delta;
				
				if (m_normalizedSpeed >= -0.05f && m_normalizedSpeed < 0.05f && m_desiredMoveSpeed > 0.05f) {
					m_normalizedSpeed = 0.05f;
				}
				
				if (m_normalizedSpeed > m_desiredMoveSpeed) {
					m_normalizedSpeed = m_desiredMoveSpeed;
				}
			} else if (m_desiredMoveSpeed < m_normalizedSpeed) {
				m_normalizedSpeed -= delta;
				
				if (m_normalizedSpeed <= 0.05f && m_normalizedSpeed > -0.05f && m_desiredMoveSpeed < -0.05f) {
					m_normalizedSpeed = -0.05f;
				}
				
				if (m_normalizedSpeed < m_desiredMoveSpeed) {
					m_normalizedSpeed = m_desiredMoveSpeed;
				}
			}
		}
		#endregion

		// Pushing away from the wall during a slide holds speed at zero until m_wallAwayTimer (0.5
		// s after a jump) runs out.
		if (m_wallSliding && !m_wallJump && m_desiredMoveSpeed != 0) {
			
			if (m_wallAwayTimer > 0) {
				m_normalizedSpeed = 0;
				
				m_wallAwayTimer -= Time.deltaTime;
			} else {
				m_wallAwayTimer = 0;
			}
		}
		
		// Move control comes back m_wallJumpSecondsBeforeControl (0.25 s) after a wall jump.
		if (m_usingWallJumpTimer) {
			m_wallJumpTimer += Time.fixedDeltaTime;
			
			if (m_wallJumpTimer >= m_wallJumpSecondsBeforeControl) {
				m_wallJumpTimer = 0;
				m_enableMoveControls = true;
				m_usingWallJumpTimer = false;
			}
		}
		
		// Clears the one-shot "Wall Jump" bool once the animator has entered or is entering that
		// state.
		bool wallJumpState = m_currentAnimState.nameHash == m_animationWallJump || m_nextAnimState.nameHash == m_animationWallJump;
		
		
		if (wallJumpState) {
			m_animator.SetBool("Wall Jump", false);
		}
		
		// A double jump needs the button released and pressed again while jumping, or while
		// falling without having jumped. It is refused while hanging, climbing, attacking or
		// knocked back. m_doubleJumping then blocks any further jump in the air.
		bool doubleJumpState = m_jumpReleased && (m_jumping || (!m_jumping && !m_grounded && !m_hanging && !m_climbing))
			&& jumpPressed && !m_attacking && !m_gettingKnocked;
		
		if (!m_doubleJumping && doubleJumpState) {
			m_sideCamController.SingleJump = false;
			m_sideCamController.DoubleJump = true;
			
			m_currentMaxJumpSpeed = m_maxJumpSpeed;
			m_jumping = true;
			m_jumpReleased = false;
			m_doubleJumping = true;
			m_jumpStartHeight = m_myTransform.position.y;
			
			GameManager.Instance.AudioManager.Play("Player", "Double Jump", m_myTransform.position);
			m_animator.SetBool("Jump", true);
		
			if (m_jetPackController != null) {
				m_jetPackController.StartJetpack();
			}
			
			
			
			m_velocity.x = Mathf.Abs(m_jumpStartSpeed / Time.fixedDeltaTime);
			
			m_velocity.y = CalculateJumpSpeed();
		}
		
		// determine if player can continue to go up
		
		float jumpHeightStart = m_myTransform.position.y - m_jumpStartHeight;				
		
		float currentJumpMaxHeight = CurrentJumpMaxHeight();
		
		
		// Rising continues only while the button is held, no ceiling was hit, and the height
		// gained is below the cap. Gravity is skipped during this, so the launch speed stays
		// constant. With a 2 unit cap and about 10.95 units/s, that is about 0.18 s of rise.
		m_jumpingUp = m_jumping
			&& !m_touchingCieling 
			&& m_velocity.y > 0.0f 
			&& (doubleJumpState || !m_jumpReleased)
			&& jumpPressed
		 	&& jumpHeightStart < currentJumpMaxHeight;
		
		// Gravity runs before the wall-slide check, so a wall slide's fixed fall speed is in place
		// for the move.
		ProcessGravity();		
		
		ProcessWallSliding();
		
		// Airborne horizontal speed is the normalized speed times the air cap, replacing any
		// earlier value this step.
		if (!m_grounded && !m_hanging && !m_gettingKnocked)  {
			m_velocity.x = m_normalizedSpeed * m_currentMaxJumpSpeed;
		}
		
		
		if (m_hanging) {
			m_velocity.x = 0;
			m_velocity.y = 0;
		}
		
		// The animator gets speed without its sign, because facing is handled separately by
		// rotation.
		m_animator.SetFloat("Speed", Mathf.Abs(m_normalizedSpeed));
		
		// Must run after speed and target are updated, since skidding and turning compare them.
		ProcessTurnAround();
		
			ProcessPreMovePlatform();
		
		// Moving down means the player has passed through any one-way platforms, so their
		// collisions are switched back on and the player can land on them.
		if (m_velocity.y < 0 && !m_attacking) {
			foreach (Collider oneWayPlatformCollider in m_oneWayPlatformColliders)
			{
				Physics.IgnoreCollision(oneWayPlatformCollider, collider, false);
			}
			
			m_oneWayPlatformColliders.Clear();
		}
		
		// Fix any weird bugs like Z position going to the negative number somehow
		m_myTransform.position = new Vector3(m_myTransform.position.x, m_myTransform.position.y, 0);
		
		// Below ±0.05 the player counts as standing, the same threshold the acceleration step
		// snaps to.
		bool enoughMovementToWalk = !(-0.05f < m_normalizedSpeed && m_normalizedSpeed < 0.05f);
		
		bool locomationState = m_currentAnimState.nameHash == m_animationLocomotion;
		bool idleOrLocomotionState = locomationState || m_nextAnimState.nameHash == m_animationIdle;
		bool idleOrLocomotionNotTransitioning = !transitioning
										&& (locomationState || m_currentAnimState.nameHash == m_animationIdle);
		bool isTurnAround = m_currentAnimState.nameHash == m_animationTurnAround;
	
		
		// A grounded swing outside idle and locomotion stops horizontal movement when the player
		// is barely moving.
		bool attackOnlyState = m_attacking && m_grounded && !idleOrLocomotionState;
		
		// bunny hope seems to be on 0.1f when i thought it'd be 0.9667...
		if (locomationState) {
			// Plays one footstep each time the animator's "Foot Step" curve rises above 0.1, and
			// re-arms once it falls back. A tagged platform picks the sound.
			bool footStept = m_animator.GetFloat("Foot Step") > 0.1f;
			if (footStept && !m_footStepPlaying) {
				if (m_activePlatform != null) {
					string surfaceLayer = m_activePlatform.tag;
					ProcessFootstep(surfaceLayer);
				} else {
					GameManager.Instance.AudioManager.Play("Player", "Foot Step", m_myTransform.position);
				}
			
				m_footStepPlaying = true;
			} else if (m_footStepPlaying && !footStept) {
				m_footStepPlaying = false;
			}
			
		} else {
			m_footStepPlaying = false;
		}
		
		// Zak bug fix where he would float when animating on a moving platform
		// The animation would apply movement in space, and while it looked correct
		// when setting character position in local space it moves 2x as fast, which 
		// is why we set their velocity to the new position as to prevent pops
		// when going off the moving platform
		
		Vector3 localDeltaAnim = m_animator.deltaPosition;
		// When grounded in idle, locomotion or a turn, root motion supplies x directly. Its delta
		// is already a distance for one step, so time scaling is switched off.
		bool applyTimeDelta = true;
		
		if (!m_jumping 
			&& m_grounded 
			&& !m_gettingKnocked
		) { 
			if (isTurnAround || idleOrLocomotionNotTransitioning || idleOrLocomotionState) {
				m_velocity.x = localDeltaAnim.x;
				applyTimeDelta = false;
			}
		}
	
		// A skid overrides x with m_skidMaxSpeed scaled by the remaining normalized speed.
		if (applyTimeDelta && m_skidding) {
			m_velocity.x = m_skidMaxSpeed * m_normalizedSpeed;
		}

		// While the hang clip starts, root motion drives both x and y, so the hand can reach the
		// matched target.
		if (hangAnimStarting && !m_jumping && !m_gettingKnocked) {
			m_velocity.x = localDeltaAnim.x;
			m_velocity.y = localDeltaAnim.y;
			applyTimeDelta = false;
		}
		


		if (attackOnlyState && !enoughMovementToWalk) {
			m_velocity.x = 0;
		}
			
		m_velocity.z = 0;
		
		
		// If we move via the player input then we are no longer being directionally forced
		if (m_velocity.x != 0.0f) {
			m_wallDirection = DirectionUtil.DIRECTION.NONE; // we no longer need this since the character can be forced off
			m_animator.SetBool("WallSlide", false);
			m_wallSliding = false;
		}
		
		
		// Must run after all velocity changes. It also updates m_grounded, which the following
		// platform and jump resets read.
		ProcessCharacterMove(applyTimeDelta);

		// Leaving the ground drops the platform link and tells the platform right away.
		if (!m_grounded && m_activePlatform) {
			m_activePlatform.SendMessage("ObjectHasLeft", gameObject, SendMessageOptions.DontRequireReceiver);
			m_activePlatform = null;
		}
		
		ProcessPostMovePlatform();
		
		// Landing restores jumping and holding, and zeroes vertical speed so gravity starts fresh.
		if (m_grounded) {
			ResetJump();
			m_liftableComponent.m_allowHolding = true;
			
			m_velocity.y = 0;
		}
		
		if (m_hanging) {
			ResetJump();
		}
	}
	
	/// <summary>
	/// On a "Water" tagged surface, plays the splash sound and spawns the splash effect. If the
	/// effect has an ObjectTracker, it is made to follow the player. Any other tag gets the normal
	/// footstep.
	/// </summary>
	private void ProcessFootstep(string surfaceLayer) {
		if (surfaceLayer == "Water") {
			GameManager.Instance.AudioManager.Play("Player", "Splash Foot Step", m_myTransform.position);
			if (m_waterSplashFootstepEffect != null) {
				GameObject particle = Instantiate(m_waterSplashFootstepEffect, m_myTransform.position, Quaternion.identity) as GameObject;
				
				ObjectTracker particleTracker = particle.GetComponent<ObjectTracker>();
				if (particleTracker != null) {
					particleTracker.SetTarget(m_myTransform);
				}
				
			}
		} else {
			GameManager.Instance.AudioManager.Play("Player", "Foot Step", m_myTransform.position);
		}
	}
	
	/// <summary>
	/// Carries the player with a moving platform. The local point saved after the last move is
	/// turned back into world space, and the player is moved by the difference. For example, a
	/// platform that moved 0.1 right moves the player (0.1, 0, 0) before its own move.
	/// </summary>
	private void ProcessPreMovePlatform() {
		if (m_activePlatform != null) {
			var _newGlobalPlatformPoint = m_activePlatform.transform.TransformPoint(m_activeLocalPlatformPoint);
			var _moveDistance = _newGlobalPlatformPoint - m_activeGlobalPlatformPoint;
			
			// Note this doesn't actually allow for maintaining of momentum, so this still puts
			// the player 2 pixels behind where they should be
			if (_moveDistance != Vector3.zero) {
				characterController.Move(_moveDistance);
			}
		}
	}
	
	/// <summary>
	/// Starts the aim phase. Sets the timer, aims the effect at the player's zapper level, shows
	/// the zapper and the shoot layer, and keeps the sound handle so EndFiring can stop it.
	/// </summary>
	void BeginFiring() {
		m_firing = true;
		m_shotTimer = m_secondsToFire;
		m_zapperEffect.OnBeginAim();
		m_zapperEffect.ZapperLevel = (GameManager.Instance.PlayerInfo.ZapperLevel);
		m_animator.SetBool("Shoot", true);
		
		EquipWeapon(PlayerUtil.Weapon.Zapper);
		
		m_animator.SetLayerWeight(ANIMATION_LAYER_SHOOT, 1);
		
		m_zapperSound = GameManager.Instance.AudioManager.Play("Zapper", "Zap", Vector3.zero, m_myTransform);
	}
	
	/// <summary>
	/// Clears both firing flags, so the next BeginFiring starts a fresh aim and fire cycle.
	/// </summary>
	void EndFiring() {
		m_firing = false;
		m_shotFired = false;
		m_zapperEffect.OnEndFire();
		m_animator.SetBool("Shoot", false);
		m_animator.SetLayerWeight(ANIMATION_LAYER_SHOOT, 0);
		
		GameManager.Instance.AudioManager.Stop(m_zapperSound);
	}
	
	/// <summary>
	/// Saves the player's position in the platform's space and in world space for the next carry.
	/// It runs before the grounded reset zeroes y, so a platform with a Rigidbody gets a force of
	/// m_landingForce times this step's vertical speed. That force points down while falling or
	/// standing.
	/// </summary>
	private void ProcessPostMovePlatform() {
		if (m_activePlatform != null) {
			m_activeGlobalPlatformPoint = transform.position;
			m_activeLocalPlatformPoint = m_activePlatform.transform.InverseTransformPoint(transform.position);
			
			if (m_activePlatform.rigidbody != null) {
				Vector3 force = m_landingForce * m_velocity.y * Vector3.up;
				
				m_activePlatform.rigidbody.AddForceAtPosition(force, m_myTransform.position);
			}
			
		} else if (m_lastActivePlatform != null) {
			// With no current platform, the last one is told the player left, once, and then
			// forgotten.
			m_lastActivePlatform.SendMessage("ObjectHasLeft", gameObject, SendMessageOptions.DontRequireReceiver);
			m_lastActivePlatform = null;
		}
	}
	
	/// <summary>
	/// Y is always turned into a per-step distance, while x and z keep their root-motion distance
	/// when applyTimeDelta is false. The collision flags set the ceiling flag and grounding, and
	/// grounding is refused while a held jump is still rising.
	/// </summary>
	void ProcessCharacterMove(bool applyTimeDelta) {
		Vector3 scaledVelocity = m_velocity;
		scaledVelocity.y *= Time.fixedDeltaTime;
		if (applyTimeDelta) {
			scaledVelocity.x *= Time.fixedDeltaTime;			
			scaledVelocity.z *= Time.fixedDeltaTime;
		}
		
		CollisionFlags moveResult = characterController.Move(scaledVelocity);
		
		m_touchingCieling = ((moveResult & CollisionFlags.CollidedAbove) != 0);
		
		bool groundCollide = ((moveResult & CollisionFlags.CollidedBelow) != 0);
		bool wasGrounded = m_grounded;
		m_grounded = !m_jumpingUp && groundCollide;
		
		// Falling counts only when the falling state is current or next and locomotion is neither.
		// It stops the ground snap below from pulling a falling player down.
		bool fallingState = m_currentAnimState.nameHash != m_animationLocomotion 
			&& m_nextAnimState.nameHash != m_animationLocomotion
			&& (m_currentAnimState.nameHash == m_animationFalling || m_nextAnimState.nameHash == m_animationFalling);
	
		
		RaycastHit hitPoint;
		
		bool knockBackUp = m_gettingKnocked && m_velocity.y > 0;
		
		// Snaps an airborne, non-jumping, non-falling player down onto ground just below, so
		// walking down slopes and steps keeps them grounded. The sphere is cast from one unit
		// above the feet.
		if (!m_hanging && !m_grounded && !m_jumping && !fallingState && !knockBackUp)
		{
			Vector3 start = m_myTransform.position + Vector3.up;
			// Leaves three named layers out of the ground probe.
			int mask = ~((1 << LayerMask.NameToLayer("Zak")) | (1 << LayerMask.NameToLayer("Vacuum")) | (1 << LayerMask.NameToLayer("Collectible")));
			float dist = GetGroundedDistance();
			bool hit = Physics.SphereCast(start, characterController.radius, Vector3.down, out hitPoint, dist, mask);
			if (hit)
			{
					Vector3 groundedPos = m_myTransform.position;
					groundedPos.y = hitPoint.point.y;
					
					if (!m_gettingKnocked || !m_grounded) {
						m_myTransform.position = groundedPos;
						HitGround(hitPoint.collider.gameObject);
					}
					m_grounded = true;
			}
			else
			{
				m_grounded = false;
			}
		}
		
		// Walking off an edge sets the air speed cap from the current speed, just as a jump does.
		if (wasGrounded && !m_grounded) {
			m_currentMaxJumpSpeed = CalculateJumpHorizontalSpeed();
		}
			
		m_animator.SetBool("Grounded", m_grounded);
	}
	
	/// <summary>
	/// Covers the one-unit raised cast start plus step height plus 0.1. For example, a stepOffset
	/// of 0.3 gives 1.4.
	/// </summary>
	float GetGroundedDistance() {
		return 1.0f + characterController.stepOffset + 0.1f;
	}
	
	/// <summary>
	/// Path used while this component is disabled, for example in cutscenes. Root motion is turned
	/// into velocity, added for this step so gravity and platform carry still apply, then taken out
	/// again so m_velocity keeps only the physics part.
	/// </summary>
	void OnAnimatorMoveDisabled() {
		ResetJump();
		m_jumpingUp = false;
		m_wallJump = false;
		m_wallSliding = false;
		
		Vector3 animVelocity = m_animator.deltaPosition / Time.fixedDeltaTime;
		m_velocity += animVelocity;
		
		m_desiredMoveSpeed = 0.0f;
		m_normalizedSpeed = 0.0f;
		ProcessGravity();
		
			ProcessPreMovePlatform();
	
		ProcessCharacterMove(true);
		ProcessPostMovePlatform();
		
		m_velocity -= animVelocity;
		
		m_myTransform.rotation = m_myTransform.rotation * m_animator.deltaRotation;
	}
	
	/// <summary>
	/// Clearing m_jumpReleased means the button must be let go in the air again before a double
	/// jump.
	/// </summary>
	void ResetJump() {
		// restore double jump
		m_jumping = false;
		m_doubleJumping = false;
		m_jumpReleased = false;
	}
	
	/// <summary>
	/// While stuck, controls stay off until the stick timer runs out. Losing the wall ray ends the
	/// slide and resets the stick timer for the next wall.
	/// </summary>
	void ProcessWallSliding() {
		if (!m_wallSliding) {
			return;
		}
		
		if (m_wallStickTimer > 0) {
			m_wallStickTimer -= Time.fixedDeltaTime;
			
			m_enableMoveControls = m_wallStickTimer <= 0;
		}
		
		if (!WallSlideRayHitWall()) {
			m_wallSliding = false;
			m_wallDirection = DirectionUtil.DIRECTION.NONE;
			m_animator.SetBool("WallSlide", false);
			m_enableMoveControls = true;
			m_wallStickTimer = m_wallStickSeconds;
		}
	}
	
	/// <summary>
	/// Gravity stops during a held rise and while hanging. On a wall the fall is fixed: zero while
	/// stuck, then -m_wallFallSpeed. Otherwise y drops by 30 * 0.02 = 0.6 per 0.02 s step with the
	/// default fall acceleration.
	/// </summary>
	void ProcessGravity() {
		if (!m_jumpingUp && !m_hanging) {
			if (m_wallSliding) {
				if (m_wallStickTimer <= 0) {
					m_velocity.y = -m_wallFallSpeed;
				} else {
					m_velocity.y = 0;
				}
			} else {
				m_velocity.y -= m_fallAcceleration * Time.fixedDeltaTime;
			}
			
			m_animator.SetBool("Jump", false);
			// Falling also switches off the jetpack effect, unless the Idle05 jetpack idle asked
			// to keep it on.
			if (m_jetPackController != null && !m_keepJetpackOn) {
				m_jetPackController.StopJetpack();
			}
		}
	}
	
	/// <summary>
	/// Manages skids and the facing turn. Hanging, or a knockback with no turn in progress, cancels
	/// skidding.
	/// </summary>
	void ProcessTurnAround() {
		if (m_hanging || (m_gettingKnocked && !m_changingDirection)) {
			m_skidding = false;
			m_animator.SetBool("Skid", false);
			return;
		}
		
		// A skid starts only when moving faster than 0.5 one way while input points the other way.
		float deadZone = 0.5f; // turn around is determined by animation speed, which is different from move speed
		
		if (!m_changingDirection && !m_skidding) {
			if ((m_normalizedSpeed > deadZone && m_desiredMoveSpeed < 0.0f)
				|| (m_normalizedSpeed < -deadZone && m_desiredMoveSpeed > 0.0f)) {
				m_animator.SetBool("Skid", true);
				m_changingDirection = true;
				
				m_skidding = true;
				
				m_changingDirectionTo = DirectionUtil.ReverseDirection(m_direction);
			}
		} 
		
		// The skid ends once speed reaches zero or matches the input direction again.
		if (m_skidding) {
			if (m_normalizedSpeed == 0 ||
				(m_normalizedSpeed < 0.0f && m_desiredMoveSpeed < 0.0f)
				|| ( m_normalizedSpeed > 0.0f && m_desiredMoveSpeed > 0.0f)
			) 
			{
				m_animator.SetBool("Skid", false);
				m_skidding = false;
			}
		}
		
		float restRotInterp = CHARACTER_DEFAULT_ROTATION;
		
		// Without a skid, moving opposite to the facing starts a turn toward the direction of
		// travel.
		if (!m_changingDirection && !m_skidding) {
			if (m_normalizedSpeed < 0.0f && m_direction == DirectionUtil.DIRECTION.RIGHT) {
				m_changingDirectionTo = DirectionUtil.DIRECTION.LEFT;
			} else if (m_normalizedSpeed > 0.0f && m_direction == DirectionUtil.DIRECTION.LEFT){
				m_changingDirectionTo = DirectionUtil.DIRECTION.RIGHT;
			}
		}
		
		// The target yaw is 90 for right and 270 for left.
		if (m_changingDirectionTo != DirectionUtil.DIRECTION.NONE ) {
			m_changingDirection = true;
			
			if (m_changingDirectionTo == DirectionUtil.DIRECTION.LEFT) {
				restRotInterp += 180;
			}
		}
		
		if (m_changingDirection) {
			// A wall jump turns by animation (ON_GROUND). Every other turn, including ordinary
			// ground turns, uses code interpolation (IN_AIR), starting at the instant-turn
			// fraction.
			if (m_changeDirectionState == CHANGE_DIRECTION_STATE.NONE) {
				if (m_wallJump) {
					m_changeDirectionState = CHANGE_DIRECTION_STATE.ON_GROUND;
				} else {
					m_changeDirectionState = CHANGE_DIRECTION_STATE.IN_AIR;
					m_directionInterp = (m_changingDirectionTo == DirectionUtil.DIRECTION.LEFT) 
						? m_inAirInstantTurnAmount : 1 - m_inAirInstantTurnAmount;
				}
			}
			
			if (m_changeDirectionState == CHANGE_DIRECTION_STATE.IN_AIR) {
				// Interpolation from 0 (yaw 90, right) to 1 (yaw 270, left). Each step moves (1 -
				// instant) / seconds * dt, and the turn finishes when it reaches the end.
				float seconds = m_grounded ? m_numSecondsToRotateOnGround : m_numSecondsToRotateInAir;
				float speedAmount = Time.fixedDeltaTime * ((1f - m_inAirInstantTurnAmount)/seconds);
				
				bool directionChanged = false;
				if (m_changingDirectionTo == DirectionUtil.DIRECTION.LEFT) {
					m_directionInterp += speedAmount;
					
					if (m_directionInterp >= 1.0f) {
						directionChanged = true;
						m_directionInterp = 1;
					}
				} else if (m_changingDirectionTo == DirectionUtil.DIRECTION.RIGHT) {
					m_directionInterp -= speedAmount;
					
					if (m_directionInterp <= 0.0f) {
						directionChanged = true;
						m_directionInterp = 0;
					}
				}
				
				if (directionChanged) {
					m_animator.SetBool("Skid", false);
					m_changingDirection = false;
					m_direction = m_changingDirectionTo;
					m_changingDirectionTo = DirectionUtil.DIRECTION.NONE;
					m_changeDirectionState = CHANGE_DIRECTION_STATE.NONE;
				}
				
				restRotInterp = Mathf.Lerp(CHARACTER_DEFAULT_ROTATION, 270.0f, m_directionInterp);
				
				m_myTransform.rotation = Quaternion.Euler(0.0f, restRotInterp, 0.0f); 
				
			} else if (m_changeDirectionState == CHANGE_DIRECTION_STATE.ON_GROUND) {
				// Waits for the turn-around or wall-jump clip to start. Once it ends, snaps to the
				// target yaw and finishes the turn.
				bool wallJumpState = m_animationWallJump == m_currentAnimState.nameHash;
				
				bool turnAroundState = m_currentAnimState.nameHash == m_animationTurnAround || m_nextAnimState.nameHash == m_animationTurnAround
					|| wallJumpState;
				
				if (turnAroundState) {
					m_turnAroundAnimStarted = true;
					
					m_wallJump = false;
				} else if (m_turnAroundAnimStarted) {
					switch (m_changingDirectionTo) {
					case DirectionUtil.DIRECTION.LEFT:
						m_directionInterp = 1;
						
						break;
					case DirectionUtil.DIRECTION.RIGHT:
						m_directionInterp = 0;
						break;
					}
					
					if (!turnAroundState) {
						m_myTransform.rotation = Quaternion.Euler(0.0f, restRotInterp, 0.0f); 
						m_wallJump = false;
						m_changingDirection = false;
						m_turnAroundAnimStarted = false;
						m_direction = m_changingDirectionTo;
						m_changingDirectionTo = DirectionUtil.DIRECTION.NONE;
						m_changeDirectionState = CHANGE_DIRECTION_STATE.NONE;
					}
				} else if (m_jumping && !wallJumpState && !m_wallJump) {
					m_changeDirectionState = CHANGE_DIRECTION_STATE.IN_AIR;
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Being picked up stops movement, jumps, knockback and attacks, and faces the player toward
	/// its carrier. It is ignored when the player is already dead.
	/// </summary>
	public void OnPickedUp()
	{
		if (!m_health.IsAlive) {
			return;
		}
		
		m_normalizedSpeed = 0;
		m_jumping = false;
		m_gettingKnocked = false;
		m_attacking = false;
		
		m_animator.SetFloat("Speed", 0);
		m_animator.SetBool("Carried", true);
		SetDirection(DirectionUtil.DetectDirection(m_liftableComponent.Carrier));
	}
	
	/// <summary>
	/// Handles swatter swings and hits for one frame. Wall sliding, hanging, knockback, dying,
	/// zapper firing or having no swatter cancel the attack. Hits are tested while the
	/// "AttackBoundsEnable" curve is nonzero.
	/// </summary>
	private void ProcessAttack(bool attackPressed)
	{
		if (m_wallSliding || m_hanging || m_gettingKnocked || m_dying || !GameManager.Instance.GetCurrentCharacterInfo().HasSwatter
			|| m_firing
		){
			m_animator.SetBool("Attack", false);
			m_animator.SetLayerWeight(ANIMATION_LAYER_ATTACK, 0);
			return;
		} 
				
		AnimatorStateInfo attackAnimState = m_animator.GetCurrentAnimatorStateInfo(ANIMATION_LAYER_ATTACK);
		
		int currentAttackAnimState = attackAnimState.nameHash;
		
		// A swing that started from idle plays on the base layer, so that layer's state is what
		// gets tracked.
		int attackAnimStateHash = m_attackingWhileIdle ? m_currentAnimState.nameHash : currentAttackAnimState;
		
		bool attackSwatState = !m_attackingWhileIdle && (
			m_animationSwat01 == currentAttackAnimState || 
			m_animationSwat02 == currentAttackAnimState ||
			m_animationSwat03 == currentAttackAnimState ||
			m_animationSwat04 == currentAttackAnimState ||
			m_animationSwat05 == currentAttackAnimState
		);
		
		bool attackSwatTransition = m_animator.IsInTransition(ANIMATION_LAYER_BASE) && (
			m_animationSwat01 == m_nextAnimState.nameHash || 
			m_animationSwat02 == m_nextAnimState.nameHash ||
			m_animationSwat03 == m_nextAnimState.nameHash ||
			m_animationSwat04 == m_nextAnimState.nameHash ||
			m_animationSwat05 == m_nextAnimState.nameHash
		);
			
		int currentState = m_currentAnimState.nameHash;
		
		bool baseStateSwat1Attack = (m_animationSwat01 == currentState 
			|| m_animationSwat02 == currentState 
			|| m_animationSwat03 == currentState 
			|| m_animationSwat04 == currentState 
			|| m_animationSwat05 == currentState);
		
		bool baseSwatStateSwatReturn = (
			m_animationSwatReturn01 == currentState
			|| m_animationSwatReturn02 == currentState
			|| m_animationSwatReturn03 == currentState
		);
		// A swing is animating if a swat state plays on either the base layer or the attack layer.
		bool animating = baseStateSwat1Attack || attackSwatState;
		
		bool testHit = m_animator.GetFloat("AttackBoundsEnable") != 0;
		
		if (testHit) {
			bool enemyHit = false;
			
			// The hit sphere sits at m_attackOffset, rotated to the player's facing.
			Vector3 center = m_myTransform.position + (m_myTransform.rotation * m_attackOffset);
			Collider[] hitObjects = Physics.OverlapSphere(center, m_attackRadius, m_attackLayers);
		
		
			int swatterLevel = GameManager.Instance.PlayerInfo.SwatterLevel;
		
			// Damage is 1 with the broom or at swatter level 0. Otherwise it is the weapon data
			// for level + 1.
			int damage = ((broomEquip || swatterLevel == 0) ? 1 : WeaponManager.Instance.GetWeaponData(WeaponManager.WeaponType.Swatter, swatterLevel + 1).m_damage) ;

			DamageInfo damageInfo = new DamageInfo();
			damageInfo.damageAmount = damage;
			damageInfo.damageType = DamageInfo.DamageType.Swatter_MK1;
			damageInfo.attackingObject = this.gameObject;
			
			// Each collider is damaged at most once per hit window, because m_enemiesDamaged is
			// only cleared when the curve returns to zero.
			foreach (Collider hitObject in hitObjects) {
				if (m_enemiesDamaged.Contains(hitObject)) {
					continue;
				}
				
				hitObject.gameObject.SendMessage("TakeDamage", damageInfo, SendMessageOptions.DontRequireReceiver);
				m_enemiesDamaged.Add(hitObject);
				enemyHit = true;
				
				// The effect is placed where a ray toward the enemy hits the Enemy layer. If the
				// ray misses, hitPoint stays Vector3.zero.
				Vector3 checkSourceStart = m_myTransform.position + characterController.center;
				Vector3 checkSourceDirection = ((hitObject.gameObject.transform.position) - checkSourceStart);
				Vector3 hitPoint = Vector3.zero;
				RaycastHit hit;
				if (Physics.Raycast(checkSourceStart, checkSourceDirection, out hit, Mathf.Infinity, (1 << LayerMask.NameToLayer("Enemy"))))
				{
					hitPoint = hit.point;
				}
				
				Quaternion rotation = Quaternion.LookRotation(Vector3.forward, hitObject.transform.up);

					Instantiate(m_swatterHitEffect, hitPoint, rotation);
			}
			
			if (enemyHit) {
				GameManager.Instance.AudioManager.Play("Swatter", "Hit", m_myTransform.position);
			}
			
			// The swish plays once per swing and is re-armed when a new swing state starts.
			if (!m_attackAudioPlayed) {
				GameManager.Instance.AudioManager.Play("Swatter", "Swish", m_myTransform.position);
				m_attackAudioPlayed = true;
			}
		} else {
			// Outside a hit window the damaged list is emptied, so the next swing can hit the same
			// enemies again.
			m_enemiesDamaged.Clear();
		}

		// The first press sends "BeginAttack" and picks the animation path. From a still idle, or
		// when chaining swats, the swing plays on the base layer. While moving it plays on the
		// attack overlay layer.
		if (attackPressed && GameManager.Instance.GetCurrentCharacterInfo().HasSwatter) {
			m_animator.SetBool("Attack", true);
			
			if (!m_attacking) {
				// The physical attack happens in the animation, and WallForPipeToUnlockHandler
				// uses an animation event to punch down the pipe
				// so this prevents the butting setting that is there right now
				SendMessage("BeginAttack", SendMessageOptions.DontRequireReceiver);
				
				m_attacking  = true;
			
				// don't want the player to attack while moving since that's such a bad idea
				if (currentState == m_animationIdle && !m_animator.IsInTransition(ANIMATION_LAYER_BASE) && m_desiredMoveSpeed == 0
					|| (baseStateSwat1Attack || attackSwatTransition || baseSwatStateSwatReturn)) {
					m_animator.SetLayerWeight(ANIMATION_LAYER_ATTACK, 0);
					
					m_attackingWhileIdle = true;
				} else {
					m_animator.SetLayerWeight(ANIMATION_LAYER_ATTACK, 1);
					
					m_attackingWhileIdle = false;
				}
				
				// With no weapon out, the swing equips the broom or the fly swatter.
				if (m_equippedWeapon == PlayerUtil.Weapon.None) {
					
					if (broomEquip) {
						EquipWeapon(PlayerUtil.Weapon.Broom);
					} else 
					
					{
						EquipWeapon(PlayerUtil.Weapon.FlySwatter);
					}
				}
			}
		}
		
		// Clearing "Attack" when a new swing state starts means one press gives one swing.
		if (animating && m_previousFrameAttackAnimState != attackAnimStateHash) {
			m_animator.SetBool("Attack", false);
			
			m_attackAudioPlayed = false;
		}
		
		if (baseStateSwat1Attack) {
			m_animator.SetLayerWeight(ANIMATION_LAYER_ATTACK, 0);
			m_attackingWhileIdle = true;
		}
		
		if (animating) {
			m_attackAnimStarted = true;
		}
		
		// When no swing is animating any more, the attack ends, the overlay is removed and
		// "EndAttack" is sent.
		if (m_attackAnimStarted && !(animating)) {
			m_animator.SetLayerWeight(ANIMATION_LAYER_ATTACK, 0);
			m_attacking = false;
			m_attackingWhileIdle = false;
			m_attackAnimStarted = false;
			
			SendMessage("EndAttack", SendMessageOptions.DontRequireReceiver);
		}
		
		m_previousFrameAttackAnimState = attackAnimStateHash;
	}
	
	private float CurrentJumpMaxHeight() {
		return m_doubleJumping ? m_doubleJumpMaxHeight : m_singleJumpMaxHeight;
	}
	
	/// <summary>
	/// Launch speed for reaching height h against gravity g is sqrt(2hg). For example, h=2 and g=30
	/// gives sqrt(120), about 10.95 units/s.
	/// </summary>
	private float CalculateJumpSpeed() {
		return Mathf.Sqrt(2*CurrentJumpMaxHeight()*m_fallAcceleration);
	}
	
	/// <summary>
	/// The air cap is lerped from the standing to the full jump speed by current speed. For
	/// example, at speed 0.5 with defaults 5 and 10 it is 7.5.
	/// </summary>
	private float CalculateJumpHorizontalSpeed() {
		return Mathf.Lerp(m_standingJumpMaxSpeed, m_maxJumpSpeed, Mathf.Abs(m_normalizedSpeed));
	}
	
	/// <summary>
	/// Only records the request. UpdateCrouchState applies it at the start of the next Update.
	/// </summary>
	public void SetCrouching(bool newCrouchState) {
		m_newCrouchState = newCrouchState;
	}
	
	public void UpdateCrouchState() {
		
		if (m_crouching == m_newCrouchState) {
			return;
		}
		
		// Standing up is refused while terrain lies above. The ray starts at the bottom of the
		// crouch capsule and reaches the full standing height.
		if (!m_newCrouchState) {
			// raycast check to see if there's space to stand up
			// we need to check here instead of transition checking
			// because the character doesn't stand up inside crawling animation
			// until the next update.
			Vector3 rayStart = m_myTransform.position + m_crouchControllerCenter
				+ Vector3.up * (-m_crouchControllerHeight * 0.5f);
		
			if (Physics.Raycast(rayStart, Vector3.up, m_originalControllerHeight, 1 << LayerMask.NameToLayer("Terrain"))) {
				return;
			}
		}
		
		
		// The crouch layer weight and the capsule size switch together, so the animation and
		// collisions always match.
		m_animator.SetLayerWeight(ANIMATION_LAYER_CROUCH, m_newCrouchState ? 1f : 0f);
		characterController.height = m_newCrouchState ? m_crouchControllerHeight : m_originalControllerHeight;
		characterController.center = m_newCrouchState ? m_crouchControllerCenter : m_originalControllerCenter;
		
		m_crouching = m_newCrouchState;
	}
	
	/// <summary>
	/// Called by CharacterController during Move for each contact. It updates wall sliding, head
	/// bumps and grounding from the contact normal.
	/// </summary>
	public void OnControllerColliderHit(ControllerColliderHit hit)
	{		
		m_hitNormal = hit.normal;
		
		DetectWall(hit);
		
		// Moving sideways into a "Bug" tagged object nudges the player 0.01 along the contact
		// normal, out of its surface.
		if (hit.gameObject.tag == "Bug") {
			if (!m_jumping && (hit.moveDirection.x > 0.2f || hit.moveDirection.x < -0.2f)
			) {
				Vector3 animMove = hit.normal * 0.01f;
				m_myTransform.position = m_myTransform.position + animMove;
			}
		}
		
		// Bump head
		if (hit.moveDirection.y > 0.0f) {
			// Hitting a ceiling while rising either passes through a OneWayPlatform, by ignoring
			// that collision until the player moves down again, or stops the upward speed.
			if (m_hitNormal.y < 0.0f && m_velocity.y > 0.0f) {
				if (hit.gameObject.GetComponent<OneWayPlatform>() != null) {
					// Start ignoring the collision with the OneWayPlatform
					Physics.IgnoreCollision(hit.collider, collider);
					
					m_oneWayPlatformColliders.Add(hit.collider);
				} else {
					m_velocity.y = 0.0f;
				}
			}
		// we don't want the ability to ride up walls and such, so if we arn't standing on what we hit 
		// RE: by standing on what we want to stand on was determined by our raycast when walking around
		// we want to go into free fall, which will give the illusion of being on the ground but also not
		// be on the ground locking us to the most recent platform position which is what caused the 
		// slow down before re-reaching terminal velocity
		} else if (hit.moveDirection.y < 0.0f && m_hitNormal.y > 0.5f)
		{
			// Only a downward move onto a surface whose normal has y above 0.5 counts as landing.
			HitGround(hit.gameObject);
		}
	}
	
	/// <summary>
	/// Makes the object the active platform. Switching platforms sends "ObjectHasLanded" to the new
	/// one, with impact force m_landingForce times vertical speed (negative when falling), and
	/// "ObjectHasLeft" to the old one.
	/// </summary>
	private void HitGround(GameObject objectLandedOn) {
		m_activePlatform = objectLandedOn;
		
		if (m_gettingKnocked) {
			m_velocity.x = 0;
		}
		
		
		if (m_activePlatform != m_lastActivePlatform) {
			LandedParams landParams = new LandedParams();
			landParams.gameObject = this.gameObject;
			landParams.impactForce = m_landingForce * m_velocity.y;
			m_activePlatform.SendMessage("ObjectHasLanded", landParams, SendMessageOptions.DontRequireReceiver);
			
			if (m_lastActivePlatform != null) {
				m_lastActivePlatform.SendMessage("ObjectHasLeft", gameObject, SendMessageOptions.DontRequireReceiver);
			}
			
			m_lastActivePlatform = m_activePlatform;
		}
	}
	
	/// <summary>
	/// Wall sliding needs to be airborne, not knocked back or hanging, and to have terrain just in
	/// front. Any other case resets the slide, the stick timer and move control.
	/// </summary>
	private void DetectWall(ControllerColliderHit hit) {
		if (m_gettingKnocked || m_grounded || m_hanging || !WallSlideRayHitWall()) {
			m_animator.SetBool("WallSlide", false);
			m_wallSliding = false;
			m_wallStickTimer = m_wallStickSeconds;
			m_wallDirection = DirectionUtil.DIRECTION.NONE;
			m_enableMoveControls = true;
			return;
		}
		
		// A normal with x above 0.9 while moving left means a wall on the left. The mirrored case
		// means a wall on the right.
		if (m_hitNormal.x > 0.9f && hit.moveDirection.x < 0.0f) {
			m_wallDirection = DirectionUtil.DIRECTION.LEFT;
		} else if (m_hitNormal.x < -0.9f && hit.moveDirection.x > 0.0f) {
			m_wallDirection = DirectionUtil.DIRECTION.RIGHT;
		} else {
			m_wallDirection = DirectionUtil.DIRECTION.NONE;
		}
		
		// The slide starts only while falling or while controls are locked, such as just after a
		// wall jump. It stops horizontal speed and restores the double jump.
		if (m_wallDirection != DirectionUtil.DIRECTION.NONE && (m_velocity.y < 0.0f || !m_enableMoveControls)) {
				m_animator.SetBool("WallSlide", true);
				m_wallSliding = true;
				
				m_desiredMoveSpeed = 0;
				m_normalizedSpeed = 0;
				
				ResetJump();
		} else {
			m_animator.SetBool("WallSlide", false);
			m_wallSliding = false;
		}
	}
	
	/// <summary>
	/// Casts a half-unit ray forward from one scale-height above the feet, against the Terrain
	/// layer only.
	/// </summary>
	private bool WallSlideRayHitWall() {
		Ray ray = new Ray(m_myTransform.position + (Vector3.up * m_myTransform.localScale.y), m_myTransform.forward);
		
		return Physics.Raycast(ray, 0.5f, 1 << LayerMask.NameToLayer("Terrain"));
	}
	
	/// <summary>
	/// A short capsule from the rotated start offset, reaching m_wallDetectorLength forward with
	/// radius 0.1. Its direction is straight down.
	/// </summary>
	private void GetLedgeCapsule(out Vector3 capsuleStart, out Vector3 capsuleEnd, out Vector3 capsuleDirection, out float radius) {
		capsuleStart = m_myTransform.position + (m_myTransform.rotation * m_wallDetectorForHangStart);
		capsuleEnd = capsuleStart + m_myTransform.forward*m_wallDetectorLength;
		capsuleDirection = Vector3.down;
		radius = 0.1f;
	}
	
	/// <summary>
	/// Looks for a ledge while falling, airborne and free. The top ray must hit terrain, the
	/// capsule area and the space above the head must be empty, and a forward capsule cast must
	/// find no wall. Then the player hangs at the top hit point plus the hand offset.
	/// </summary>
	private void DetectLedge() {
		if (!m_enableWallHang
			|| m_gettingKnocked 
			|| m_hanging 
			|| m_climbing
			|| m_grounded
			|| m_velocity.y >= 0.0f) {
			return;
		}
		
		Ray wallCheckRay;
		Ray wallCheckRayDown;
		
		GetLedgeDetectRays(out wallCheckRay, out wallCheckRayDown);
		
		int wallCheckLayers = 1 << LayerMask.NameToLayer("Terrain");
		
		RaycastHit hit;
		bool hitTopForWall = Physics.Raycast(wallCheckRay, out hit, m_wallTopDetectorLength, wallCheckLayers);
		
		if (hitTopForWall) {
			
			// detect if we are hitting something down
			Vector3 capsuleStart, capsuleEnd, capsuleDirection;
			float radius;
			GetLedgeCapsule(out capsuleStart, out capsuleEnd, out capsuleDirection, out radius);
			bool downHit = Physics.CheckCapsule(capsuleStart, capsuleEnd, radius, wallCheckLayers) 
				|| Physics.Raycast(m_myTransform.position, Vector3.up, characterController.height + 1f, wallCheckLayers);
			if(downHit) {
				return;
			}
			
			RaycastHit hitPoint;
			bool wallCheckHit = Physics.CapsuleCast(capsuleStart, capsuleEnd, radius, m_myTransform.forward, out hitPoint, m_wallDetectorLength, wallCheckLayers);
			if (!wallCheckHit) {
				m_wallHangTarget = hit.point + m_wallHangHandOffset;
				m_hanging = true;
				
				m_animator.SetBool("GrabLedge", true);
				m_animator.SetBool("WallSlide", false);
			}
		}
	}
	
	/// <summary>
	/// Hides or shows all cached renderers, and the active swatter along with them.
	/// </summary>
	public void DisableRender() {
		foreach (Renderer _renderer in m_renderers)
		{
			_renderer.enabled = false;
		}
		
		if (m_currentSwatter != null) {
			m_currentSwatter.SetActive(false);
		}
	}
	
	public void EnableRender() {
		foreach (Renderer _renderer in m_renderers)
		{
			_renderer.enabled = true;
		}
		
		if (m_currentSwatter != null) {
			m_currentSwatter.SetActive(true);
		}
	}
	
	/// <summary>
	/// Writes one color to every tint material. DisableTint restores the colors saved in Start,
	/// which use the same indices.
	/// </summary>
	private void SetTint(Color color) {
		for (int index = 0; index < m_materials.Length; ++index) {
			m_materials[index].SetColor("_Diffuse_Tint", color);
		}
	}
	
	private void DisableTint() {
		for (int index = 0; index < m_materials.Length; ++index) {
			m_materials[index].SetColor("_Diffuse_Tint", m_defaultTint[index]);
		}
	}
	
	
	/// <summary>
	/// Clears horizontal speed when the component is disabled, so nothing carries over on
	/// re-enable.
	/// </summary>
	void OnDisable()
	{
		m_velocity.x = 0.0f;
	}
	
	/// <summary>
	/// Flashes red for 0.5 s when damage is above zero, drops any hang and cancels a turn in
	/// progress. Each damage type then sets its animation, turns damage off until recovery, and
	/// locks movement.
	/// </summary>
	void OnDamageTaken(DamageInfo damageInfo) {
		m_damageTimer = 0.5f;
		
		if (damageInfo.damageAmount > 0) {
			SetTint(Color.red);
		}
		
		GameManager.Instance.AudioManager.Play("Player", "Take Damage", m_myTransform.position);
		
		m_hanging = false;
		m_gettingKnocked = false;
		
		m_currentDamageType = damageInfo.damageType;
		
		m_wallJump = false;
		
		m_changingDirection = false;
		m_turnAroundAnimStarted = false;
		m_changingDirectionTo = DirectionUtil.DIRECTION.NONE;
		m_changeDirectionState = CHANGE_DIRECTION_STATE.NONE;
		
		switch (damageInfo.damageType) {
		case DamageInfo.DamageType.Bug:
			m_health.m_enableDamage = false;
			m_animator.SetBool("TakeDamage", true);
			m_animator.SetFloat("Damage Type", 0);
		
			break;
		case DamageInfo.DamageType.Knockback:
			m_health.m_enableDamage = false;
			m_animator.SetBool("KnockBack", true);
			
			// Knockback launches up with m_knockBackForce and away from the attacker. For example,
			// an attacker to the right gives x = -force.
			m_velocity.y = m_knockBackForce;
			if (damageInfo.attackingObject.transform.position.x > m_myTransform.position.x) {
				m_velocity.x = -m_knockBackForce;
			} else {
				m_velocity.x = m_knockBackForce;
			}
			
			m_enableMoveControls = false;
			m_gettingKnocked = true;
			
			m_jumping = false;
			
			break;
		// Spider and pill bug grabs face the player toward the attacker. A spider grab is then
		// handled by the grab path in OnAnimatorMoveEnabledState.
		case DamageInfo.DamageType.FurrySpiderGrab:
			m_health.m_enableDamage = false;
			m_animator.SetBool("TakeDamage", true);
			m_animator.SetFloat("Damage Type", 1);
			m_enableMoveControls = false;
			
			DirectionUtil.DIRECTION newDirection = DirectionUtil.DetectDirection(damageInfo.attackingObject);
			
			if (newDirection != m_direction) {
				m_direction = newDirection;
				m_myTransform.rotation = DirectionUtil.GetDirectionRotation(m_direction);
			}
			break;
		
		case DamageInfo.DamageType.PillBug:
			m_health.m_enableDamage = false;
			m_animator.SetBool("TakeDamage", true);
			m_animator.SetFloat("Damage Type", 2);
			m_enableMoveControls = false;
			
				DirectionUtil.DIRECTION pillBugNewDirection = DirectionUtil.DetectDirection(damageInfo.attackingObject);
			
				if (pillBugNewDirection != m_direction) {
					m_direction = pillBugNewDirection;
					m_myTransform.rotation = DirectionUtil.GetDirectionRotation(m_direction);
				}
			break;
		}
	}
	
	/// <summary>
	/// Marks a Trigger-type death as finished, so the next movement step revives.
	/// </summary>
	void OnKillFinished() {
		m_killFinished = true;
	}
	
	/// <summary>
	/// Firing and the camera are reset before the m_dying guard, so these run even on repeated
	/// calls. Everything after the guard runs only once per death.
	/// </summary>
	void OnDead(DamageInfo damageInfo) {
		EndFiring();
		
		m_sideCamController.SingleJump = false;
		m_sideCamController.DoubleJump = false;
		m_sideCamController.ResetInterp();	
		
		if (m_dying) {
			return;
		}
		
		m_ZapperMeter.refillZapperCompletely();
		
		GameManager.Instance.OnPlayerDeath();
		
		EquipWeapon(PlayerUtil.Weapon.None);
		
		// We don't get an end attack message because death happens before it
		// removes our hem check to make sure we knew what state we were left in, ahhhh!
		SendMessage("EndAttack", SendMessageOptions.DontRequireReceiver);
		
		m_zapperEffect.OnEndFire();
		
		if (m_lastActivePlatform != null) {
			m_lastActivePlatform.SendMessage("ObjectHasLeft", gameObject, SendMessageOptions.DontRequireReceiver);
		}
		
		m_activePlatform = null;
		m_lastActivePlatform = null;
		
		m_liftableComponent.m_allowHolding = false;
		
		m_animator.SetBool("Attack", false);
		m_animator.SetFloat("Speed", 0);
		m_animator.SetBool("GrabLedge", false);
		
		
		m_attacking = false;
		m_jumping = false;
		m_hanging = false;
		m_gettingKnocked = false;
		m_desiredMoveSpeed = 0;
		m_normalizedSpeed = 0;
		m_velocity = Vector3.zero;
		m_wallJump = false;
		
		m_changingDirection = false;
		m_turnAroundAnimStarted = false;
		m_changingDirectionTo = DirectionUtil.DIRECTION.NONE;
		m_changeDirectionState = CHANGE_DIRECTION_STATE.NONE;
		
		bool playDeadAnim = false;
		
		// The player cannot take damage until Revive turns damage back on. Each case then sets how
		// the death ends and usually disables the CharacterController.
		m_health.m_invincible = true;
		
		switch (damageInfo.damageType) {
		case DamageInfo.DamageType.FlyTrap:
			DisableRender();
			m_deathFinishType = DEATH_FINISH_TYPE.Timer;
			m_timer = m_deathFlyTrapTimer;
			
			characterController.enabled = false;
			break;
		case DamageInfo.DamageType.Frog:
			m_deathFinishType = DEATH_FINISH_TYPE.Timer;
			m_timer = m_deathFrogTimer;
			
			characterController.enabled = false;
			DisableRender();
			break;
		case DamageInfo.DamageType.WebSpider:
				 m_animator.SetFloat("DeathRandom", WEB_SPIDER_DEATH_ANIM_VALUE);
			
			// Broadcasts "FireWebbing" with RequireReceiver, so some component on the player or
			// its children must handle it. Revive broadcasts "EndWebbing".
			BroadcastMessage("FireWebbing", SendMessageOptions.RequireReceiver);
			playDeadAnim = true;
			m_deathFinishType = DEATH_FINISH_TYPE.Trigger;
			characterController.enabled = false;
			break;
		case DamageInfo.DamageType.Water:
			GameManager.Instance.AudioManager.Play("Player", "Water", m_myTransform.position);

			m_animator.SetFloat("DeathRandom", WATER_DEATH_ANIM_VALUE);
			playDeadAnim = true;
			m_deathFinishType = DEATH_FINISH_TYPE.Anim;
			characterController.enabled = false;
			break;
		// m_checkAnimTime starts the 0.25 s grace used by Update's get-up check.
		case DamageInfo.DamageType.Knockback:
			// Knockback is not like the rest, we don't play dead animation he instantly stops using his animation
			// and lays out
			m_deathFinishType = DEATH_FINISH_TYPE.KnockBack;
			playDeadAnim = false;
			
			m_animator.SetBool("Dying", true);
			
			m_gettingKnocked = true;
			
			m_checkAnimTime = 0.25f;
			break;
		case DamageInfo.DamageType.LadyBug:
			m_deathFinishType = DEATH_FINISH_TYPE.Anim;
			playDeadAnim = true;
			
			m_animator.SetFloat("DeathRandom", LADYBUG_DEATH_ANIM_VALUE);
			characterController.enabled = false;
			break;
		case DamageInfo.DamageType.Fish:
			DisableRender();
			m_deathFinishType = DEATH_FINISH_TYPE.Timer;
			m_timer = m_deathFishTimer;
			
			playDeadAnim = false;
			characterController.enabled = false;
			break;
		case DamageInfo.DamageType.Mosquito:
			playDeadAnim = true;
			m_deathFinishType = DEATH_FINISH_TYPE.Anim;
			
			m_animator.SetFloat("DeathRandom", MOSQUITO_DEATH_ANIM_VALUE);
			break;
		case DamageInfo.DamageType.PillBug:
			playDeadAnim = true;
			m_deathFinishType = DEATH_FINISH_TYPE.Anim;
			
			m_animator.SetFloat("DeathRandom", PILLBUG_DEATH_ANIM_VALUE);
			break;
		default:
			// A float from 0 to 1 for the default death blend.
			float random = Random.Range((float)DEATH_RANDOM_MIN, DEATH_RANDOM_MAX);
			
			m_animator.SetFloat("DeathRandom", random);
			
			playDeadAnim = true;
			m_deathFinishType = DEATH_FINISH_TYPE.Anim;
			characterController.enabled = false;
			break;
		}
		
		// Death types that play a clip raise the deaths layer. Timer and knockback deaths leave it
		// off.
		if (playDeadAnim) {
			m_animator.SetBool("Dying", true);
			
			m_animator.SetLayerWeight(ANIMATION_LAYER_DEATHS, 1);
		}
		
		m_dying = true;
		
		m_touchController.ResetTouches();
	}
	
	/// <summary>
	/// Sends exit messages to every tracked trigger, moves the player to the active checkpoint
	/// facing its exit direction, and deploys the last clone machine. It then resets rendering,
	/// tint, damage, movement, animator flags and weapons. On the tenth revive and after, the
	/// achievement is set.
	/// </summary>
	void Revive() {
		m_numRevives++;
		
		if (m_numRevives >= 10) {
			AchievementController.Instance.SetAchievement("stop_cloning_around");
		}
		
		m_checkAnimTime = 0;
		
		foreach (GameObject triggerObject in m_triggersInsideOf) {
			if(triggerObject != null) {
				// Passes the player's collider, so each trigger handles it as if the player had
				// left normally.
				triggerObject.SendMessage("OnTriggerExit", collider, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		m_triggersInsideOf.Clear();
		
		m_checkpointManager.MoveObjectToCheckpoint();
		
		SetDirection(m_checkpointManager.ActiveCheckpoint.m_exitDirection);
		
		m_wallJump = false;
		m_changingDirection = false;
		m_turnAroundAnimStarted = false;
		m_changingDirectionTo = DirectionUtil.DIRECTION.NONE;
		m_changeDirectionState = CHANGE_DIRECTION_STATE.NONE;
		
		m_animator.SetBool("Respawn Direction Right", m_checkpointManager.ActiveCheckpoint.m_exitDirection == DirectionUtil.DIRECTION.RIGHT);
		
		if (m_lastCloneOMatic != null) {
			m_lastCloneOMatic.Deploy();
		}
		
		m_fullControlDisable = false;
		
		foreach (Renderer _renderer in m_renderers)
		{
			_renderer.enabled = true;
		}
		
		DisableTint();
		
		BroadcastMessage("EndWebbing");
		characterController.enabled = true;
		
		// Unparents the player, in case it was attached to something when it died.
		m_myTransform.parent = null;
		
		m_health.m_enableDamage = true;
		m_health.m_enableInstantDeath = true;
		
		
		
		m_enableMoveControls = true;
		
		m_killFinished = false;
		m_gettingKnocked = false;
		m_dying = false;
		m_animator.SetBool("Dying", false);
		m_animator.SetBool("Dead", false);
		m_animator.SetFloat("Speed", 0);
		m_animator.SetBool("Jump", false);
		m_animator.SetBool("KnockBack", false);
		
		m_animator.SetLayerWeight(ANIMATION_LAYER_BASE, 1);
		m_animator.SetLayerWeight(ANIMATION_LAYER_DEATHS, 0);
		
		m_liftableComponent.m_allowHolding = false;
		
		m_jumping = false;
		m_velocity = Vector3.zero;
		
		EquipWeapon(PlayerUtil.Weapon.None);
	}
	
	/// <summary>
	/// Clears the carried pose. Holding is re-enabled separately when the player lands.
	/// </summary>
	public void OnDropped()
	{
		m_animator.SetBool("Carried", false);
	}
	
	/// <summary>
	/// Snaps facing and ends any turn in progress. LEFT gives yaw 270, any other value gives yaw
	/// 90.
	/// </summary>
	public void SetDirection(DirectionUtil.DIRECTION newDirection) {
		m_direction = newDirection;
		m_changingDirection = false;
		m_directionInterp = 1f;
		m_changeDirectionState = CHANGE_DIRECTION_STATE.NONE;
		
		float directionRotation = CHARACTER_DEFAULT_ROTATION;
		
		switch (newDirection) {
			case DirectionUtil.DIRECTION.LEFT:
				m_directionInterp = 0;
				directionRotation += 180;
			break;
		}
		
		m_myTransform.rotation = Quaternion.Euler(0.0f, directionRotation, 0.0f);
	}
	
	void OnPause() {
		m_paused = true;
	}
	
	void OnResume() {
		m_paused = false;
	}
	
	/// <summary>
	/// Shows only the requested weapon and sets the arm layers. The fly swatter and zapper are
	/// skipped when the character lacks them. None hides all weapons and clears both arm layers.
	/// </summary>
	public void EquipWeapon(PlayerUtil.Weapon weaponToEquip) {
		
		switch (weaponToEquip) {
		case PlayerUtil.Weapon.Broom:
			if (m_currentSwatter != null) {
				m_currentSwatter.SetActive(false);
			}
			
			if (m_currentZapper != null) {
				m_currentZapper.SetActive(false);
			}
			
			if (m_broom != null) {
				m_broom.SetActive(true);
			}

			m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_SWATTER, 1);
			m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_GUN, 0);
			break;
		case PlayerUtil.Weapon.FlySwatter:
			if (!GameManager.Instance.GetCurrentCharacterInfo().HasSwatter) {
				return;
			}
			
			if (m_currentZapper != null) {
				m_currentZapper.SetActive(false);
			}
			
			if (m_broom != null) {
				m_broom.SetActive(false);
			}
			
			// The upgrade level picks the model, with negative levels treated as 0.
			int swatterLevel = Mathf.Max(GameManager.Instance.PlayerInfo.SwatterLevel, 0);
			m_currentSwatter = m_flySwatters[swatterLevel];
			
			if (m_currentSwatter != null) {
				m_currentSwatter.SetActive(true);
			}

			m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_SWATTER, 1);
			m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_GUN, 0);
			break;
		case PlayerUtil.Weapon.Zapper:
			if (!GameManager.Instance.GetCurrentCharacterInfo().HasZapper) {
				return;
			}
			
			if (m_currentSwatter != null) {
				m_currentSwatter.SetActive(false);
			}
			
			if (m_broom != null) {
				m_broom.SetActive(false);
			}
			
			int zapperLevel = Mathf.Max(GameManager.Instance.PlayerInfo.ZapperLevel, 0);
			m_currentZapper = m_zappers[zapperLevel];
			
			if (m_currentZapper != null) {
				m_currentZapper.SetActive(true);
			}
			
			m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_SWATTER, 0);
			m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_GUN, 1);
			break;
		case PlayerUtil.Weapon.None:
			if (m_currentSwatter != null) {
				m_currentSwatter.SetActive(false);
			}
			
			if (m_broom != null) {
				m_broom.SetActive(false);
			}
			
			if (m_currentZapper != null) {
				m_currentZapper.SetActive(false);
			}

			m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_SWATTER, 0);
			m_animator.SetLayerWeight(ANIMATION_LAYER_ARM_GUN, 0);
			break;
		}
	}
	
	/// <summary>
	/// Disabling control also ends firing, so the zapper does not keep shooting while frozen.
	/// </summary>
	public void EnableControl(bool enable) {
		m_fullControlDisable = !enable;
		
		if (m_fullControlDisable) {
			EndFiring();
		}
		
	}
	
	/// <summary>
	/// Looks for a "Clone_o_Matic_Unity" child under the checkpoint's parent and activates it.
	/// Checkpoints without a parent or without that child leave the previous machine in place.
	/// </summary>
	void OnCheckPointEntered(Checkpoint checkpoint) {
		if (checkpoint == null || checkpoint.transform == null || checkpoint.transform.parent == null)
		{
			return;
		}
		
		Transform t = checkpoint.transform.parent.FindChild("Clone_o_Matic_Unity");
		if (t == null)
		{
			return;
		}
		
		m_lastCloneOMatic = t.gameObject.GetComponent<CloneOMaticController>();
		m_lastCloneOMatic.Activate();
	}
	
	/// <summary>
	/// Editor drawing of the ledge probes: the top ray in green, and the capsule ends and axis in
	/// yellow. The capsule is also drawn shifted one unit along its down direction.
	/// </summary>
	void OnDrawGizmos() {
		Color startingColor = Gizmos.color;
		
		Ray topRay;
		Ray bottomRay;
		
		GetLedgeDetectRays(out topRay, out bottomRay);
		
		Gizmos.color = Color.green;
		Gizmos.DrawRay(topRay.origin, topRay.direction * m_wallTopDetectorLength);

		Vector3 capsuleStart;
		Vector3 capsuleEnd;
		Vector3 capsuleDirection;
		float radius;
		
		GetLedgeCapsule(out capsuleStart, out capsuleEnd, out capsuleDirection, out radius);
		
		Gizmos.color = Color.yellow;
		
		Gizmos.DrawSphere(capsuleStart, radius);
		Gizmos.DrawSphere(capsuleEnd, radius);
		
		Gizmos.DrawRay(capsuleStart, capsuleEnd - capsuleStart);
		
		Gizmos.DrawSphere(capsuleStart + capsuleDirection, radius);
		Gizmos.DrawSphere(capsuleEnd + capsuleDirection, radius);
		
		Gizmos.DrawRay(capsuleStart + capsuleDirection, capsuleEnd - capsuleStart);
		
		Gizmos.color = Color.grey;
		
		Gizmos.color = startingColor;
	}
	
	/// <summary>
	/// Passes the IK callback to the zapper effect so it can place the arm.
	/// </summary>
	void OnAnimatorIK(int layer) {
		m_zapperEffect.ProcOnAnimatorIK();
	}
	
	/// <summary>
	/// Editor helper that sketches the single-jump arc. With h=2 and g=30 the launch speed is about
	/// 10.95, so maxTime is about 0.365 s and maxDistance works out to the same 2 units as the
	/// height cap.
	/// </summary>
	void DrawJumpArc() {
		float gravity = -m_fallAcceleration;
		
		float maxJumpSpeed = CalculateJumpSpeed();
		
		
		// max distances
		float maxTime = -maxJumpSpeed/gravity;
		float maxDistance = (0.5f * gravity * maxTime * maxTime) + (maxJumpSpeed * maxTime);
		
		
		Vector3 halfJumpPoint = m_myTransform.position + new Vector3(0, m_singleJumpMaxHeight, 0);
		
		Gizmos.DrawLine(m_myTransform.position, halfJumpPoint);
		
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(halfJumpPoint, halfJumpPoint + new Vector3(0, maxDistance, 0));
		
		Vector3 rightStart = new Vector3(1, maxJumpSpeed, 0);
		Vector3 leftStart = new Vector3(-1, maxJumpSpeed, 0);
		
		// f(x) = -(m_fallAcceleration)x^2 + maxJumpSpeed * x = singleJumpMaxHeight
		
		// so we have to adjust speed to time, so in order to get there, the distance in the y axes needs to match out distance in the x axes
		// the distance in the y axes is our singleJumpMaxHeight.
		// what this means is we need to find this portion of the x axes so we can draw it
		// we derive the intercept point of the line (y axes) at point singleJumpMaxHeight
		// f(x) = singleJumpMaxHeight = (20x - .5x^2)
		// subtract singleJumpMaxHeight from both sides
		// 0 = (20x - .5x^2) - singleJumpMaxHeight
		// from here we solve the quadratic equation	
		// x = -direction.y +- sqrt(direction.y * direction.y - 4(gravity)*singleJumpMaxHeight).../-2*gravity
		// we use + in front of the sqrt since it always produces our desired result of getting a number from 0 to 10 in this method
		
		float halfDistanceTime = m_singleJumpMaxHeight/maxJumpSpeed;
		
		// Straight rise segments that reach the height cap at time h / v. For example, 2 / 10.95 ≈
		// 0.183 gives a point about (±0.18, 2) from the feet.
		Vector3 rightHalf = m_myTransform.position + (halfDistanceTime * rightStart);
		Vector3 leftHalf = m_myTransform.position + (halfDistanceTime * leftStart);
		
		Gizmos.color = Color.grey;
		
		Gizmos.DrawLine(m_myTransform.position, rightHalf);
		Gizmos.DrawLine(m_myTransform.position, leftHalf);
		
		// With the numbers above, the root is (-10.95 - sqrt(120 + 240)) / -30 ≈ 1.0, so the 50
		// segments below each step t by about 0.02.
		float maxDistance2 = (-maxJumpSpeed - Mathf.Sqrt((maxJumpSpeed * maxJumpSpeed) - (4 * gravity * m_singleJumpMaxHeight)))/gravity;
		
		float x = (maxDistance2/49);
		
		float t = x;
		Vector3 lastRight = rightHalf;
		Vector3 lastLeft = leftHalf;
		
		Gizmos.color = Color.blue;
		
		for (int index = 0; index < 50; ++index) {
			Vector3 addedRight =  new Vector3(rightStart.x * t, (0.5f * gravity * t * t) + rightStart.y * t, 0);
			Vector3 addedLeft = new Vector3(leftStart.x * t, (0.5f * gravity * t * t) + leftStart.y * t, 0);
			
			Gizmos.DrawLine(lastRight, rightHalf + addedRight);
			Gizmos.DrawLine(lastLeft, leftHalf + addedLeft);
			
			t += x;
			
			lastRight = rightHalf + addedRight;
			lastLeft = leftHalf + addedLeft;
		}
	}
	
	/// <summary>
	/// Entering or leaving Idle resets weapon visuals, the jetpack idle, the "OtherIdles" value and
	/// the sandwich prop. It also restarts the pause before the next idle pick.
	/// </summary>
	public void OnBeginAnimationTransition(AnimationEventInfo Info)
	{
		if(Info.NextStateInfo.nameHash == m_animationIdle || Info.CurrentStateInfo.nameHash == m_animationIdle)
		{
			m_weaponScript.ResetWeaponVis();
			m_jetPackController.StopMainConstantJetpack();

			m_animator.SetInteger("OtherIdles",0);			
			
			m_keepJetpackOn = false;
			
			m_specialIdleTime = m_pauseTimeBeforeNextIdle;
			
			if (m_sandwhichScript != null) {
				m_sandwhichScript.AnimateSandwichSet(false);
			}
		}		
		
		// Idle05 keeps the jetpack running and holds the next idle pick off for 10 s.
		if(Info.NextStateInfo.nameHash == m_animationIdleState05)
		{
			m_specialIdleTime = 10.0f;
			m_keepJetpackOn = true;
			m_jetPackController.StartMainConstantJetpack();
		}
		
		// Idles 06, 07 and 09 each swap in a prop through m_weaponScript with their own arguments.
		// Idle09 also starts the sandwich animation.
		if(Info.NextStateInfo.nameHash == m_animationIdleState06)
		{
			m_weaponScript.ChangeWeapon(3, false, 0.5f);
		}
		
		if(Info.NextStateInfo.nameHash == m_animationIdleState07)
		{
			m_weaponScript.ChangeWeapon(4, true, 0.6667f);
		}
		
		if (Info.NextStateInfo.nameHash == m_animationIdleState09) {			
			m_weaponScript.ChangeWeapon(5, false, 0.8333f);
			
			if (m_sandwhichScript != null) {
				m_sandwhichScript.AnimateSandwichSet(true);
			}
		}
	}
}
