// Stand-in for Unity's UnityEngine.ThreadPriority (engine not available here).
namespace UnityEngine
{
	public enum ThreadPriority
	{
		Low = 0,
		Normal = 2
	}
}
