using UnityEngine;

public class FlyBoostZone : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void FixedUpdate()
	{
	}

	void OnTriggerEnter(Collider other)
	{
	}

	void OnTriggerExit(Collider other)
	{
	}
}
