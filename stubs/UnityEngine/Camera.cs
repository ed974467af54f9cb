// Stand-in for Unity's Camera and Screen (UnityEngine): a camera renders nothing but projects as Unity's
// does (it looks down its +Z, screen and viewport origin bottom-left, the z of a screen or viewport point
// is the depth in world units in front of the camera). The screen size is set by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

	public static class Screen
	{
		static Screen() { Host.s_resetHooks.Add(() => { width = 1280; height = 720; sleepTimeout = -2; }); }

		// Screen width in pixels (the host sets it; 1280 by default).
		public static int width { get; set; } = 1280;
		// Screen height in pixels (the host sets it; 720 by default).
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = -2;
	}

	public class Camera : Behaviour
	{
		float m_aspect;
		bool m_aspectSet;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get
			{
				Rect r = rect;
				float x0 = Mathf.Clamp01(r.xMin), x1 = Mathf.Clamp01(r.xMax), y0 = Mathf.Clamp01(r.yMin), y1 = Mathf.Clamp01(r.yMax);
				return new Rect(x0 * Screen.width, y0 * Screen.height, (x1 - x0) * Screen.width, (y1 - y0) * Screen.height);
			}
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float aspect
		{
			get
			{
				if (m_aspectSet) return m_aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_aspect = value; m_aspectSet = true; }
		}

		// The enabled camera on an active object tagged "MainCamera" (the first found).
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Host.SceneObjects())
					if (g.CompareTag("MainCamera") && g.activeInHierarchy)
						foreach (Camera c in g.GetComponents<Camera>()) if (c.enabled) return c;
				return null;
			}
		}
		// Only set while a camera renders; nothing renders here.
		public static Camera current { get { return null; } }

		// ---- projection ----
		// Half the view's height and width at depth z (world units) in front of the camera.
		void HalfExtents(float z, out float halfW, out float halfH)
		{
			halfH = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			halfW = halfH * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfW, halfH;
			HalfExtents(local.z, out halfW, out halfH);
			if (halfW == 0f || halfH == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + 0.5f * local.x / halfW, 0.5f + 0.5f * local.y / halfH, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfW, halfH;
			HalfExtents(position.z, out halfW, out halfH);
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfW, (position.y * 2f - 1f) * halfH, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		// The ray starts on the near plane and goes through the point (perspective: away from the camera's
		// position; orthographic: along the camera's forward).
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
