// Stand-in for Unity's immediate-mode GUI (UnityEngine): GUI, GUILayout, GUIStyle, GUISkin. Nothing is
// drawn; a button returns true only once the host has clicked it (GUI.Click, stand-in only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) name = other.name; }
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public static class GUI
	{
		static readonly List<object> s_clicks = new List<object>();
		static GUISkin s_defaultSkin, s_skin;

		static GUI() { Host.s_resetHooks.Add(() => { s_clicks.Clear(); s_skin = null; color = Color.white; enabled = true; depth = 0; }); }

		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static GUISkin skin
		{
			get { return s_skin ?? (s_defaultSkin ?? (s_defaultSkin = new GUISkin())); }
			set { s_skin = value; }
		}

		// Stand-in only: the next GUI or GUILayout button with this text returns true, once.
		public static void Click(string text) { s_clicks.Add(text); }
		// Stand-in only: the next GUI button drawn at this rect returns true, once.
		public static void Click(Rect position) { s_clicks.Add(position); }

		internal static bool TakeClick(Rect? position, string text)
		{
			if (!enabled) return false;
			int i = s_clicks.FindIndex(c => (text != null && c is string s && s == text) || (position.HasValue && c is Rect r && r == position.Value));
			if (i < 0) return false;
			s_clicks.RemoveAt(i);
			return true;
		}

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) { return TakeClick(position, text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return TakeClick(position, text); }
		public static bool Button(Rect position, Texture image) { return TakeClick(position, null); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return TakeClick(position, null); }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.TakeClick(null, text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.TakeClick(null, text); }
		/// <summary>
		/// Returns the text exactly as passed in, since there is no input; Unity returns the text
		/// as the user has edited it in the area.
		/// </summary>
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
		public static void Space(float pixels) { }
	}
}
