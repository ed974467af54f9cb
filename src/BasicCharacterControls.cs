/*
 * Moves this object's rigidbody with WASD by adding local-space force scaled by frame time, and
 * ignores all input while the assigned cutscene is playing.
 */
using UnityEngine;

public class BasicCharacterControls : MonoBehaviour {
	
	[SerializeField]
	public USSequencer cutscene;
	
	public float strength = 10.0f;
	
	// Update is called once per frame
	private void Update ()
	{
	    if (cutscene && cutscene.IsPlaying)
	        return;

        var force = strength*Time.deltaTime;
        // W and S push along the local x axis, W toward negative x, and A and D push along local
        // z.
        if (Input.GetKey(KeyCode.W))
	        rigidbody.AddRelativeForce(-force, 0, 0);
	    if (Input.GetKey(KeyCode.S))
	        rigidbody.AddRelativeForce(force, 0, 0);
	    if (Input.GetKey(KeyCode.A))
	        rigidbody.AddRelativeForce(0, 0, -force);
	    if (Input.GetKey(KeyCode.D))
	        rigidbody.AddRelativeForce(0, 0, force);
	}
}
