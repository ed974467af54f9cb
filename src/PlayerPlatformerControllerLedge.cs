/*
 * The ledge rays of the player controller. The first starts at m_wallTopDetectorStart (in the
 * player's own space, so it follows the way the player faces) and points down onto the top of the
 * wall ahead; DetectLedge casts it over m_wallTopDetectorLength. The second carries on down from
 * where the first one ends.
 */
using UnityEngine;

public partial class PlayerPlatformerController
{
	// Also called from OnDrawGizmos in the editor, before Start has set m_myTransform.
	private void GetLedgeDetectRays(out Ray wallCheckRay, out Ray wallCheckRayDown)
	{
		Transform playerTransform = transform;
		Vector3 rayStart = playerTransform.position + (playerTransform.rotation * m_wallTopDetectorStart);
		
		wallCheckRay = new Ray(rayStart, Vector3.down);
		wallCheckRayDown = new Ray(rayStart + (Vector3.down * m_wallTopDetectorLength), Vector3.down);
	}
}
