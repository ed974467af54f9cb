/*
 * Trigger that, when a Player-tagged collider enters and isPlayerTrigger is set, turns every
 * Player-tagged object with a platformer controller to face left or right.
 */
using UnityEngine;

public class ForceWalkDirectionLeftRightJD : MonoBehaviour {
	
	public bool Left = false;
	public bool isPlayerTrigger = true;
	
	void OnTriggerEnter(Collider other){
		if (other.CompareTag("Player") && isPlayerTrigger){
			GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
			foreach (GameObject player in players){
				
				PlayerPlatformerController control = player.GetComponent<PlayerPlatformerController>();
				//if the player is not flying
				if(control != null){
					if (Left){
						control.SetDirection( DirectionUtil.DIRECTION.LEFT );
					}
					else{
						control.SetDirection( DirectionUtil.DIRECTION.RIGHT );
					}
				}
			}
		}
	}
}
