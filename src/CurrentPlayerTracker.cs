/*
 * Drives one profile slot button on the player select screen. On start it marks the current
 * profile with its triangle, its material index and its idle value, and gives this button UI focus
 * if it is that profile's slot. On click it switches the profile to this button's playerNumber and
 * shows the same marks for it. Profiles Player0 to Player2 map to triangles 1 to 3, material
 * indices 0 to 2 and idle values 1 to 3.
 */
using UnityEngine;

public class CurrentPlayerTracker : MonoBehaviour
{
    //Checking for what ever current player
    public string playerNumber;
    //Player selection mark
    public GameObject Player1_Triangle;
    public GameObject Player2_Triangle;
    public GameObject Player3_Triangle;
    public SwapPlayerSelectionMaterials materialScript;
    public PlayerSelectIdles m_playerIdlesScript;

    private void Start()
    {
        //Set the player tracker
        //Update player selection button on the swatter button
        //The select button on the main menu
        var currentPlayer = PlayerProfile.CurrentPlayer;
        // Every tracker runs this same check against the current profile, but only the one whose
        // playerNumber matches takes UICamera selection.
        if (currentPlayer == "Player0")//Current player
        {
            NGUITools.SetActive(Player1_Triangle, true);
            NGUITools.SetActive(Player2_Triangle, false);
            NGUITools.SetActive(Player3_Triangle, false);
            materialScript.updateMaterial(0);
            if (playerNumber == "Player0")
                UICamera.selectedObject = this.gameObject;
            // Idle values run one above the profile number: Player0 gives 1.
            m_playerIdlesScript.SetSpecialIdleValue(1);
        }
        if (currentPlayer == "Player1")//Current player
        {
            NGUITools.SetActive(Player1_Triangle, false);
            NGUITools.SetActive(Player2_Triangle, true);
            NGUITools.SetActive(Player3_Triangle, false);
            materialScript.updateMaterial(1);
            if (playerNumber == "Player1")
                UICamera.selectedObject = this.gameObject;
            m_playerIdlesScript.SetSpecialIdleValue(2);
        }
        if (currentPlayer == "Player2")//Current player
        {
            NGUITools.SetActive(Player1_Triangle, false);
            NGUITools.SetActive(Player2_Triangle, false);
            NGUITools.SetActive(Player3_Triangle, true);
            materialScript.updateMaterial(2);
            if (playerNumber == "Player2")
                UICamera.selectedObject = this.gameObject;
            m_playerIdlesScript.SetSpecialIdleValue(3);
        }
    }

    /// <summary>
    /// The profile switch comes before the visuals. A playerNumber other than Player0 to Player2
    /// still reaches SwitchProfile but changes no marks.
    /// </summary>
    private void OnClick()
    {
        //Current player
        PlayerProfile.SwitchProfile(playerNumber);
        
        //Set the player tracker
        if (playerNumber == "Player0")
        {
            NGUITools.SetActive(Player1_Triangle, true);
            NGUITools.SetActive(Player2_Triangle, false);
            NGUITools.SetActive(Player3_Triangle, false);
            materialScript.updateMaterial(0);
            m_playerIdlesScript.SetSpecialIdleValue(1);
        }
        if (playerNumber == "Player1")
        {
            NGUITools.SetActive(Player1_Triangle, false);
            NGUITools.SetActive(Player2_Triangle, true);
            NGUITools.SetActive(Player3_Triangle, false);
            materialScript.updateMaterial(1);
             m_playerIdlesScript.SetSpecialIdleValue(2);
        }
        if (playerNumber == "Player2")
        {
            NGUITools.SetActive(Player1_Triangle, false);
            NGUITools.SetActive(Player2_Triangle, false);
            NGUITools.SetActive(Player3_Triangle, true);
            materialScript.updateMaterial(2);
            m_playerIdlesScript.SetSpecialIdleValue(3);
        }
    }

}
