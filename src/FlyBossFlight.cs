/*
 * Moves a flying boss along a Bezier curve relative to the player's path tracker. Each physics
 * step adds to its distance on the curve and steers it toward a sampled target point. When the
 * boss falls far enough behind along the tracker's forward axis, it either puts the player into
 * attack mode, if it lines up with the tether offset, or boosts. Either way it arms an escape
 * timer that later unlocks it. Hits lower health and flash an image. Every few hits force an
 * unlock and boost, and zero health fades the screen and loads the next level. Trigger zones and
 * curve ends swap in a random curve.
 */
using UnityEngine;

/*
 * The goal would be to chase the player, occasionally speeding ahead for a little bit to give the allusion of distance keeping.
 */

[AddComponentMenu("AI/Fly Boss Flight")]
public class FlyBossFlight : MonoBehaviour
{    
    public float m_startDistanceOnPath = 100;
    public float Speed;
    public int m_health = 100;
    public int m_healthRegenOnRespawn = 2;
    private int m_maxHealth = 0;
    public GameObject m_hitImage;
    public TweenScale m_hitImageScale;
    public string flyName;
    public bool isPaused;
    public bool isHit;
    public float hitShowDuration = 0.1f;
    public float BoostAheadSpeedFactor = 1.5f;
    public float boostAheadSeconds = 2f;
    public BezierCurveManager m_bezierCurveManager;
    /// <summary>
    /// Negative threshold: lock-on checks begin when the relative forward distance computed in
    /// FixedUpdate drops below this, e.g. -30.
    /// </summary>
    public float m_distanceToBoost = -30f;
    public int m_hitCountBeforeBoost = 3;
    public float m_timeBeforeBreakingLock = 5f;
    public float m_distanceToEscape = 300f;
    public GameObject FadeCamera;

    /// <summary>
    /// Holds the start offset taken in Start. RespawnAtCheckpoint adds it to the checkpoint's
    /// respawn distance.
    /// </summary>
    private float m_currentDistanceAwayFromPlayer = 0f;
    private CountdownTimer m_escapeLockTimer;
    private float m_nextDistanceStep = 0f;
    private Vector3 m_nextPositionStep;
    private Vector3 m_checkpointPosition;
    private Vector3 m_checkpointDistance;
    private BezierCurveManager m_checkpointBezier;
    private float m_hitDuration;
    private bool m_boost = false;
    private float m_boostTimer = 0f;
    private bool m_isDead = false;
    private float m_loadLevelDelay = 0f;
    private float m_distance;

    private GameObject m_player;
    private PathFollow m_playerTracker;
    private FlightFlyAttackController m_attackController;
    private Animator m_animator;

    private int m_hitCountToCheckForBoost = 0;
    private bool m_playerLocked = false;

	// Use this for initialization
	void Start () 
    {
        // The inspector health becomes the maximum that respawn regeneration is clamped to.
        m_maxHealth = m_health;
        GameManager.Instance.HUDManager.UpdateFlyBossHealth(m_health, m_maxHealth);
        m_animator = GetComponent<Animator>();
        m_hitDuration = hitShowDuration;
        isHit = false;
        m_hitImage.SetActive(false);

        m_escapeLockTimer = new CountdownTimer();

        if(m_bezierCurveManager == null)
        {
            m_bezierCurveManager = GameObject.Find("BezierCurve").GetComponent<BezierCurveManager>();
        }

        GameObject playerTracker = GameObject.FindGameObjectWithTag("Flight Tracker");
        m_playerTracker = playerTracker.GetComponent<PathFollow>();

        // The starting curve serves as the checkpoint curve until a respawn supplies another.
        m_checkpointBezier = m_bezierCurveManager;
        m_currentDistanceAwayFromPlayer = m_startDistanceOnPath;

        m_distance = m_currentDistanceAwayFromPlayer;
        m_nextDistanceStep = m_distance;
        m_nextPositionStep = m_bezierCurveManager.GetPositionAtDistance(m_distance, 0f);

        transform.position = m_nextPositionStep;
        // A zero delta only picks the first target point. Movement and rotation scale with the
        // delta, so nothing moves or turns yet.
        DetermineNextStep(0f);       
	}	

