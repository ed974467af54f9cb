/*
 * On click, loads saved data through GameManager, then loads the scene named in mainMenuName.
 */
using UnityEngine;

public class PlayerSelectAcceptButtonAction : MonoBehaviour 
{
	public string mainMenuName;

	// Use this for initialization
	void Start () 
	{
	
	}

	void OnClick()
	{
		GameManager.Instance.LoadData();
		Application.LoadLevel( mainMenuName );
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
