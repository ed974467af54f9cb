/*
 * Flags whether this object is inside a trigger tagged Water, setting the flag on entry and
 * clearing it on exit.
 */
using UnityEngine;

public class FrogWaterDetector : MonoBehaviour {

	public bool collidedWithWater = false;

	// Use this for initialization
	void Start () 
	{
		collidedWithWater = false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Water")
		{
			collidedWithWater = true;
		}
	}

	void OnTriggerExit(Collider other) 
	{
		if(other.tag == "Water")
		{
			collidedWithWater = false;
		}
	}
}
