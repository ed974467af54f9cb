/*
 * Spins the object about its local Y axis at spinSpeed degrees per second.
 */
using UnityEngine;

public class SpinRotation : MonoBehaviour {
	public float spinSpeed = 0;
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(0, spinSpeed * Time.deltaTime, 0);
	}
}
