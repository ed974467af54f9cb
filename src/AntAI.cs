/*
 * Moves an ant along a patrol route and lets it carry one Liftable at a time. FixedUpdate steers
 * and moves the rigidbody using FollowPatrolRouteHelper, sensor messages trigger a pickup, and
 * LateUpdate pins the carried object to m_holdPoint. Update watches the animator to switch between
 * the base and carry layers as the Carry and Drop animations start, and ends the electrocution
 * effect once the death animation has played. On death or at the end zone the ant calls Drop on
 * what it carries, and OnCarriedItemDropped clears the reference and plays the drop animation.
 */
using UnityEngine;

[AddComponentMenu("AI/Ant")]
public class AntAI : MonoBehaviour 
{   
    private const int ANIMATION_LAYER_BASE = 0;
    private const int ANIMATION_LAYER_CARRY = 1;
    
	public PatrolRoute m_patrolRoute;
	public GameObject m_detectorForPickup;
	public Transform m_holdPoint;
	
	private FollowPatrolRouteHelper m_patrolHelper;
    private Liftable m_objectCarrying;
    private Animator m_animator;
    private ElectrocutionEffect m_electroEffect;

    /// <summary>
    /// Full-path hashes matched against nameHash of the current and next animator states on layer
    /// 0.
    /// </summary>
    private int m_animationStateCarry = Animator.StringToHash ("Base Layer.Carry");
    private int m_animationStateDrop = Animator.StringToHash ("Base Layer.Drop");
    private int m_animationStateDeath = Animator.StringToHash("Base Layer.Death");
    
    public float m_movementSpeed = 5.0f;
    
    private bool m_dead;

    public Liftable CarriedObject
    {
        get { return m_objectCarrying; }
    }
	
	void Start () 
	{
		m_patrolHelper = new FollowPatrolRouteHelper(m_patrolRoute);
        m_animator = GetComponent<Animator>();
        m_electroEffect = GetComponent<ElectrocutionEffect>();
        
        // Starts with the base layer fully weighted and the carry layer at zero.
        SetCarryLayer (false);
	}
	
	void Update ()
	{
        AnimatorStateInfo currentStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo nextStateInfo = m_animator.GetNextAnimatorStateInfo(0);
 
        int currentState = currentStateInfo.nameHash;
        int nextState = nextStateInfo.nameHash;
        
        // Carry is matched on the next state so the layer swap happens as the transition begins;
        // the Carry bool is then cleared so it fires once.
        bool willBeInCarryAnim = m_animationStateCarry == nextState;
        bool inDropAnimation = m_animationStateDrop == currentState;
        
        
        // normalizedTime reaches 1 when the death clip has played through once, and the call
        // repeats on every later frame while that state stays current.
        if (currentState == m_animationStateDeath && 
            currentStateInfo.normalizedTime >= 1.0f)
        {
            m_electroEffect.OnEndZap();
        }
        
        
        if (willBeInCarryAnim)
        {
            m_animator.SetBool("Carry", false);
            SetCarryLayer(true);
        }
        else if (inDropAnimation)
        {
            m_animator.SetBool("Drop", false);
            SetCarryLayer(false);
        }

	}
	
	void FixedUpdate ()
	{
        if (m_dead)
        {
            return;
        }
        
        
		// Step length for this physics tick, e.g. 0.02 seconds at speed 5 gives 0.1 units; the
		// helper's direction is scaled by it.
		float distanceToMove = Time.deltaTime * m_movementSpeed;
		Vector3 normalizedMovement = m_patrolHelper.GetPatrolDirection(transform.position, distanceToMove);
		
		// Faces along the movement, using the route's current normal as up.
		transform.rotation = Quaternion.LookRotation(normalizedMovement, m_patrolHelper.CurrentNormal);
		
		rigidbody.MovePosition(transform.position + normalizedMovement * distanceToMove);  
	}
	
	void LateUpdate() 
    {
        // Nothing is pinned when nothing is held or after death.
        if (m_objectCarrying == null || m_dead)
        {
            return;
        }

        // Running in LateUpdate places the object after this frame's movement and animation, so it
        // sits on the hold point.
        m_objectCarrying.transform.position = m_holdPoint.position;
	}
	
	void ObjectDetected(ObjectSensor sensor)
	{
        if (m_dead)
        {
            return;
        }
        
		// No pickup is tried while already carrying or while m_detectorForPickup is unassigned.
		if(sensor.LastDetectedObject == null
			|| m_detectorForPickup == null
			|| m_objectCarrying != null)
		{
			return;
		}
		
		Liftable liftable = sensor.LastDetectedObject.GetComponent<Liftable>();
		
		if(liftable == null)
		{
			return;
		}

		// PickUp decides whether the lift succeeds; only then does the ant start the carry
		// animation and keep the reference.
		bool lifted = liftable.PickUp(gameObject);
		
		if(lifted == true)
        {
            m_animator.SetBool("Carry", true);
			m_objectCarrying = liftable;
        }
	}
    
    // damageInfo
    void OnDead(DamageInfo damageInfo)
    {
        // drop box
        if(m_objectCarrying != null)
        {
            m_objectCarrying.Drop();
        }
        
        // use damage info to determine what animation to play for death
        if (DamageInfo.DamageIsZapper(damageInfo.damageType) == true)
        {
            m_animator.SetBool("Dying", true);
            
            // play electrocution effect
            m_electroEffect.OnBeginZap();
        }

        // m_dead stops movement, carrying and further pickups, while Update still runs so the
        // death animation check can end the zap.
        m_dead = true;
        
        // disable collider so we don't block player
        gameObject.collider.enabled = false;
    }
    
    void OnCarriedItemDropped()
    {
        m_objectCarrying = null;
        // Setting Drop lets Update see the Drop state, clear the bool and return to the base
        // layer.
        m_animator.SetBool("Drop", true);
    }
    
    void SetCarryLayer(bool carry)
    {
        const int ANIMATION_LAYER_CARRY = 1;
        const int ANIMATION_LAYER_BASE = 0;
        
        // Weights are complementary: carrying gives base 0 and carry 1, not carrying the reverse.
        float weightF = carry ? 1.0f : 0.0f;
        
        m_animator.SetLayerWeight (ANIMATION_LAYER_BASE, 1.0f - weightF);
        m_animator.SetLayerWeight (ANIMATION_LAYER_CARRY, weightF);
    }

	/// <summary>
	/// The ant is destroyed here, and any carried object is dropped first so it stays behind.
	/// </summary>
	void OnAntEndZone()
	{
		if(m_objectCarrying != null)
		{
			// drop box
            m_objectCarrying.Drop();
		}
		
		// remove ant
		Destroy(gameObject);
	}
}
