using UnityEngine;

public class WeaponUIManager : MonoBehaviour
{
    public GameObject[]     m_swatters;
    public AnimationClip    m_swatterDeployClip;
    public AnimationClip    m_swatterResetClip;
    public Animation        m_swatterAnimation;

    public GameObject[]     m_zappers;

    public GameObject       m_broom;

    public UILabel            m_flyEggsLabel;
    public GameObject       m_weaponSelectRoot;
    public GameObject       m_confirmPurchaseRoot;
    public GameObject       m_notEnoughFlyEggsRoot;
    public GameObject       m_needPreviousModelRoot;

    public UILabel          m_damageLabelCounter;

    public UILabel          m_costLabelCounter;
    public UILocalize         m_purchaseConfirmLabel;

    public UILocalize       m_markLabel;
    public UILabel          m_markLabelCounter;

    public UILocalize       m_descriptionLocalize;
    public UILabel          m_needPreviousModelLabel;

    public GameObject       m_purchaseButton;
    public GameObject       m_ownedLabel;
    public GameObject       m_lockedLabel;

    public GameObject       m_swatterButton;
    public GameObject       m_zapperButton;
    public GameObject       m_mark1Button;
    public GameObject       m_mark2Button;
    public GameObject       m_mark3Button;

    private EnableDisableWeaponMarkButton m_mark2ButtonScript;
    private EnableDisableWeaponMarkButton m_mark3ButtonScript;

    /// <summary>
    /// Indexed by (int)WeaponType, like m_markIIDisabled and m_markIIIDisabled; each is declared
    /// with two entries.
    /// </summary>
    private int[]                       m_weaponSelectionLast = new int[2];

    private WeaponManager.WeaponType    m_currentWeaponType;
    private int                         m_currentWeaponLevel;
    private WeaponManager.WeaponData    m_currentWeaponData;
    private GameObject                  m_currentWeapon;
    public GameObject                   m_flyEggCostGroup;
    public GameObject                   m_damageGroup;

    public bool[]                       m_markIIDisabled = new bool[2];
    public bool[]                       m_markIIIDisabled = new bool[2];
    /// <summary>
    /// Set in Start as BugEggs minus FlyEggsSpent from the profile, then lowered locally by each
    /// confirmed purchase.
    /// </summary>
    private int                         m_flyEggsAvailable;
    private bool                        m_markIDisabled;

    private bool m_swatterUnlocked;
    private bool m_zapperUnlocked;

    public UpgradeButtonDirection[] m_directionList;
    public UIButtonKeys m_confirmPurchaseButton;

    public ImageButtonToggleGroup m_toggleScript;
    public enum WarningType
    {
        NotEnoughFlyEggs,
        NeedPreviousModel,
    };

    public WeaponManager.WeaponType DisplayWeaponType
    {
        get
        {
            return m_currentWeaponType;
        }
        set
        {
            // Setting the same type does nothing. A new type first forces a click on that type's
            // remembered mark button, then rebuilds the shown model.
            if (value == m_currentWeaponType)
                return;

            m_currentWeaponType = value;
            SwitchMarkSelection(m_currentWeaponType);
            CreateWeapon(m_currentWeaponType, m_currentWeaponLevel);
        }
    }

    public int DisplayWeaponLevel
    {
        get
        {
            return m_currentWeaponLevel;
        }
        set
        {
            if (value == m_currentWeaponLevel)
                return;
            m_currentWeaponLevel = value;

            // Level 0 hides the fly-egg cost group; any higher level shows it.
            if(m_currentWeaponLevel == 0){
                NGUITools.SetActive(m_flyEggCostGroup, false);
            }
            else{
                NGUITools.SetActive(m_flyEggCostGroup, true);
            }

            CreateWeapon(m_currentWeaponType, m_currentWeaponLevel);
        }
    }

    /// <summary>
    /// Points the mark II and III button scripts at the given type's unlock data; any type other
    /// than Swatter is treated as Zapper.
    /// </summary>
    private void WeaponMarkUpdate(WeaponManager.WeaponType type)
    {
        if(type == WeaponManager.WeaponType.Swatter)
        {
            m_mark2ButtonScript.SwitchWeaponTypeButtons(EnableDisableWeaponMarkButton.UnlockedItemsType.Swatter);
            m_mark3ButtonScript.SwitchWeaponTypeButtons(EnableDisableWeaponMarkButton.UnlockedItemsType.Swatter);
        }
        else // Zapper
        {
            m_mark2ButtonScript.SwitchWeaponTypeButtons(EnableDisableWeaponMarkButton.UnlockedItemsType.Zapper);
            m_mark3ButtonScript.SwitchWeaponTypeButtons(EnableDisableWeaponMarkButton.UnlockedItemsType.Zapper);
        }
    }

