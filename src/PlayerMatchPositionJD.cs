/*
 * Timeline event that, when fired, moves objectToMatchTo onto the world position of GameManager's
 * player object, and does nothing while there is no player object.
 */
using UnityEngine;

[USequencerEvent("Matching/Player Local Position")]
[USequencerFriendlyName("Player Local Position Matching")]
public class PlayerMatchPositionJD : USEventBase {
	public GameObject objectToMatchTo;

	public override void FireEvent()
	{
		GameObject playerObject = GameManager.Instance.PlayerObject;
		if( playerObject != null ) {
			Vector3 targetPosition = playerObject.transform.position;
			objectToMatchTo.transform.position = targetPosition;
		}
	}

	public override void ProcessEvent(float deltaTime){
	}
}
