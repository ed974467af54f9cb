// The web the spider wraps the player in: shown on FireWebbing, hidden on EndWebbing.
using UnityEngine;

public class PlayerWebbing : MonoBehaviour
{
	public GameObject m_web;
	
	void FireWebbing()
	{
		m_web.SetActive(true);
	}
	
	void EndWebbing()
	{
		m_web.SetActive(false);
	}
}