    void OnTriggerEnter(Collider other)
    {
        //this will update the bezier curve that this boss follows
        BezierCurveSelector curveSelector = other.gameObject.GetComponent<BezierCurveSelector>();
        if(curveSelector != null)
        {
            m_bezierCurveManager = curveSelector.GetRandomCurve();
            // Restarts at distance 0 on the new curve so DetermineNextStep searches forward from
            // the curve's beginning.
            m_distance = 0f;
            m_nextDistanceStep = 0f;
            DetermineNextStep(0f);

        }
    }

    void Update()
    {
        AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
        // Clears Turn once the animator has entered the Turn state, so each turn set in
        // DetermineNextStep plays once.
        if(info.nameHash == ANIMATION_STATE_TURN)
        {
            m_animator.SetBool("Turn", false);
        }

        // When the escape timer's Run reports true, the lock on the player is released.
        if(m_escapeLockTimer.Run())
        {
            UnlockFromPlayer();
        }
    }

	void FixedUpdate () 
    {
        // The hit flash runs before the pause check, so it still times out while the boss is
        // paused.
        if(isHit)
        {
            m_hitImage.SetActive(true);
            m_hitImageScale.enabled = true;
            m_hitDuration -= Time.fixedDeltaTime;
            if(m_hitDuration <= 0f)
            {
                m_hitImage.SetActive(false);
                isHit = false;
                m_hitDuration = hitShowDuration;
                m_hitImageScale.enabled = false;
                m_hitImageScale.Reset();
            }
        }

        if(isPaused)
        {
            return;
        }

        m_player = GameManager.Instance.PlayerObject;
        if(m_player)
        {
            m_attackController = m_player.GetComponent<FlightFlyAttackController>();
            PlayerFlyChaseController pfcc = m_player.GetComponent<PlayerFlyChaseController>();

            float deltaDistance = 0f;
            bool useBoostSpeed = m_boost;
            // The lock-on check is skipped while the player is attacking or while the boss is
            // already boosting.
            if (!m_attackController.InAttackMode && !useBoostSpeed)
            {
                // Check boost to lock in player
                Vector3 playerDiff = m_playerTracker.transform.position - m_player.transform.position;
                float playerForwardDist = Vector3.Dot(playerDiff, m_playerTracker.transform.forward);

                Vector3 flyDiff = transform.position - m_playerTracker.transform.position;
                float flyForwardDist = Vector3.Dot(flyDiff, m_playerTracker.transform.forward);                
                // The boss's distance ahead of the tracker minus the tracker's distance ahead of
                // the player, both measured along the tracker's forward axis.
                float relativeForwardDist = flyForwardDist - playerForwardDist;
                
                if (relativeForwardDist < m_distanceToBoost)
                {
                    // Check that we are near enough to lockon
                    float flyRightDist = Vector3.Dot(flyDiff, m_playerTracker.transform.right);
                    float flyUpDist = Vector3.Dot(flyDiff, m_playerTracker.transform.up);

                    TetheredObjectController tetheredObjectController = m_player.GetComponent<TetheredObjectController>();
                    Vector2 tetherOffset = tetheredObjectController.TrackOffset;
                    float diffX = Mathf.Abs(flyRightDist - tetherOffset.x);
                    float diffY = Mathf.Abs(flyUpDist - tetherOffset.y);

                    // If the boss is within 5 units of the tether offset on both the tracker's
                    // right and up axes, it requests attack mode. If the controller stays out of
                    // attack mode, the boss boosts instead.
                    if (diffX < 5 && diffY < 5)
                    {
                        m_attackController.EnterAttackMode();
                        useBoostSpeed = !m_attackController.InAttackMode;
                    }
                    else
                    {
                        useBoostSpeed = true;
                    }

                    //Start a timer for how long they can escape.
                    if (!m_playerLocked)
                    {
                        m_escapeLockTimer.Init(m_timeBeforeBreakingLock);
                    }
                    m_playerLocked = true;
                }
            }

            if(useBoostSpeed)
            {            
                // Boost speed is the tracker's speed times BoostAheadSpeedFactor, projected onto
                // the boss's facing, with the player controller's boost speed as a floor. For
                // example, tracker speed 20 with factor 1.5, fully aligned, gives 30 before the
                // max.
                Vector3 forwardVelocity = m_playerTracker.transform.forward * m_playerTracker.m_speed * BoostAheadSpeedFactor;
                float forwardSpeed = Vector3.Dot(forwardVelocity, transform.forward);
                float boostSpeed = Mathf.Max(forwardSpeed, pfcc.m_boostSpeed);
                deltaDistance = Time.fixedDeltaTime * boostSpeed;
            }
            else
            {            
                // While locked, the boss travels at half its normal speed so the player can keep
                // pace.
                deltaDistance = Time.fixedDeltaTime * (m_playerLocked ? Speed*0.5f : Speed);
            }

            // A boost from EnableBoost or UnlockFromPlayer lasts boostAheadSeconds of physics
            // time.
            if(m_boostTimer > 0f)
            {
                m_boostTimer -= Time.fixedDeltaTime;
                if(m_boostTimer <= 0f)
                {
                    m_boost = false;
                }            
            }    

            m_distance += deltaDistance;
            DetermineNextStep(deltaDistance);
        }
        
        // Runs whether or not a player exists. After 1 second it starts a 0.25-second fade to full
        // alpha if the fade sprite is still transparent. At 1.55 seconds it stores flyName as true
        // in the profile, ends the level and loads the next scene index. Disabling the component
        // stops the sequence from repeating.
        if(m_isDead)
        {            
            GameManager.Instance.HUDManager.FlyChaseWhack(true);
            m_loadLevelDelay += Time.fixedDeltaTime;
            if (m_loadLevelDelay >= 1.0f && FadeCamera.GetComponent<UISprite>().alpha == 0.0f)
                TweenAlpha.Begin(FadeCamera, 0.25f, 1.0f);

            if(m_loadLevelDelay >= 1.55f)
            {
                GameManager.Instance.HUDManager.FlyChaseWhack(false);
                PlayerProfile.SetValue(flyName, true);
                GameManager.Instance.OnLevelEnd(true, true);
                GameManager.Instance.CutsceneLevel = true;
                Application.LoadLevel(Application.loadedLevel + 1);
                enabled = false;
            }
        }
	}

