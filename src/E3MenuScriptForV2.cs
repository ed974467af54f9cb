/*
 * Draws a textured button, in edit mode as well as play mode, that loads levelName when clicked.
 */
using UnityEngine;

[ExecuteInEditMode]
public class E3MenuScriptForV2 : MonoBehaviour {

	public string levelName;
	public Texture btnTexture;
	public GUISkin customSkin;
	
	void OnGUI () {
		float x = 0.4f * Screen.width; //places the button horizontally at 40% out of total screen width
		float y = 0.45f * Screen.height; //places the button vertically at 45% out of total screen height
	 	GUI.skin = customSkin;
		
		// With no texture, nothing is drawn and the error is logged on every GUI pass.
		if(!btnTexture)
		{
			Debug.LogError("Please assign a texture on the inspector"); //let the user know that they haven't assigned a texture to the btnTexture variable in the inspector.
			return;
		}
        // The rect's top-left corner sits at 40% and 45% of the screen. On a 1920 by 1080 screen,
        // the 400 by 160 button starts at 768, 486.
        if (GUI.Button(new Rect(x,y,400,160),btnTexture)) //places our button on the screen centered
		{
			Application.LoadLevel(levelName); //Actions to execute after we click the main button. Loads the scene we wrote in the level name.
		}
	}
}
