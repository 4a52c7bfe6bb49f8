// Stand-in for Unity's UnityEngine.WaitForSeconds (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// Yielded by a coroutine: it goes on once that many seconds of scaled time have passed.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}
}
