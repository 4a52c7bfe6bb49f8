// Stand-in for Unity's UnityEngine.ScriptableObject (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// A data asset; the host makes one with new and sets its fields.
	/// </summary>
	public class ScriptableObject : Object
	{
	}
}