    /// <summary>
    /// Picks the model by indexing the current type's array with the current level, so that level
    /// must be a valid index into m_swatters or m_zappers.
    /// </summary>
    private void CreateWeapon(WeaponManager.WeaponType type, int level)
    {
        GameObject newWeapon = null;
        switch (m_currentWeaponType)
        {
            case WeaponManager.WeaponType.Swatter:
                newWeapon = m_swatters[m_currentWeaponLevel];
                // Animation.Play in its default mode stops other clips in the same layer, so the
                // deploy clip is the one left playing.
                m_swatterAnimation.Play(m_swatterResetClip.name);
                m_swatterAnimation.Play(m_swatterDeployClip.name);
                UpdateMarkSelection((int)WeaponManager.WeaponType.Swatter, m_currentWeaponLevel);
                break;
            case WeaponManager.WeaponType.Zapper:
                newWeapon = m_zappers[m_currentWeaponLevel];
                UpdateMarkSelection((int)WeaponManager.WeaponType.Zapper, m_currentWeaponLevel);
                break;
        }

        // m_currentWeapon must already be set; Start seeds it. The old model is hidden before the
        // new one is shown, so if both are the same object it still ends up active.
        m_currentWeapon.SetActive(false);
        m_currentWeapon = newWeapon;
        m_currentWeapon.SetActive(true);

        SetWeaponInfo();
    }

    void SetWeaponInfo()
    {
        // WeaponManager is asked for a 1-based mark number, hence level + 1.
        m_currentWeaponData = WeaponManager.Instance.GetWeaponData(m_currentWeaponType, m_currentWeaponLevel + 1);

        // Example: level 1 becomes mark 2, shown as II.
        if (m_currentWeaponLevel + 1 == 1)
        {
            m_markLabelCounter.text = "I";
        }
        else if (m_currentWeaponLevel + 1 == 2)
        {
            m_markLabelCounter.text = "II";
        }
        else if (m_currentWeaponLevel + 1 == 3)
        {
            m_markLabelCounter.text = "III";
        }
        else
        {
            m_markLabelCounter.text = "bug in the system";
        }

        m_costLabelCounter.text = m_currentWeaponData.m_cost.ToString();
        m_damageLabelCounter.text = m_currentWeaponData.m_damage.ToString();
        m_descriptionLocalize.key = m_currentWeaponData.m_descriptionKey;
        m_descriptionLocalize.Localize();

        // A level counts as owned when it is at or below the PlayerInfo level. For example, an
        // owned level of 1 makes levels 0 and 1 owned and leaves level 2 for purchase.
        int ownedWeaponLevel = GetCurrentWeaponLevel();
        bool ownLevel = (m_currentWeaponLevel <= ownedWeaponLevel);

        // The locked label is always hidden here, and exactly one of the purchase button and the
        // owned label is shown.
        NGUITools.SetActive(m_lockedLabel, false);
        NGUITools.SetActive(m_purchaseButton, !ownLevel);
        NGUITools.SetActive(m_ownedLabel, ownLevel);

        WeaponMarkUpdate(m_currentWeaponType);

        // Each direction entry receives the buy state, both unlock flags and the current type's
        // mark-disabled flags.
        for (int i = 0; i < m_directionList.Length; ++i)
        {
            if(m_currentWeaponType == WeaponManager.WeaponType.Swatter){
                m_directionList[i].SetDirectionChange(
                    !ownLevel,
                    m_swatterUnlocked,
                    m_zapperUnlocked,
                    m_markIDisabled,
                    m_markIIDisabled[(int)WeaponManager.WeaponType.Swatter],
                    m_markIIIDisabled[(int)WeaponManager.WeaponType.Swatter]);
            }
            else{
                m_directionList[i].SetDirectionChange(
                    !ownLevel,
                    m_swatterUnlocked,
                    m_zapperUnlocked,
                    m_markIDisabled,
                    m_markIIDisabled[(int)WeaponManager.WeaponType.Zapper],
                    m_markIIIDisabled[(int)WeaponManager.WeaponType.Zapper]);
            }
        }
    }

