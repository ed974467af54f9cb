/*
 * Runs the suit selection screen. swapTextures steps through the suits with wrap-around, puts the
 * suit's textures on the preview materials, and shows an equipped label, an equip button or a
 * locked label depending on profile flags. EquipSuit saves the choice and copies the textures onto
 * the current player's select material. The back, next and previous buttons switch between
 * navigation targets 1 and 2 of their buttonSwitch arrays, depending on whether the equip button
 * is shown.
 */
using UnityEngine;

public class DLCMenu : MonoBehaviour
{
    public Texture2D[] colorTextures;
    public Texture2D[] specTextures;
    public Material[] characterMaterials;
    public Material[] playerSelect;
    string[] selectionPopupList;
    private int m_currentSkin;
    private int m_equippedSkin;
    public UIImageButton m_equipButton;
    public UILabel m_suitEquippedLabel;
    public UILabel m_lockedSuitLabel;
    public GameObject m_DLCMenuGO;
    public ChangeMenuKeyButton m_backButton;
    public ChangeMenuKeyButton m_nextButton;
    public ChangeMenuKeyButton m_previousButton;

    public int ZakCurrentSkin
    {
        get { return m_currentSkin; }
        set { m_currentSkin = value; }
    }
    void Start()
    {
        PlayerProfile.SetValue("Suit00Unlocked", true); // Set Zak's default skin unlocked... just in case
        m_equippedSkin = (int)PlayerProfile.GetValue("currentSelectedSkin", 0);
        m_currentSkin = m_equippedSkin;
        // On non-PC builds with shield features, slot 12 of both texture arrays is replaced by
        // GameManager overrides, so both arrays need at least 13 entries.
        if (UnityDefines.UseShieldFeatures && !UnityDefines.IsPC )
        {
            colorTextures[12] = GameManager.Instance.m_nvidiaSuitOverrideColour;
            specTextures[12] = GameManager.Instance.m_nvidiaSuitOverrideSpec;
        }
        // A shift of 0 only shows the equipped suit and sets the labels and navigation to match.
        swapTextures(0);
        GameManager.Instance.PlayerInfo.Save();
        PlayerProfile.Save();
    }
 
    public void swapTextures(int shiftValue)
    {
        m_currentSkin = m_currentSkin + shiftValue;
        // Overshooting an end lands on the other end, so with 13 suits 0 - 1 gives 12 and 12 + 1
        // gives 0. specTextures must be at least as long as colorTextures.
        if (m_currentSkin < 0)
        {
            m_currentSkin = colorTextures.Length - 1;
        }
        else if (m_currentSkin >= colorTextures.Length)
        {
            m_currentSkin = 0;
        }
        foreach (Material mat in characterMaterials)
        {
            mat.SetTexture("_Diffuse", colorTextures[m_currentSkin]);
            mat.SetTexture("_Specular", specTextures[m_currentSkin]);
            mat.SetTexture("_MainTex", colorTextures[m_currentSkin]);
        }
        string key;
        // Keys are always two digits: suit 3 reads Suit03Unlocked and suit 12 reads
        // Suit12Unlocked.
        if (m_currentSkin > 9)
        {
            key = m_currentSkin.ToString();
        }
        else
        {
            key = "0" + m_currentSkin.ToString();
        }
        bool unlocked_all = (bool)PlayerProfile.GetValue("unlocked_all", false);
        // The unlocked_all flag overrides each per-suit flag.
        if ((bool)PlayerProfile.GetValue("Suit" + key + "Unlocked", false) == false && !unlocked_all)
        {
            NGUITools.SetActive(m_suitEquippedLabel.gameObject, false);
            NGUITools.SetActive(m_equipButton.gameObject, false);
            NGUITools.SetActive(m_lockedSuitLabel.gameObject, true);
            UpdateButtonDirections(2);
        }
        else if (m_currentSkin == m_equippedSkin)
        {
            NGUITools.SetActive(m_suitEquippedLabel.gameObject, true);
            NGUITools.SetActive(m_equipButton.gameObject, false);
            NGUITools.SetActive(m_lockedSuitLabel.gameObject, false);
            UpdateButtonDirections(2);
        }
        else
        {
            NGUITools.SetActive(m_suitEquippedLabel.gameObject, false);
            NGUITools.SetActive(m_lockedSuitLabel.gameObject, false);
            NGUITools.SetActive(m_equipButton.gameObject, true);
            UpdateButtonDirections(1);
        }
    }
    public void EquipSuit()
    {
        // Equips whatever swapTextures last displayed.
        PlayerProfile.SetValue("currentSelectedSkin", m_currentSkin);
        m_equippedSkin = m_currentSkin;
        GameManager.Instance.SavePlayerProfile();
        NGUITools.SetActive(m_suitEquippedLabel.gameObject, true);
        NGUITools.SetActive(m_equipButton.gameObject, false);
        // Focus moves to the previous button because the equip button is being hidden.
        UICamera.selectedObject = m_previousButton.gameObject;
        UpdatePlayerSelectionSuits();
        UpdateButtonDirections(2);
    }
    void UpdateButtonDirections(int index)
    {
        m_backButton.SwapOutButtonKey(ChangeMenuKeyButton.ButtonDirection.Down, index);
        m_backButton.SwapOutButtonKey(ChangeMenuKeyButton.ButtonDirection.Up, index);
        m_previousButton.SwapOutButtonKey(ChangeMenuKeyButton.ButtonDirection.Left, index);
        m_nextButton.SwapOutButtonKey(ChangeMenuKeyButton.ButtonDirection.Right, index);
    }
    void UpdatePlayerSelectionSuits()
    {
        // Only the select material of the active profile gets the suit, with Player0 to Player2
        // mapping to indices 0 to 2.
        if (PlayerProfile.CurrentPlayer == "Player0")
        {
            playerSelect[0].SetTexture("_Diffuse", colorTextures[m_currentSkin]);
            playerSelect[0].SetTexture("_Specular", specTextures[m_currentSkin]);
            playerSelect[0].SetTexture("_MainTex", colorTextures[m_currentSkin]);
        }
        if (PlayerProfile.CurrentPlayer == "Player1")
        {
            playerSelect[1].SetTexture("_Diffuse", colorTextures[m_currentSkin]);
            playerSelect[1].SetTexture("_Specular", specTextures[m_currentSkin]);
            playerSelect[1].SetTexture("_MainTex", colorTextures[m_currentSkin]);
        }
        if (PlayerProfile.CurrentPlayer == "Player2")
        {
            playerSelect[2].SetTexture("_Diffuse", colorTextures[m_currentSkin]);
            playerSelect[2].SetTexture("_Specular", specTextures[m_currentSkin]);
            playerSelect[2].SetTexture("_MainTex", colorTextures[m_currentSkin]);
        }
    }
}
