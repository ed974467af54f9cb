/*
 * Each frame writes the total biomass count and the current level's golden larvae biomass target
 * to this object's UILabel, e.g. "12 of 40".
 */
using UnityEngine;

public class biomassScoreOutput : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
			// The label and the level statistics are looked up again on every frame.
			UILabel label = GetComponent<UILabel>();
			int biomassCount = GameManager.Instance.TotalBiomassCount;
			GameLevelInfo.LevelStatistics levelStats = GameLevelInfo.Instance.GetLevelStatisticsByLevelIndex(GameManager.Instance.LevelIndex);
			label.text = biomassCount.ToString() + " of " + (levelStats.m_goldenLarvaeBiomass);
	}
}
