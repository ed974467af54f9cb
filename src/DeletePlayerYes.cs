/*
 * Confirm button of the delete-player dialog. It deletes the current profile, resets the game's
 * player data, restores the menu panels and asks level-title objects to refresh. It then puts the
 * default textures back on the deleted slot's material and on every ZakMaterials entry.
 */
using UnityEngine;

public class DeletePlayerYes : MonoBehaviour {

	public GameObject deletePlayerPanel;
	public GameObject MainPanel;
	public GameObject CharacterPanelBG;
	public GameObject[] LevelTitleGO;
	
	public Material[] PlayerMaterials;
	public Material[] ZakMaterials;
	public Texture[] PlayerDefaultTextures;

	void Start () {
	}
	
	void OnClick()
	{
		// Captured before deletion so the slot checks below use the deleted player's name.
		string Player = PlayerProfile.CurrentPlayer;
		
		PlayerProfile.DeleteCurrentPlayer();
		GameManager.Instance.PlayerInfo.ResetData();
        NGUITools.SetActive(MainPanel, true);
        NGUITools.SetActive(deletePlayerPanel, false);
        NGUITools.SetActive(CharacterPanelBG, true);
		
		foreach(GameObject go in LevelTitleGO) {
			go.SendMessage("SetupFarthestLevelTitle", SendMessageOptions.DontRequireReceiver);
		}
		
		// Player0 to Player2 map to PlayerMaterials indexes 0 to 2. PlayerDefaultTextures holds
		// the diffuse texture at index 0 and the specular texture at index 1.
		if (Player == "Player0")
		{
			PlayerMaterials[0].SetTexture("_Diffuse", PlayerDefaultTextures[0]);
			PlayerMaterials[0].SetTexture("_Specular", PlayerDefaultTextures[1]);
		}
		if (Player == "Player1")
		{
			PlayerMaterials[1].SetTexture("_Diffuse", PlayerDefaultTextures[0]);
			PlayerMaterials[1].SetTexture("_Specular", PlayerDefaultTextures[1]);
		}
		if (Player == "Player2")
		{
			PlayerMaterials[2].SetTexture("_Diffuse", PlayerDefaultTextures[0]);
			PlayerMaterials[2].SetTexture("_Specular", PlayerDefaultTextures[1]);
		}
		for (var i = 0; i < ZakMaterials.Length; i++)
		{
			ZakMaterials[i].SetTexture("_Diffuse", PlayerDefaultTextures[0]);
			ZakMaterials[i].SetTexture("_Specular", PlayerDefaultTextures[1]);
		}
	}
	
	void Update () {
	
	}
}
