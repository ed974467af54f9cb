/*
 * Ends the level when a collider tagged Player enters this trigger, calling
 * GameManager.Instance.OnLevelEnd with both flags false.
 */
using UnityEngine;

public class LevelEndTrigger : MonoBehaviour 
{
	public string customCurrentLevelName; //this is just used for level testing in non-menu scene

    void Start()
    {
    }

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			GameManager.Instance.OnLevelEnd(false, false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
