// Stand-in for Unity's Input (UnityEngine): keys, named buttons, axes, mouse and touches set by the host
// (stand-in-only setters); Down/Up are derived per frame as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only some of Unity's key codes are defined, each with the number Unity gives it.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<string> s_held = new HashSet<string>();
		static HashSet<string> s_thisFrame = new HashSet<string>(), s_lastFrame = new HashSet<string>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static Touch[] s_touches = new Touch[0];

		public static Vector3 mousePosition;

		// ---- the host's side ----
		public static void SetKey(KeyCode key, bool down) { Set("key:" + key, down); }
		public static void SetButton(string buttonName, bool down) { Set("button:" + buttonName, down); }
		public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
		public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }
		static void Set(string id, bool down) { if (down) s_held.Add(id); else s_held.Remove(id); }

		internal static void ResetAll()
		{
			s_held.Clear(); s_thisFrame.Clear(); s_lastFrame.Clear(); s_axes.Clear();
			s_touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
		internal static void BeginFrame()
		{
			s_lastFrame = s_thisFrame;
			s_thisFrame = new HashSet<string>(s_held);
		}

		static bool Held(string id) { return s_thisFrame.Contains(id); }
		static bool Down(string id) { return s_thisFrame.Contains(id) && !s_lastFrame.Contains(id); }
		static bool Up(string id) { return !s_thisFrame.Contains(id) && s_lastFrame.Contains(id); }

		// ---- Unity's API ----
		public static bool GetKey(KeyCode key) { return Held("key:" + key); }
		public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
		public static bool GetKeyUp(KeyCode key) { return Up("key:" + key); }
		public static bool GetButton(string buttonName) { return Held("button:" + buttonName); }
		public static bool GetButtonDown(string buttonName) { return Down("button:" + buttonName); }
		public static bool GetButtonUp(string buttonName) { return Up("button:" + buttonName); }
		/// <summary>
		/// An axis that was never set reads 0, and its value comes back with none of Unity's
		/// smoothing. Unity instead reports an error for an axis missing from its input settings,
		/// and GetButton does the same for a missing button, which reads false here.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
	}
}
