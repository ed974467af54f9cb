/*
 * Polls each frame until an object tagged Player exists, then makes the first one the
 * AffectedObject of this object's USTimelineContainer; setting found to 1 stops further searches.
 */
using UnityEngine;

public class grabPlayerCharacterJD : MonoBehaviour {
	
	private RequireComponent USTimelineContainer;
	
	int found = 0;
	
	
	void Update () {
		if(found == 0){
			GameObject[] player = GameObject.FindGameObjectsWithTag("Player");
			
			if(player.Length > 0){
				GameObject playerCharacter = player[0];
				
				USTimelineContainer container = GetComponent<USTimelineContainer> ();
				container.AffectedObject = playerCharacter.transform;
				found = 1;
			}
		}
	}
}
