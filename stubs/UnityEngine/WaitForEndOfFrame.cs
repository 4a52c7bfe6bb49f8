// Stand-in for Unity's UnityEngine.WaitForEndOfFrame (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// Yielded by a coroutine: it goes on at the end of the frame, after LateUpdate.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
