// Stand-in for Unity's UnityEngine.CreateAssetMenu attribute (engine not available here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public sealed class CreateAssetMenu : System.Attribute
	{
	}
}
