/*
 * Bobs a frog up and down from its starting height. It travels travelDistance one way, idles for
 * idleTime, returns to the start, idles again and repeats. shouldAscend picks whether the outward
 * leg goes up or down; rising always uses frogPopupSpeed and sinking always uses frogDescendSpeed.
 * Movement waits while the frog is attacking or while enableFrogMovement is off.
 */
using UnityEngine;

public class FrogWaterMovement : MonoBehaviour {

	private Frog m_Frog;

	public bool enableFrogMovement;

	private float local_idleTime;

	public float frogPopupSpeed = 50.0f;
	public float frogDescendSpeed = 2.0f;
	public float travelDistance = 5.0f;
	public float idleTime = 5.0f;
	public bool shouldAscend = false;
	private bool shouldIdle = false;
	private float orginalY;
	private bool shouldMoveBack = false;

	// Use this for initialization
	void Start () 
	{
		// The Frog is taken from this object's parent hierarchy, and its Attacking flag pauses
		// movement.
		m_Frog = transform.parent.GetComponentInChildren<Frog>();
		orginalY = this.transform.position.y;
		local_idleTime = idleTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (shouldIdle)
		{
			// The idle countdown keeps running even while movement is paused.
			local_idleTime -= Time.deltaTime;
			if (local_idleTime <= 0)
			{
				shouldIdle = false;
				local_idleTime = idleTime;
			}
		}

		bool isFrogNotAttacking = !m_Frog.Attacking;
		if (enableFrogMovement && isFrogNotAttacking)
		{
			if (shouldAscend)
			{
				if (!shouldMoveBack && !shouldIdle)
				{
					// With the defaults, rising 5 units at 50 per second takes 0.1 s, while
					// sinking back at 2 per second takes 2.5 s.
					transform.position = new Vector3(transform.position.x, transform.position.y + (frogPopupSpeed) * Time.deltaTime, transform.position.z);
					if (transform.position.y - orginalY >= travelDistance)
					{
						shouldMoveBack = true;
						shouldIdle = true;
					}
				}
				else if (shouldMoveBack && !shouldIdle)
				{
					transform.position = new Vector3(transform.position.x, transform.position.y - (frogDescendSpeed) * Time.deltaTime, transform.position.z);
					// The leg ends on the first frame at or past the start height; any overshoot
					// is left as it is.
					if (transform.position.y - orginalY <= 0)
					{
						shouldMoveBack = false;
						shouldIdle = true;
					}
				}
			}
			else
			{
				if (!shouldMoveBack && !shouldIdle)
				{
					transform.position = new Vector3(transform.position.x, transform.position.y - (frogDescendSpeed) * Time.deltaTime, transform.position.z);
					if (orginalY - transform.position.y >= travelDistance)
					{
						shouldMoveBack = true;
						shouldIdle = true;
					}
				}
				else if (shouldMoveBack && !shouldIdle)
				{
					transform.position = new Vector3(transform.position.x, transform.position.y + (frogPopupSpeed) * Time.deltaTime, transform.position.z);
					if (orginalY - transform.position.y <= 0)
					{
						shouldMoveBack = false;
						shouldIdle = true;
					}
				}
			}
		}
	}
}
