// Stand-in for Unity's UnityEngine.Social (engine not available here).
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>Forwards to the active social platform (set by PlayGamesPlatform.Activate).</summary>
	public static class Social
	{
		static ISocialPlatform _active;

		public static ISocialPlatform Active
		{
			get { return _active; }
			set { _active = value; }
		}

		public static ILocalUser localUser
		{
			get { return _active.localUser; }
		}

		public static void ShowAchievementsUI()
		{
			_active.ShowAchievementsUI();
		}
	}
}
