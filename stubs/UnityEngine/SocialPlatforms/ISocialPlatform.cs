// Stand-in for Unity's UnityEngine.SocialPlatforms.ISocialPlatform (engine not available here).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowAchievementsUI();
	}
}
