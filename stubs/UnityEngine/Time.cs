// Stand-in for Unity's Time (UnityEngine): the clock the host loop advances.
namespace UnityEngine
{
	public static class Time
	{
		static float s_time, s_deltaTime, s_fixedTime, s_realtime;
		static bool s_inFixedStep;
		static int s_frameCount;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 1f / 3f;

		public static float time { get { return s_inFixedStep ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; } }
		public static float fixedTime { get { return s_fixedTime; } }
		/// <summary>
		/// Sums the deltas passed to BeginFrame instead of reading a wall clock as Unity does, so
		/// it stands still between frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static int frameCount { get { return s_frameCount; } }

		internal static void ResetClock()
		{
			s_time = s_deltaTime = s_fixedTime = s_realtime = 0f;
			s_frameCount = 0;
			s_inFixedStep = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
		internal static void BeginFrame(float realDelta)
		{
			s_frameCount++;
			s_realtime += realDelta;
			s_deltaTime = Mathf.Min(realDelta, maximumDeltaTime) * timeScale;
			s_time += s_deltaTime;
		}
		internal static bool NextFixedStep()
		{
			if (timeScale <= 0f || s_fixedTime + fixedDeltaTime > s_time + 1e-6f) return false;
			s_fixedTime += fixedDeltaTime;
			s_inFixedStep = true;
			return true;
		}
		internal static void EndFixedStep() { s_inFixedStep = false; }
	}
}
