/*
 * Timeline event that, once when fired, moves objectToMatch to matchToObject's world position;
 * rotation and scale stay as they were.
 */
using UnityEngine;

[USequencerEvent("Matching/Local Position")]
[USequencerFriendlyName("Local Position Matching")]
public class MatchPositionJD : USEventBase {
	public GameObject objectToMatch;
	public GameObject matchToObject;


	public override void FireEvent() {
		
		objectToMatch.transform.position = matchToObject.transform.position;
		
	}

	public override void ProcessEvent(float deltaTime){
	}


}
