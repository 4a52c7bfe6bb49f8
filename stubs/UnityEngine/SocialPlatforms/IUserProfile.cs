// Stand-in for Unity's UnityEngine.SocialPlatforms.IUserProfile (engine not available here).
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		UserState state { get; }
	}
}
