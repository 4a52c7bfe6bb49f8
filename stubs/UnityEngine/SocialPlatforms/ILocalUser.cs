// Stand-in for Unity's UnityEngine.SocialPlatforms.ILocalUser (engine not available here).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}
}