    int GetCurrentWeaponLevel()
    {
        PlayerInfo info = GameManager.Instance.PlayerInfo;
        // Any type other than Swatter reads the zapper level.
        return m_currentWeaponType == WeaponManager.WeaponType.Swatter ? info.SwatterLevel : info.ZapperLevel;
    }

    public void AttemptPurchase()
    {
        // The cost checked is the one for the displayed level; if eggs are short, the warning
        // panel opens instead of the confirm panel.
        int cost = m_currentWeaponData.m_cost;
        if (m_flyEggsAvailable < cost)
        {
            IssueWarning(WarningType.NotEnoughFlyEggs);
            return;
        }
        // For levels 1 and 2, the confirm button is set to select the matching mark button and the
        // prompt key names the mark and type. For other levels, the earlier key and selection
        // stay.
        if (m_currentWeaponLevel == 1)
        {
            m_confirmPurchaseButton.selectOnClick = m_mark2Button.GetComponent<UIButtonKeys>();
            if(m_currentWeaponType == WeaponManager.WeaponType.Swatter)
                m_purchaseConfirmLabel.key = "PurchaseMark2Swatter";
            else
                m_purchaseConfirmLabel.key = "PurchaseMark2Zapper";
        }
        else if (m_currentWeaponLevel == 2)
        {
            m_confirmPurchaseButton.selectOnClick = m_mark3Button.GetComponent<UIButtonKeys>();
            if(m_currentWeaponType == WeaponManager.WeaponType.Swatter)
                m_purchaseConfirmLabel.key = "PurchaseMark3Swatter";
            else
                m_purchaseConfirmLabel.key = "PurchaseMark3Zapper";
        }

        // Re-localizes after the key change so the prompt text updates.
        m_purchaseConfirmLabel.Localize();
        
        NGUITools.SetActive(m_weaponSelectRoot, false);
        NGUITools.SetActive(m_confirmPurchaseRoot, true);
    }

    /// <summary>
    /// Closes the confirm panel either way. On confirm, the owned level is set straight to the
    /// displayed level.
    /// </summary>
    public void FinishPurchase(bool purchase)
    {
        NGUITools.SetActive(m_weaponSelectRoot, true);
        NGUITools.SetActive(m_confirmPurchaseRoot, false);

        int newLevel = m_currentWeaponLevel;
        if (purchase)
        {
            switch (m_currentWeaponType)
            {
                case WeaponManager.WeaponType.Swatter:
                    GameManager.Instance.PlayerInfo.SwatterLevel = newLevel;
                    UpdateMarkSelection((int)WeaponManager.WeaponType.Swatter, newLevel);
                    break;
                case WeaponManager.WeaponType.Zapper:
                    GameManager.Instance.PlayerInfo.ZapperLevel = newLevel;
                    UpdateMarkSelection((int)WeaponManager.WeaponType.Zapper, newLevel);
                    break;
            }

            // The achievement is requested on every confirmed purchase once both weapons are at
            // level 2 or above.
            if (GameManager.Instance.PlayerInfo.ZapperLevel >= 2 && GameManager.Instance.PlayerInfo.SwatterLevel >= 2)
            {
                AchievementController.Instance.SetAchievement("fully_loaded");
            }

            // The cost comes off the local balance and is added to the profile's FlyEggsSpent,
            // which Start subtracts from BugEggs next time. For example, 10 eggs and a cost of 4
            // leave 6, and FlyEggsSpent rises by 4.
            m_flyEggsAvailable -= m_currentWeaponData.m_cost;
            int flyEggsSpent = (int)PlayerProfile.GetValue("FlyEggsSpent", 0);
            PlayerProfile.SetValue("FlyEggsSpent", flyEggsSpent + m_currentWeaponData.m_cost);
            m_flyEggsLabel.text = m_flyEggsAvailable.ToString();
            GameManager.Instance.SavePlayerProfile();
        }

        // The refresh also runs on cancel, so the owned and buy state is redrawn either way.
        SetWeaponInfo();
    }

    // The confirm panel's Yes and No buttons.
    public void ConfirmPurchase()
    {
        FinishPurchase(true);
    }

    public void CancelPurchase()
    {
        FinishPurchase(false);
    }

