// Stand-in for Unity's UnityEngine.HideFlags (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// An object whose flags hold DontSave outlives single scene loads, as in Unity.
	/// </summary>
	[System.Flags]
	public enum HideFlags
	{
		DontSave = 52,
		HideAndDontSave = 61
	}
}
