// Stands in for UnityEngine.Time: the clocks the host advances (scaled, unscaled, fixed).
namespace UnityEngine
{
	public class Time
	{
		internal static double s_Time, s_UnscaledTime, s_FixedTime, s_LevelLoadTime;
		internal static float s_DeltaTime, s_UnscaledDeltaTime;
		internal static float s_TimeScale = 1f;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = s_LevelLoadTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			s_InFixedStep = false;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
		}

		public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
		public static float time { get { return s_InFixedStep ? (float)s_FixedTime : (float)s_Time; } }
		public static float fixedTime { get { return (float)s_FixedTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
		public static int frameCount { get { return s_FrameCount; } }
	}
}
