/*
 * Builds the score screen each time it is enabled. It shows the score elements for the character
 * that was played and fades the screen in. It then lights a golden larva for each level goal met,
 * grants an achievement for any larva and a crown for all of them, and shows a character pose that
 * depends on the larva count. OnDisable turns all of these off and resets the fade, so the next
 * enable starts clean.
 */
using UnityEngine;

public class CharacterScoreStates : MonoBehaviour {

	public GameObject[] ZakLightGroups;
	public GameObject[] Zaks;
	public GameObject[] Aras;
    public GameObject[] m_characterScoreElements;
    public GameObject ScoreScreenFadeIn;
    public GameObject[] GoldenLarvaes;
    public GameObject GoldenLarvaeCrown;    
    public UILabel m_scoreLabel;

    private bool PlayerWasZak;
	
    void OnEnable()
    {
        if (GameManager.Instance.CurrentCharacterType == CharacterType.Zak)
        {
            PlayerWasZak = true;
            m_characterScoreElements[0].SetActive(true);
            m_characterScoreElements[1].SetActive(false);
        }
        else
        {
            PlayerWasZak = false;
            m_characterScoreElements[0].SetActive(false);
            m_characterScoreElements[1].SetActive(true);
        }

        // OnDisable puts this sprite's alpha back to 1, so the tween to 0 plays again on every
        // enable.
        TweenAlpha.Begin(ScoreScreenFadeIn, 0.75f, 0); //fade in score screen

        //work out how many golden larvae has been earned
        GameLevelInfo.LevelStatistics levelData = GameLevelInfo.Instance.GetLevelStatisticsByLevelIndex(GameManager.Instance.LevelIndex);
        int numberOfGoldenLarvae = 0;

        // Egg goal: Zak earns larva slot 2 and the other character earns slot 3, so each character
        // lights a different slot for eggs.
        if (GameManager.Instance.LevelFlyEggCount >= levelData.m_bugEggs)
        {
            int larvaeToAwardIndex;

            if (PlayerWasZak)
            {
                larvaeToAwardIndex = 2;
            }
            else
            {
                larvaeToAwardIndex = 3;
            }

            GoldenLarvaes[larvaeToAwardIndex].SetActive(true);
        }

        // The time goal needs strictly less time than the level limit; the biomass goal in slot 1
        // counts only for Zak.
        if (GameManager.Instance.m_TimeForScore < levelData.m_timeToComplete)
        {
            GoldenLarvaes[0].SetActive(true);
        }

        if (GameManager.Instance.TotalBiomassCount >= levelData.m_goldenLarvaeBiomass && PlayerWasZak)
        {
            GoldenLarvaes[1].SetActive(true);
        }

        // The count is read back from the active flags, so it depends on OnDisable having turned
        // every larva off before this enable.
        for (int larveCoundter = 0; larveCoundter < GoldenLarvaes.Length; ++larveCoundter)
        {
            if (GoldenLarvaes[larveCoundter].activeSelf)
            {
                numberOfGoldenLarvae++;
            }
        }

		if(numberOfGoldenLarvae >= 1)
		{
			AchievementController.Instance.SetAchievement("going_for_gold");
		}

        // Zak can earn three larvae (time, biomass, eggs) and the other character two (time,
        // eggs), so the crown shows only when every larva open to that character was earned.
        int numberOfGoldenLarvaeForCrown;
        if (PlayerWasZak)
            numberOfGoldenLarvaeForCrown = 3;
        else
            numberOfGoldenLarvaeForCrown = 2;
        GoldenLarvaeCrown.SetActive(numberOfGoldenLarvae == numberOfGoldenLarvaeForCrown);
        
        // Both branches pick the same pose: index 2 for one to three larvae and index 1 for none;
        // index 0 is never chosen here.
        if (PlayerWasZak)
        {
            switch (numberOfGoldenLarvae)
            {
                case 3:
                case 2:
                case 1:
                    ActivateScoreCharacter(2);
                    break;
                case 0:
                    ActivateScoreCharacter(1);
                    break;
            }
        }
        else
        {
            switch (numberOfGoldenLarvae)
            {
                case 3:
                case 2:
                case 1:
                    ActivateScoreCharacter(2);
                    break;
                case 0:
                    ActivateScoreCharacter(1);
                    break;

            }
        }
    }

    /// <summary>
    /// Turns on the light group and the played character's model at characterIndex and sets its
    /// animator emotion integer to characterIndex + 1, so index 2 gives state 3. Every other index
    /// is switched off for both characters, so all three arrays must be at least as long as
    /// ZakLightGroups.
    /// </summary>
    void ActivateScoreCharacter(int characterIndex)
    {
        for (int i = 0; i < ZakLightGroups.Length; i++)
        {
            if (i == characterIndex)
            {
                ZakLightGroups[i].SetActive(true);
                if (PlayerWasZak)
                {
                    Zaks[i].SetActive(true);
                    Animator theZakAnim = Zaks[i].GetComponent<Animator>();
                    theZakAnim.SetInteger("ZakEmoState", i + 1);
               }
                else
                {
                    Aras[i].SetActive(true);
                    Animator theAraAnim = Aras[i].GetComponent<Animator>();
                    theAraAnim.SetInteger("AraEmoState", i + 1);
                }
            }
            else
            {
                ZakLightGroups[i].SetActive(false);
                Zaks[i].SetActive(false);
                Aras[i].SetActive(false);
            }
        }
    }

    void OnDisable()
    {
		// Resets the fade sprite to fully opaque, so the TweenAlpha in OnEnable has something to
		// fade from again.
		ScoreScreenFadeIn.GetComponent<UISlicedSprite>().alpha = 1.0f;
	
		for(int i = 0; i < ZakLightGroups.Length; i++)
		{
            ZakLightGroups[i].SetActive(false);
            Zaks[i].SetActive(false);
            Aras[i].SetActive(false);
		}

        for (int i = 0; i < m_characterScoreElements.Length; i++)
        {
            m_characterScoreElements[i].SetActive(false);
        }

        for (int i = 0; i < GoldenLarvaes.Length; i++)
        {
            GoldenLarvaes[i].SetActive(false);
        }

        GoldenLarvaeCrown.SetActive(false);
    }
}
