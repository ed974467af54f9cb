/*
 * Drives a browser that shows one entry of m_items at a time. Setting CurrentLevelSelected clamps
 * the index, points the play button at that item and relocalizes the episode and level labels. It
 * then decides whether the item is unlocked. That decision picks the gamepad navigation layout in
 * EnableDisableNextPrevious and shows either the item's art and description or the locked image.
 * Last, it calls the OnItemChanged hook that subclasses override. Start wires the previous and
 * next arrows to step through the items and restores the index saved under LastPlayedCutscene.
 */
using UnityEngine;

public class FullScreenSelector : MonoBehaviour 
{
    /// <summary>
    /// Per-item data set in the inspector; m_levelToLoad also serves as the key prefix for the
    /// unlock checks in the profile.
    /// </summary>
    [System.Serializable]
    public class ItemDisplayInfo
    {
        public string m_name;
        public string m_levelKey;
        public string m_episodeKey;
        public string m_levelToLoad;
        public string m_description;
        public string m_descriptionKey;
        public UIAtlas m_displayAtlas;
    }

    public GameObject m_lockedImage;
    public GameObject m_playButton;
    public UISprite m_itemDisplay;
    public GameObject m_itemDisplayBG;
    public UILocalize m_episodeLabel;
    public UILocalize m_levelLabel;
    public UILabel m_description;

    public GameObject m_previousButton;
    public GameObject m_nextButton;
    public bool m_firstUnlocked = true;

    /// <summary>
    /// Order matters: each item is unlocked by the one before it, and the item at index 0 is always
    /// unlocked.
    /// </summary>
    public ItemDisplayInfo[] m_items;

    private int m_currentLevelToggle;
    public int CurrentLevelSelected
    {
        get { return m_currentLevelToggle; }
        set
        {
            m_currentLevelToggle = value;
            // Out-of-range values are clamped rather than rejected, so -3 becomes 0, and 7 with
            // five items becomes 4. m_items must not be empty: with zero items the index ends at
            // -1 and the array read below throws.
            if (m_currentLevelToggle < 0)
            {
                m_currentLevelToggle = 0;
            }
            if (m_currentLevelToggle >= m_items.Length)
            {
                m_currentLevelToggle = m_items.Length - 1;
            }

            ItemDisplayInfo newItem             = m_items[m_currentLevelToggle];
            // Null for the first item, which makes that item unlocked without any profile check
            // below.
            ItemDisplayInfo previousItem        = (m_currentLevelToggle <= 0 ? null : m_items[m_currentLevelToggle - 1]);
           
            LevelSelectPlayButton playBtn       = m_playButton.GetComponent<LevelSelectPlayButton>();
            playBtn.levelToLoad                 = newItem.m_levelToLoad;
            playBtn.m_levelIndex                = m_currentLevelToggle;
            m_episodeLabel.key                  = newItem.m_episodeKey;
            m_levelLabel.key                    = newItem.m_levelKey;
            m_episodeLabel.Localize();            
            m_levelLabel.Localize();

            bool unlockedAll                    = (bool)PlayerProfile.GetValue("unlocked_all", false);
            // Unlocked when any of these hold: the unlocked_all flag, being the first item, a true
            // <this item's m_levelToLoad>/Seen key, or a true <previous m_levelToLoad>/Beaten
            // key. For example, if the previous item loads L1, a true L1/Beaten unlocks this item.
            bool isUnlocked                     = unlockedAll || previousItem == null || (bool)PlayerProfile.GetValue(m_items[m_currentLevelToggle].m_levelToLoad + "/Seen", false) || (bool)PlayerProfile.GetValue(previousItem.m_levelToLoad + "/Beaten", false);
            
            if (isUnlocked)
            {                
                // Passing false keeps the next arrow usable unless this is the last item.
                EnableDisableNextPrevious(m_currentLevelToggle, false);
                NGUITools.SetActive(m_lockedImage, false);

                if (m_description != null)
                {
                    UILocalize localDisc = m_description.GetComponent<UILocalize>();
                    localDisc.key = newItem.m_descriptionKey;
                    localDisc.Localize();
                }
                
                playBtn.levelIsLocked = false;
                if (m_itemDisplay != null)
                {
                    m_itemDisplay.atlas = newItem.m_displayAtlas;
                    // Shows the first sprite of the item's atlas, so every m_displayAtlas must
                    // hold at least one sprite.
                    m_itemDisplay.spriteName = newItem.m_displayAtlas.spriteList[0].name;
                }
            }
            else
            {
                // A locked item disables the next arrow, so the player cannot browse past it.
                EnableDisableNextPrevious(m_currentLevelToggle, true);
                if (m_itemDisplay != null)
                {
                    // Clearing the atlas hides the item art while it is locked.
                    m_itemDisplay.atlas = null;
                }
                if (m_description != null)
                {
                    m_description.text = string.Empty;
                }

                NGUITools.SetActive(m_lockedImage, true);
                playBtn.levelIsLocked = true;

            }

            // Runs after m_lockedImage has been set, so overrides can read the lock state from it.
            OnItemChanged(newItem);
        }
    }

