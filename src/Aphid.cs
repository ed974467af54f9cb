using UnityEngine;

/// <summary>
/// Defines AI behaviors for Aphid stemmer bug
/// </summary>
[RequireComponent(typeof(BugMotor))]
public class Aphid : MonoBehaviour 
{
	public bool m_allowSquashing = false; // prevents player from being able to squash the aphid from the top
	private enum WALKING_STATE 
	{
		NONE,
		PLATFORM,
		STEM
	}

	private BugMotor m_motor;

	void Start () 
	{
		m_motor = GetComponent<BugMotor>();
		
		m_motor.m_enableRotationToGround = false;
		m_motor.m_enableCliffDetectRotation = true;
		m_motor.m_enableTurnAround = true;
		m_motor.m_snapToPlane = true;
		m_motor.m_enableGroundDetection = true;
		m_motor.m_enableGravity = true;
		m_motor.m_enableClampToGround = true;
		m_motor.m_enableAnimationControlledRootPosition = true;
		m_motor.m_enableCliffDetection = true;
		
		if(m_motor.m_allowColliderMotion == true)
		{
			m_motor.m_allowColliderMotion = false;
		}
	}
	
	void FixedUpdate()
	{
		m_motor.RunDetectors();
	}

	void WallDetected(RaycastHit hit)
	{	
		if(hit.collider.gameObject.tag == "Player")
		{	
			m_motor.BeginTurnAround();
		}
	}
	
	void ObjectHasLanded(LandedParams landedParams)
	{
		if(m_allowSquashing == false)
		{
			return;
		}
		
        if (landedParams.gameObject.tag == "Player")
        {
			SendMessage("Kill", DamageInfo.DamageType.None);
        }
	}
	
	/// <summary>
	/// Damages zone deactivated upon death so player doesn't get damaged by dying aphid.
	/// </summary>
	/// <param name='damageInfo'>
	/// Information regarding the damage that killed the aphid.
	/// </param>
	void OnDead(DamageInfo damageInfo)
	{
		DamageZone[] zones = GetComponentsInChildren<DamageZone>();
		foreach (DamageZone zone in zones)
		{
			zone.DamageEnabled = false;
		}
	}
}
