/*
 * Opens the delete-player confirmation. On click it sets the prompt and yes-button localization
 * keys for the current profile, with Player0 to Player2 mapping to keys numbered 1 to 3. It then
 * shows the confirmation panel and hides the main and character panels.
 */
using UnityEngine;

public class DeletePlayerButton : MonoBehaviour {

    public GameObject deletePlayerPanel;

    public GameObject MainPanel;
    public GameObject CharacterPanelBG;
    public UILocalize PlayerPromptText;
    public UILocalize YesButtonText;
    public UILocalize NoButtonText;
    
    void Start()
    {
        
    }

    void OnClick()
    {
        //Get current player
        var currentPlayer = PlayerProfile.CurrentPlayer;

        //Set the localization to the appropriate player.
        if (currentPlayer == "Player0")
        {
            PlayerPromptText.key = "DeletePlayer1";
            YesButtonText.key = "DeletePlayer1Confirm";
            PlayerPromptText.Localize();
            YesButtonText.Localize();
        }
        if (currentPlayer == "Player1")
        {
            PlayerPromptText.key = "DeletePlayer2";
            YesButtonText.key = "DeletePlayer2Confirm";
            PlayerPromptText.Localize();
            YesButtonText.Localize();
        }
        if (currentPlayer == "Player2")
        {
            PlayerPromptText.key = "DeletePlayer3";
            YesButtonText.key = "DeletePlayer3Confirm";
            PlayerPromptText.Localize();
            YesButtonText.Localize();
        }

        // The no-button key is never changed, only localized again along with the others.
        NoButtonText.Localize();

        //Activate
        NGUITools.SetActive(deletePlayerPanel, true);
        //Deactivate
        NGUITools.SetActive(MainPanel, false);
        NGUITools.SetActive(CharacterPanelBG, false);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
