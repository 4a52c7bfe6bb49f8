// Stand-in for Unity's UnityEngine.ForceMode (engine not available here).
namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse = 1
	}
}
