// Stand-in for Unity's UnityEngine.Debug (engine not available here).
using System;

namespace UnityEngine
{
	/// <summary>
	/// The log goes to standard error, so standard output stays the screen.
	/// </summary>
	public sealed class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(Text(message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + Text(message));
		}

		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
