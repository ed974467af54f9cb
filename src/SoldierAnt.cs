using UnityEngine;

[AddComponentMenu("AI/Ant/Soldier")]
public class SoldierAnt : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{}
	
	// Update is called once per frame
	void Update () 
	{}
}
