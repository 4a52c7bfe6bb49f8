// Stand-in for Unity's UnityEngine.QualitySettings (engine not available here).
namespace UnityEngine
{
	/// <summary>Keeps the level that was set; nothing is rendered.</summary>
	public static class QualitySettings
	{
		static int _level;

		public static int GetQualityLevel()
		{
			return _level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			_level = index;
		}
	}
}
