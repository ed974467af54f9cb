using UnityEngine;

public class Liftable : MonoBehaviour
{
	/// <summary>
	/// Specifies whether the object can be held at this specific time
	/// </summary>
	public bool m_allowHolding		= true;

	/// <summary>
	/// Are we currently held by a carrier?
	/// </summary>
	private bool m_held				= false;

	/// <summary>
	/// The saved scale of the object.
	/// </summary>
	private Vector3 m_oldScale		= Vector3.zero;

	/// <summary>
	/// Our procedural rigidbody. Needed to adjust kinematic state without forgetting the old state.
	/// </summary>
	private Rigidbody m_rigidBody				= null;
	/// <summary>
	/// Saved kinematic state while being carried.
	/// </summary>
	private bool m_oldIsKinematicState	= false;

	/// <summary>
	/// The character controller. Needed to enable/disable collider while carrying.
	/// </summary>
	private CharacterController m_characterController = null;

	/// <summary>
	/// The carrier we are currently held by.
	/// </summary>
	private GameObject m_carrier	= null;

	// Use this for initialization
	void Start()
	{
		m_rigidBody = GetComponent< Rigidbody >();
		m_characterController = GetComponent< CharacterController >();
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="Liftable"/> is held.
	/// </summary>
	/// <value>
	/// <c>true</c> if is held; otherwise, <c>false</c>.
	/// </value>
	public bool IsHeld
	{
		get { return m_held; }
	}

	/// <summary>
	/// Gets the object who is carrying this liftable object.
	/// </summary>
	/// <value>
	/// The carrier.
	/// </value>
	public GameObject Carrier
	{
		get { return m_carrier; }
	}

	/// <summary>
	/// Determines whether this instance can pickup.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance can pickup; otherwise, <c>false</c>.
	/// </returns>
	public bool CanPickUp()
	{
		if( m_held || m_allowHolding == false )
			return false;

		return true;
	}

	/// <summary>
	/// Picks up this object.
	/// </summary>
	/// <param name="carrier">Carrier.</param>
	public bool PickUp( GameObject carrier )
	{
		if( CanPickUp() == false )
			return false;

		m_held = true;
		m_carrier = carrier;
		m_oldScale = transform.localScale;

		// Compensate to avoid center held objects having wrong scale when picked up
		Vector3 newScale = m_oldScale;
		Vector3 carrierSize = carrier.transform.localScale;
		newScale.x /= carrierSize.x;
		newScale.y /= carrierSize.y;
		newScale.z /= carrierSize.z;

		transform.parent = carrier.transform;
		transform.localScale = newScale;

		if( m_rigidBody != null )
		{
			m_oldIsKinematicState = m_rigidBody.isKinematic;
			m_rigidBody.isKinematic = true;
		}

		if( m_characterController != null )
		{
			m_characterController.enabled = false;
		}

		// Send the pickup message to the object
		SendMessage( "OnPickedUp", SendMessageOptions.DontRequireReceiver );

		return true;
	}

	/// <summary>
	/// Drops this object
	/// </summary>
	public void Drop()
	{
		if( m_held == false )
			return;

		m_held = false;

		transform.parent = null;
		transform.localScale = m_oldScale;

		if( m_rigidBody != null )
		{
			m_rigidBody.isKinematic = m_oldIsKinematicState;
		}

		if( m_characterController != null )
		{
			m_characterController.enabled = true;
		}

		SendMessage( "OnDropped", SendMessageOptions.DontRequireReceiver );

		// Send message to carrier as well
		m_carrier.SendMessage( "OnCarriedItemDropped", SendMessageOptions.DontRequireReceiver );
		m_carrier = null;
	}

	// Called when the object holding this one is dying
	private void OnDead()
	{
		Drop();
	}
}
