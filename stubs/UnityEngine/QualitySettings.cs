// Stand-in for Unity's UnityEngine.QualitySettings (engine not available here).
namespace UnityEngine
{
	/// <summary>Nothing is rendered, so the level set changes nothing.</summary>
	public static class QualitySettings
	{
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
		}
	}
}
