/*
 * Applies the saved skin at start. It reads currentSelectedSkin from the player profile (0 when
 * absent), resets LastPlayedCutscene to 0 and saves. It then sets the diffuse, specular and main
 * textures of every character material, and of the player-select material for the current player
 * slot.
 */
using UnityEngine;

public class DefaultZaksSkinJD : MonoBehaviour {

	public Texture2D[] colorTextures;
	public Texture2D[] specTextures;
	
	public Material[] characterMaterials;
	public Material[] playerSelect;
	
	void Start()
	{
		// The skin index is used directly, so it must fall within both texture arrays.
		int currentSkin = (int)PlayerProfile.GetValue("currentSelectedSkin", 0);		
        PlayerProfile.SetValue("LastPlayedCutscene", 0);
        PlayerProfile.Save();

		// When UseShieldFeatures is set and IsPC is not, slot 12 of both arrays is replaced with
		// the suit textures held on GameManager.
		if( UnityDefines.UseShieldFeatures && !UnityDefines.IsPC )
		{
			colorTextures[12] = GameManager.Instance.m_nvidiaSuitOverrideColour;
			specTextures[12] = GameManager.Instance.m_nvidiaSuitOverrideSpec;
		}
		
		foreach(Material material in characterMaterials)
		{
			material.SetTexture("_Diffuse", colorTextures[currentSkin]);
			material.SetTexture("_Specular", specTextures[currentSkin]);
			material.SetTexture("_MainTex", colorTextures[currentSkin]);
		}
		
		// Only Player0, Player1 and Player2 map to playerSelect entries 0 to 2; any other profile
		// name changes no select material.
		if(PlayerProfile.CurrentPlayer == "Player0")
        {
			playerSelect[0].SetTexture("_Diffuse", colorTextures[currentSkin]);
			playerSelect[0].SetTexture("_Specular", specTextures[currentSkin]);
			playerSelect[0].SetTexture("_MainTex", colorTextures[currentSkin]);
		}
		
        if(PlayerProfile.CurrentPlayer == "Player1")
        {
			playerSelect[1].SetTexture("_Diffuse", colorTextures[currentSkin]);
			playerSelect[1].SetTexture("_Specular", specTextures[currentSkin]);
			playerSelect[1].SetTexture("_MainTex", colorTextures[currentSkin]);
		}
		
        if(PlayerProfile.CurrentPlayer == "Player2")
        {
			playerSelect[2].SetTexture("_Diffuse", colorTextures[currentSkin]);
			playerSelect[2].SetTexture("_Specular", specTextures[currentSkin]);
			playerSelect[2].SetTexture("_MainTex", colorTextures[currentSkin]);
		}
	}
}
