// Stand-in for Unity's UnityEngine.Time (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// The game clock, advanced by Engine.Frame. realtimeSinceStartup is the unscaled game clock.
	/// </summary>
	public sealed class Time
	{
		internal static float _time;
		internal static float _deltaTime;
		internal static float _unscaledDeltaTime;
		internal static float _realtime;
		internal static float _fixedDeltaTime = 0.02f;
		internal static float _timeScale = 1f;
		internal static int _frameCount;

		public static float time
		{
			get { return _time; }
		}

		/// <summary>
		/// The frame's seconds times timeScale; fixedDeltaTime inside FixedUpdate.
		/// </summary>
		public static float deltaTime
		{
			get { return _deltaTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return _unscaledDeltaTime; }
		}

		public static float fixedDeltaTime
		{
			get { return _fixedDeltaTime; }
			set { _fixedDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value; }
		}

		public static int frameCount
		{
			get { return _frameCount; }
		}

		public static float realtimeSinceStartup
		{
			get { return _realtime; }
		}
	}
}