    /// <summary>
    /// Hides the select panel and shows the matching warning panel; this method never reopens the
    /// select panel.
    /// </summary>
    public void IssueWarning(WarningType warningType)
    {
        NGUITools.SetActive(m_weaponSelectRoot, false);
        switch (warningType)
        {
            case WarningType.NeedPreviousModel:
                NGUITools.SetActive(m_needPreviousModelRoot, true);
                break;
            case WarningType.NotEnoughFlyEggs:
                NGUITools.SetActive(m_notEnoughFlyEggsRoot, true);
                break;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Example: 20 BugEggs and 12 FlyEggsSpent leave a balance of 8.
        int bugEggs = (int)PlayerProfile.GetValue("BugEggs", 0);
        int flyEggsSpent = (int)PlayerProfile.GetValue("FlyEggsSpent", 0);
        m_flyEggsAvailable = bugEggs - flyEggsSpent;
        m_flyEggsLabel.text = m_flyEggsAvailable.ToString();

        m_mark2ButtonScript = m_mark2Button.GetComponent<EnableDisableWeaponMarkButton>();
        m_mark3ButtonScript = m_mark3Button.GetComponent<EnableDisableWeaponMarkButton>();

        // Mathf.Max turns a negative stored level into 0, which later checks treat as mark I.
        m_weaponSelectionLast[(int)WeaponManager.WeaponType.Swatter] = Mathf.Max(0, GameManager.Instance.PlayerInfo.SwatterLevel);
        m_weaponSelectionLast[(int)WeaponManager.WeaponType.Zapper] = Mathf.Max(0, GameManager.Instance.PlayerInfo.ZapperLevel);
        
        ZapperUnlocked();
        m_swatterUnlocked = true;
        m_markIDisabled = true;

        m_currentWeaponLevel = m_weaponSelectionLast[(int)WeaponManager.WeaponType.Swatter] >= 0 ? m_weaponSelectionLast[(int)WeaponManager.WeaponType.Swatter] : 0;
        // Seeded with the swatter model at that level so the first CreateWeapon has a model to
        // hide.
        m_currentWeapon = m_swatters[m_currentWeaponLevel];
        CreateWeapon(m_currentWeaponType, m_currentWeaponLevel);

        // Hides the cost group when the swatter's remembered level is 0.
        if(m_weaponSelectionLast[(int)WeaponManager.WeaponType.Swatter] <= 0){
            m_flyEggCostGroup.SetActive(false);
        }

        NGUITools.SetActive(m_weaponSelectRoot, true);
        NGUITools.SetActive(m_confirmPurchaseRoot, false);
    }

    /// <summary>
    /// Enables the zapper's main image button and sets the unlock flag that SetWeaponInfo passes to
    /// the direction entries.
    /// </summary>
    public void ZapperUnlocked()
    {
        UIImageButton mainButton = m_zapperButton.GetComponent<UIImageButton>();
        DisabledButton.EnableDisableButton(mainButton, true);
        
        m_zapperUnlocked = true;
    }

    /// <summary>
    /// Clicks the mark button for the type's remembered level: 0 or less selects mark I, 1 selects
    /// mark II, and 2 or more selects mark III, so a stored 3 still lands on mark III.
    /// </summary>
    private void SwitchMarkSelection(WeaponManager.WeaponType type)
    {
        int lastSelectedMarkIndex = 0;
        if (type == WeaponManager.WeaponType.Swatter)
        {
            lastSelectedMarkIndex = m_weaponSelectionLast[(int)WeaponManager.WeaponType.Swatter];
        }
        else
        {
            lastSelectedMarkIndex = m_weaponSelectionLast[(int)WeaponManager.WeaponType.Zapper];
        }

        if (lastSelectedMarkIndex <= 0)
        {
            lastSelectedMarkIndex = 0;
            m_mark1Button.GetComponent<MarkButton>().ForceClick();
        }
        if (lastSelectedMarkIndex == 1)
        {
            m_mark2Button.GetComponent<MarkButton>().ForceClick();
        }
        if (lastSelectedMarkIndex >= 2)
        {
            m_mark3Button.GetComponent<MarkButton>().ForceClick();
        }
    }

    /// <summary>
    /// Called from CreateWeapon and FinishPurchase, so switching back to a type later returns to
    /// this level.
    /// </summary>
    private void UpdateMarkSelection(int index, int currentSelection)
    {
        m_weaponSelectionLast[index] = currentSelection;
    }

    private void UpdateButtonDirections()
    {

    }
}
