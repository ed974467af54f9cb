// Stand-in for NGUI 2.x UIImageButton: a sprite button that can be enabled or disabled; disabled means its collider no longer takes input.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	[SerializeField] bool mEnabled = true;

	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return c != null ? c.enabled : mEnabled; }
		set { mEnabled = value; Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
	}
}
