// Stand-in for Unity's UnityEngine.Application (engine not available here).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Player settings kept as values. Quit sets QuitRequested for the host; OpenURL prints the address.
	/// </summary>
	public sealed class Application
	{
		/// <summary>
		/// Set by Quit; the host reads it (stand-in API).
		/// </summary>
		public static bool QuitRequested;

		private static bool _runInBackground;
		private static int _targetFrameRate = -1;
		private static ThreadPriority _backgroundLoadingPriority = ThreadPriority.Normal;

		public static bool runInBackground
		{
			get { return _runInBackground; }
			set { _runInBackground = value; }
		}

		public static int targetFrameRate
		{
			get { return _targetFrameRate; }
			set { _targetFrameRate = value; }
		}

		public static ThreadPriority backgroundLoadingPriority
		{
			get { return _backgroundLoadingPriority; }
			set { _backgroundLoadingPriority = value; }
		}

		/// <summary>
		/// The bundle id; no build here has one.
		/// </summary>
		public static string identifier = "";

		public static void Quit()
		{
			QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}
	}
}
