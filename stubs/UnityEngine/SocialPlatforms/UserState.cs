// Stand-in for Unity's UnityEngine.SocialPlatforms.UserState (engine not available here).
namespace UnityEngine.SocialPlatforms
{
	public enum UserState
	{
		Online,
		Offline
	}
}
