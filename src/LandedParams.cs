/*
 * What a platform is told in the ObjectHasLanded message: the object that landed on it and how hard.
 */
using UnityEngine;

public class LandedParams
{
	public GameObject gameObject;
	public float impactForce;
}
