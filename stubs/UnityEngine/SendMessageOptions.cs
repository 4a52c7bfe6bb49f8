// Stand-in for Unity's UnityEngine.SendMessageOptions (engine not available here).
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0
	}
}
