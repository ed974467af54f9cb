/*
 * Shows the game manager's total biomass count in this object's label each frame, once the manager
 * exists.
 */
using UnityEngine;

public class bioMassCounterJD : MonoBehaviour {

	public bioMassCounterJD () {}

	// Update is called once per frame
	void Update () {
		if(GameManager.Instance != null)
		{
			string totalMass = GameManager.Instance.TotalBiomassCount.ToString();
			this.gameObject.GetComponent<UILabel>().text = totalMass;
		}
	}
}
