/*
 * Fills the level browser's stats panel each time the selection changes, through the OnItemChanged
 * hook. It reads the level's targets from GameLevelInfo and the player's saved results from
 * profile keys of the form <m_name>_Publish/<stat>. It caps collected counts at each level's
 * totals and decides which golden larvae and whether the crown are shown. Beaten levels show the
 * best time and collectible counts; unbeaten levels show the time to beat.
 */
using UnityEngine;
using System;

public class LevelSelectStatusLoader : FullScreenSelector
{

    public UILabel m_timeLabel;
    public UILocalize m_timeLabelBase;
    public GameObject m_timeLabelGrp;
    public UILabel m_timeToBeatLabel;
    public GameObject m_timeToBeatLabelGrp;
    public GameObject m_biomassLabelGrp;
    public UILabel m_bugEggsLabel;
    public UILocalize m_bugEggsLabelBase;
    public GameObject m_bugeggsLabelGrp;
    public GameObject m_bugeggsLabelDefaultPos;
    public UILabel m_secretsLabel;
    public UILocalize m_secretsLabelBase;
    public GameObject m_secretsLabelGrp;
    /// <summary>
    /// Needs at least four entries: index 0 for time, 1 for biomass, and 2 and 3 both for bug eggs.
    /// </summary>
    public GameObject[] GoldenLarvaes;
    public GameObject GoldenLarvaeCrown;

    protected override void OnItemChanged(ItemDisplayInfo displayInfo)
    {
        GameLevelInfo.LevelStatistics info = GameLevelInfo.Instance.GetLevelStatistics(displayInfo.m_name);
        // Writes the level's descriptive name back into the item data held by the base class.
        displayInfo.m_description = info.m_descriptiveName;

        // Profile keys use the level name plus the _Publish suffix; an m_name of L gives keys such
        // as L_Publish/BestTime.
        string levelName = displayInfo.m_name + "_Publish";
        bool beaten = (bool)PlayerProfile.GetValue(levelName + "/Beaten", false);
        float bestTime = (float)PlayerProfile.GetValue(levelName + "/BestTime", 0.0f);
        int biomass = (int)PlayerProfile.GetValue(levelName + "/Biomass", 0);
        int bugEggs = (int)PlayerProfile.GetValue(levelName + "/BugEggs", 0);
        int secrets = (int)PlayerProfile.GetValue(levelName + "/Secrets", 0);
        
        //make sure we don't display more beyond the cap
        biomass = Mathf.Min(biomass, info.m_goldenLarvaeBiomass);
        // Example: 7 saved eggs on a 5-egg level are displayed as 5.
        bugEggs = Mathf.Min(bugEggs, info.m_bugEggs);
        secrets = Mathf.Min(secrets, info.m_secrets);

        // Relies on the base setter having set the locked image before this hook runs; a locked
        // level shows no rewards.
        bool locked = this.m_lockedImage.activeSelf;
        // The best time must be strictly under the target; a value of 0 means no recorded time and
        // never counts.
        bool timeChallenge = !locked && bestTime < info.m_timeToComplete && bestTime != 0;
        // When the biomass target is zero this is true for any biomass, which is why that larva
        // also requires a positive target.
        bool biomassChallenge = !locked && biomass >= info.m_goldenLarvaeBiomass;
        bool bugEggsChallenge = !locked && bugEggs >= info.m_bugEggs;
        

        //setting active beaten/goal for headers.
        NGUITools.SetActive(this.m_timeLabelGrp, beaten);
        NGUITools.SetActive(this.m_timeToBeatLabelGrp, !beaten);

        //setting the active player header items
        NGUITools.SetActive(this.m_biomassLabelGrp, beaten && info.m_goldenLarvaeBiomass > 0);
        NGUITools.SetActive(this.m_bugeggsLabelGrp, beaten && info.m_bugEggs > 0);
        NGUITools.SetActive(this.m_secretsLabelGrp, beaten && info.m_secrets > 0);
        

        //setting the golden larvaes
        NGUITools.SetActive(this.GoldenLarvaes[0], timeChallenge);
        NGUITools.SetActive(this.GoldenLarvaes[1], biomassChallenge && info.m_goldenLarvaeBiomass > 0);
        NGUITools.SetActive(this.GoldenLarvaes[2], bugEggsChallenge);
        // Both bug-egg larvae follow the same test.
        NGUITools.SetActive(this.GoldenLarvaes[3], bugEggsChallenge);

        // The crown needs all three challenges, or only the time challenge when the level has no
        // biomass, egg or secret targets. Example: biomass target 0, 3 of 3 eggs, time beaten;
        // biomassChallenge is true at 0 >= 0, so the first clause grants the crown.
        if((timeChallenge && biomassChallenge && bugEggsChallenge) || (info.m_goldenLarvaeBiomass <= 0 && info.m_bugEggs <= 0 && info.m_secrets <= 0 && timeChallenge))
        {
            NGUITools.SetActive(this.GoldenLarvaeCrown, true);
        }
        else
        {
            NGUITools.SetActive(this.GoldenLarvaeCrown, false);
        }

        //update the itemes text label for the header display
        if(bestTime != 0)
        {
            // A saved best time is shown as MM:SS using only the minutes and seconds components,
            // so 3725 s (1 h 2 min 5 s) shows as 02:05.
            TimeSpan timespan = TimeSpan.FromSeconds(bestTime);
            string timeFormatted = String.Format("{0:D2}:{1:D2}", timespan.Minutes, timespan.Seconds);
            m_timeLabel.text = timeFormatted;

            GUIBioBarJD bioMass = m_biomassLabelGrp.GetComponentInChildren<GUIBioBarJD>();
            if(bioMass != null)
            {
                // Passes the capped biomass to the bar, if the biomass group contains one.
                bioMass.ForceBioMassData(info.m_levelIndex, biomass);
            }

            // The localized XOfY text joins the counts, giving text such as "3 <joiner> 5".
            string ofStr = Localization.Localize("XOfY");
            m_bugEggsLabel.text = bugEggs.ToString() + " " + ofStr + " " + info.m_bugEggs;

            //update secrets
            m_secretsLabel.text = secrets.ToString() + " " + ofStr + " " + info.m_secrets.ToString();

            //Hack :( We don't have a golden bugegg for this level, therefore we need to reposition the bugegg display
            if(info.m_goldenLarvaeBiomass <= 0)
            {
                // Moves the egg row up to the biomass row's height, since the biomass row is
                // hidden when its target is not positive.
                Vector3 pos = m_bugeggsLabelGrp.transform.position;
                pos.y = m_biomassLabelGrp.transform.position.y;
                m_bugeggsLabelGrp.transform.position = pos;
            }
            else
            {
                // Otherwise the egg row returns to its default anchor, undoing an earlier move
                // when browsing between levels.
                Vector3 pos = m_bugeggsLabelGrp.transform.position;
                pos.y = m_bugeggsLabelDefaultPos.transform.position.y;
                m_bugeggsLabelGrp.transform.position = pos;
            }
        }
        else 
        {
            // With no recorded time, shows the target time instead, in the same MM:SS form.
            TimeSpan timespan = TimeSpan.FromSeconds(info.m_timeToComplete);
            string timeFormatted = String.Format("{0:D2}:{1:D2}", timespan.Minutes, timespan.Seconds);
            m_timeToBeatLabel.text = timeFormatted;
        }

     }
}
