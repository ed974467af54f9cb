/*
 * On each enable, fills the sibling UILabel with the current level's collected egg count against
 * the level total, such as "3 of 5".
 */
using UnityEngine;

public class FlyEggsOutput : MonoBehaviour 
{
    void OnEnable()
    {
        UILabel localizedLabel = gameObject.GetComponent<UILabel>();
        int bugeggs = GameManager.Instance.LevelFlyEggCount;
        GameLevelInfo.LevelStatistics info = GameLevelInfo.Instance.GetLevelStatisticsByLevelIndex(GameManager.Instance.LevelIndex);
        localizedLabel.text = bugeggs.ToString() + " of " + info.m_bugEggs;
    }
}
