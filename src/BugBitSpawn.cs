/*
 * Pushes the object with a new random constant force every frame, up and to either side, until
 * Timer drops below zero; after that the force stays zero, since TimerEnd is never cleared.
 */
using UnityEngine;

public class BugBitSpawn : MonoBehaviour {

public float Timer = 0.1f;
bool TimerEnd;

	// Update is called once per frame
	void Update () {
		
		Timer -= Time.deltaTime;
		
		if (Timer < 0)
		{
			TimerEnd = true;
		}
		
		if (!TimerEnd){
			constantForce.force = new Vector3(Random.Range(-60f, 60f),Random.Range(40f, 115f),0);
		}
		
		else if(TimerEnd){
			constantForce.force = new Vector3(0,0,0);
		}
	
	}
}
