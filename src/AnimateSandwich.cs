/*
 * The sandwich the player eats in one of the special idles: shown, with its own animation playing,
 * while the idle lasts, and hidden again when the player goes back to the plain idle.
 */
using UnityEngine;

public class AnimateSandwich : MonoBehaviour
{
	public GameObject m_sandwich;
	
	public void AnimateSandwichSet(bool enable)
	{
		m_sandwich.SetActive(enable);
		
		Animation sandwichAnimation = m_sandwich.animation;
		if (sandwichAnimation != null) {
			if (enable) {
				sandwichAnimation.Play();
			} else {
				sandwichAnimation.Stop();
			}
		}
	}
}
