// Stand-in for NGUI 2.x UIWidget: the base of drawn UI elements; keeps colour, alpha and depth (nothing is drawn).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }
}
