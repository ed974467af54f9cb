/*
 * Polls each frame until an object named gameObjectName exists, then makes it the AffectedObject
 * of this object's USTimelineContainer and stops looking.
 */
using UnityEngine;

public class grabGameobjectJD : MonoBehaviour {
	
	private RequireComponent USTimelineContainer;
	
	public string gameObjectName;
	 int found = 0;
	
	
	void Update () {
		if(found == 0){
			GameObject CharObject = GameObject.Find(gameObjectName);
			
			if(CharObject != null){		
				USTimelineContainer container = GetComponent<USTimelineContainer> ();
				container.AffectedObject = CharObject.transform;
				found = 1;
			}
		}
	}
}
