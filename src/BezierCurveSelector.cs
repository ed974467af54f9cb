/*
 * Returns one of the assigned curves, chosen with equal chance.
 */
using UnityEngine;

public class BezierCurveSelector : MonoBehaviour 
{
	public BezierCurveManager GetRandomCurve()
	{
		return m_curves[Random.Range(0,m_curves.Length)];
	}
	
	[SerializeField]
	private BezierCurveManager[] m_curves;
}
