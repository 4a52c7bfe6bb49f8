// Stand-in for Google Play Games' GooglePlayGames.PlayGamesLocalUser (library not available here).
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// The player on this device; signs in through its platform.
    /// </summary>
    public class PlayGamesLocalUser : ILocalUser
    {
        PlayGamesPlatform _platform;
        bool _signedIn;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            _platform = platform;
        }

        internal bool SignedIn
        {
            get { return _signedIn; }
            set { _signedIn = value; }
        }

        public void Authenticate(Action<bool> callback)
        {
            _platform.Authenticate(this, callback);
        }

        public bool authenticated
        {
            get { return _signedIn; }
        }

        public string id
        {
            // Signed in, this stub gives the fixed id "local", unlike Google Play Games, which
            // gives the player's own id.
            get { return _signedIn ? "local" : string.Empty; }
        }

        public string userName
        {
            get { return _signedIn ? "Local Player" : string.Empty; }
        }

        public UserState state
        {
            get { return _signedIn ? UserState.Online : UserState.Offline; }
        }
    }
}