    void OnBrowse(GameObject sender)
    {
        CurrentLevelSelected += (sender == m_previousButton ? -1 : 1);
    }

    /// <summary>
    /// Hook for subclasses; it does nothing here.
    /// </summary>
    protected virtual void OnItemChanged(ItemDisplayInfo displayInfo)
    {
    }

    void Start()
    {
        // The previous and next arrows step through the items.
        foreach (GameObject button in new GameObject[] { m_previousButton, m_nextButton })
        {
            UIButtonMessage messager = button.AddComponent<UIButtonMessage>();
            messager.target = gameObject;
            messager.functionName = "OnBrowse";
            messager.trigger = UIButtonMessage.Trigger.OnClick;
        }
        // Restores the index saved by LevelSelectPlayButton in theatre mode; the setter clamps it
        // if the list is now shorter.
        CurrentLevelSelected = (int)PlayerProfile.GetValue("LastPlayedCutscene", 0);
    }

    /// <summary>
    /// Re-enables both arrows, then disables the one that cannot be used. It rewires the gamepad
    /// left/right links among play, next and previous so the focus cycle skips the disabled arrow.
    /// </summary>
    private void EnableDisableNextPrevious(int currentLevel, bool levelLocked)
    {
        DisabledButton.EnableDisableButton(m_previousButton.GetComponent<UIImageButton>(), true);
        DisabledButton.EnableDisableButton(m_nextButton.GetComponent<UIImageButton>(), true);
        
        UIButtonKeys btnPlay = m_playButton.GetComponent<UIButtonKeys>();
        UIButtonKeys btnNext = m_nextButton.GetComponent<UIButtonKeys>();
        UIButtonKeys btnBack = m_previousButton.GetComponent<UIButtonKeys>();

        if (currentLevel == 0)
        {
            // Moves gamepad focus off the previous arrow before disabling it, so the selection is
            // not left on a disabled button.
            if (UICamera.selectedObject == m_previousButton)
            {
                UICamera.selectedObject = m_nextButton;
            }
            DisabledButton.EnableDisableButton(m_previousButton.GetComponent<UIImageButton>(), false);

            //we can't ever go to previous
            btnPlay.selectOnRight = btnNext;
            btnPlay.selectOnLeft = btnNext;
            btnNext.selectOnLeft = btnPlay;
        }
        else if (currentLevel == (m_items.Length - 1) || levelLocked)
        {
            // Reached for the last item or for any locked one; focus moves back to previous before
            // next is disabled.
            if (UICamera.selectedObject == m_nextButton)
            {
                UICamera.selectedObject = m_previousButton;
            }
            DisabledButton.EnableDisableButton(m_nextButton.GetComponent<UIImageButton>(), false);

            btnBack.selectOnRight = btnPlay;
            btnPlay.selectOnLeft = btnBack;
            btnPlay.selectOnRight = btnBack;
            //we can't go next
        }
        else
        {
            // Middle items get a full three-way cycle: play, previous and next wrap around in both
            // directions.
            btnPlay.selectOnRight = btnBack;
            btnPlay.selectOnLeft = btnNext;
            
            btnBack.selectOnLeft = btnPlay;
            btnBack.selectOnRight = btnNext;
                        
            btnNext.selectOnLeft = btnBack;
            btnNext.selectOnRight = btnPlay;
        }
    }
}
