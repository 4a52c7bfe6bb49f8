// Stand-in for Unity's UnityEngine.Screen (engine not available here).
namespace UnityEngine
{
	/// <summary>A 1920x1080 landscape screen unless SetResolution changes it; nothing is shown.</summary>
	public static class Screen
	{
		static int _width = 1920;
		static int _height = 1080;
		static int _sleepTimeout = SleepTimeout.SystemSetting;

		public static int width
		{
			get { return _width; }
		}

		public static int height
		{
			get { return _height; }
		}

		public static int sleepTimeout
		{
			get { return _sleepTimeout; }
			set { _sleepTimeout = value; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			_width = width;
			_height = height;
		}
	}
}
