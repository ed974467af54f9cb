/*
 * Dresses the character of the save-slot menu in the chosen slot's material (m_playerMaterials:
 * Player0, Player1, Player2), which carries that slot's equipped suit.
 */
using UnityEngine;

public class SwapPlayerSelectionMaterials : MonoBehaviour
{
	public Material[] m_playerMaterials;
	public Renderer[] m_renderers;
	
	public void updateMaterial(int slot)
	{
		foreach (Renderer characterRenderer in m_renderers) {
			characterRenderer.sharedMaterial = m_playerMaterials[slot];
		}
	}
}
