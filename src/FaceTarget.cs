/*
 * Turns this object every frame, after Update movement has run, so that its forward axis points at
 * target.
 */
using UnityEngine;

public class FaceTarget : MonoBehaviour {

	public Transform target;

	void LateUpdate () {
		transform.LookAt(target);
	}
}
