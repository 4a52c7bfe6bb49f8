// Stand-in for Unity's UnityEngine.HideInInspector attribute (engine not available here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute
	{
	}
}
