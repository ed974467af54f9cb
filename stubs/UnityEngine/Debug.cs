// Stand-in for Unity's Debug (UnityEngine): writes to the console; drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Stand-in only: errors logged since the start (tests read it).</summary>
		public static int errorCount { get; private set; }
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// The context object is ignored here; in Unity it marks which object the editor selects
		/// when the log entry is clicked.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { errorCount++; Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