    /// <summary>
    /// When the boss reaches its target distance, the target steps forward by one physics step at
    /// base Speed, e.g. Speed 10 at 0.02 gives 0.2. It keeps stepping until it passes m_distance
    /// and samples a new position, capped at 10,000 iterations. The boss then moves deltaDistance
    /// toward the target and faces its motion.
    /// </summary>
    void DetermineNextStep(float deltaDistance)
    {
        if(m_distance >= m_nextDistanceStep)
        {
            //move to the next pos
            int counter = 0;
            float stepSize = Time.fixedDeltaTime * Speed;
            Vector3 initialPosition = m_nextPositionStep;
            while((m_nextPositionStep == initialPosition || m_nextDistanceStep < m_distance) && counter < 10000)
            {      
                m_nextDistanceStep += stepSize; 
                if(m_nextDistanceStep >= m_bezierCurveManager.CurveLength)
                {
                    
                    // Wraps at the curve end. For example, length 500 and a step reaching 500.1
                    // continues at 0.1 on the curve that a selector on this curve's object may
                    // pick.
                    m_distance -= m_bezierCurveManager.CurveLength;
                    m_nextDistanceStep -= m_bezierCurveManager.CurveLength;
                    BezierCurveSelector curveSelector = m_bezierCurveManager.gameObject.GetComponent<BezierCurveSelector>();
                    if(curveSelector != null)
                    {
                        m_bezierCurveManager = curveSelector.GetRandomCurve();
                    }
                }
                m_nextPositionStep = m_bezierCurveManager.GetPositionAtDistance(m_nextDistanceStep, 0f);
                ++counter;
            }
        }        

        Vector3 destDir = m_nextPositionStep - transform.position;        
        // Moves exactly deltaDistance per step, even if the target is closer than that.
        Vector3 destVelocity = destDir.normalized * deltaDistance;       
        transform.position += destVelocity;
        Vector3 oldForward = transform.forward;
        if(destVelocity != Vector3.zero)
            transform.rotation = Quaternion.LookRotation(destVelocity);
        Vector3 diffForward = transform.forward - oldForward;

        // A change in facing over 0.25 between unit forwards starts the Turn animation. Blend
        // values are the change divided by 0.5, capped at 1, e.g. an x change of 0.3 gives 0.6.
        if(diffForward.magnitude > 0.25f)
        {            
            m_animator.SetFloat("TurnX", Mathf.Min(diffForward.x/0.5f, 1f));
            m_animator.SetFloat("TurnY", Mathf.Min(diffForward.y/0.5f, 1f));
            m_animator.SetBool("Turn", true);
        }
        

    }

