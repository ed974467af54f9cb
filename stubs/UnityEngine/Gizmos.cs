// Stand-in for Unity's Gizmos (UnityEngine): editor drawing; the colour and matrix are kept, nothing is drawn.
namespace UnityEngine
{
	public static class Gizmos
	{
		static Gizmos() { Host.s_resetHooks.Add(() => { color = Color.white; matrix = Matrix4x4.identity; }); }

		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
