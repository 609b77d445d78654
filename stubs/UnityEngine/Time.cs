// Stand-in for Unity's Time: frame and fixed-step times, advanced by the player loop in Host.
namespace UnityEngine
{
	public static class Time
	{
		internal static float _deltaTime, _time, _fixedTime;
		internal static bool inFixedStep;

		/// <summary>Scaled frame time; inside FixedUpdate it is the fixed step.</summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>Scaled time since start; inside FixedUpdate it is the fixed-step time.</summary>
		public static float time { get { return inFixedStep ? _fixedTime : _time; } }
		public static float unscaledTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			_deltaTime = _time = _fixedTime = 0f;
			inFixedStep = false;
			unscaledDeltaTime = unscaledTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
