// Stand-in for Unity's UnityEngine.SerializeField attribute (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// A private field so marked is copied by Instantiate, like a public one.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute
	{
	}
}
