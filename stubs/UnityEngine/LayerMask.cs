// Stand-in for Unity's UnityEngine.LayerMask (engine not available here).
namespace UnityEngine
{
	public struct LayerMask
	{
	}
}
