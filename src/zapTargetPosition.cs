using UnityEngine;

public class zapTargetPosition : MonoBehaviour {
	
	public	GameObject m_player;

	// Use this for initialization
	void Start ()
	{
		m_player = GameObject.Find("Zak_Platformer");
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