    static int ANIMATION_STATE_TURN = Animator.StringToHash("Base Layer.Turn");

    /// <summary>
    /// Every hit re-arms the escape timer and removes one health. At zero, the death sequence in
    /// FixedUpdate takes over. Otherwise, every m_hitCountBeforeBoost hits, the boss plays the
    /// boost sound at the player and unlocks. m_player comes from FixedUpdate.
    /// </summary>
    public void Hit()
    {
        m_escapeLockTimer.Init(m_timeBeforeBreakingLock);

        if(--m_health <= 0)
        {
            m_health = 0;
            m_isDead = true;
        }
        else if(++m_hitCountToCheckForBoost >= m_hitCountBeforeBoost)
        {
            m_hitCountToCheckForBoost = 0;           
            GameManager.Instance.AudioManager.Play("Player Flight", "FlyBoost", Vector3.zero, m_player.transform);
            UnlockFromPlayer();

        }

        isHit = true;
        GameManager.Instance.HUDManager.UpdateFlyBossHealth(m_health, m_maxHealth);
    }

    /// <summary>
    /// The timer is reset even when boost is false. FixedUpdate clears m_boost once the timer runs
    /// out.
    /// </summary>
    public void EnableBoost(bool boost)
    {
        m_boost = boost;
        m_boostTimer = boostAheadSeconds;
    }

    /// <summary>
    /// Releasing the lock always starts a timed boost and re-initializes the escape timer with zero
    /// seconds.
    /// </summary>
    public void UnlockFromPlayer()
    {
        m_playerLocked = false;
        m_boost = true;
        m_boostTimer = boostAheadSeconds;
        m_escapeLockTimer.Init(0f);
    }

    /// <summary>
    /// Adds regeneration health capped at the maximum, e.g. 99 + 2 with max 100 gives 100. A
    /// non-null flyInfo replaces the respawn distance and curve for this and later respawns. The
    /// boss is placed at the respawn distance plus its start offset on the checkpoint curve, and
    /// the lock is dropped.
    /// </summary>
    public void RespawnAtCheckpoint(CheckpointFlyInfo flyInfo)
    {
        m_health += m_healthRegenOnRespawn;
        if(m_health > m_maxHealth)
        {
            m_health = m_maxHealth;
        }
        GameManager.Instance.HUDManager.UpdateFlyBossHealth(m_health, m_maxHealth);
        if(flyInfo != null)
        {
            m_startDistanceOnPath = flyInfo.RespawnDistance;
            m_checkpointBezier = flyInfo.RespawnBezier;
        }
        m_playerLocked = false;
        m_escapeLockTimer.Init(0f);
        //respawn the fly back to the original location
        m_distance = m_startDistanceOnPath + m_currentDistanceAwayFromPlayer;
        m_nextDistanceStep = 0f;
        m_bezierCurveManager = m_checkpointBezier;
        m_nextDistanceStep = m_distance;
        m_nextPositionStep = m_bezierCurveManager.GetPositionAtDistance(m_distance, 0f);

        transform.position = m_nextPositionStep;
        DetermineNextStep(0f);  

    }
}
