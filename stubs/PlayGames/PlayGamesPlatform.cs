// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform (library not available here).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    /// <summary>
    /// The social platform of Google Play Games. Sign-in succeeds at once for the local player;
    /// achievements keep their steps and unlocks in memory, and the saved-game client (when the
    /// configuration enables saved games) keeps the named saves in memory.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform _instance;
        static bool _debugLogEnabled;

        PlayGamesClientConfiguration _configuration;
        PlayGamesLocalUser _localUser;
        SavedGameClient _savedGame;
        Dictionary<string, BasicApi.Achievement> _achievements = new Dictionary<string, BasicApi.Achievement>();

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            _configuration = configuration;
            _localUser = new PlayGamesLocalUser(this);
            _savedGame = new SavedGameClient(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
                return _instance;
            }
        }

        public static bool DebugLogEnabled
        {
            get { return _debugLogEnabled; }
            set { _debugLogEnabled = value; }
        }

        /// <summary>
        /// Only the first call sets the configuration; later calls are ignored.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (_instance != null)
            {
                Debug.Log("PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            _instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>
        /// Makes the platform Unity's Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Stand-in API for tests: drops the platform with its sign-in, achievements and saves.
        /// </summary>
        public static void ResetForTests()
        {
            _instance = null;
            _debugLogEnabled = false;
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        /// <summary>
        /// Null unless the configuration enables saved games.
        /// </summary>
        public ISavedGameClient SavedGame
        {
            get { return _configuration.EnableSavedGames ? _savedGame : null; }
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            _localUser.SignedIn = true;
            if (callback != null)
                callback(true);
        }

        /// <summary>
        /// An achievement the player has not touched yet has no steps and is locked.
        /// </summary>
        public BasicApi.Achievement GetAchievement(string achievementId)
        {
            BasicApi.Achievement a;
            if (!_achievements.TryGetValue(achievementId, out a))
            {
                a = new BasicApi.Achievement(achievementId);
                _achievements.Add(achievementId, a);
            }
            return a;
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            if (!_localUser.authenticated)
            {
                callback(false);
                return;
            }
            GetAchievement(achievementId).IsUnlocked = true;
            callback(true);
        }

        /// <summary>
        /// Adds the steps; the step totals live in the service's console, not here, so an
        /// increment never unlocks.
        /// </summary>
        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            if (!_localUser.authenticated)
            {
                callback(false);
                return;
            }
            GetAchievement(achievementId).CurrentSteps += steps;
            callback(true);
        }

        /// <summary>
        /// Prints the achievements the service's screen would list.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements:");
            foreach (BasicApi.Achievement a in _achievements.Values)
            {
                Console.WriteLine("  " + a.Id + (a.IsUnlocked ? " unlocked" : " " + a.CurrentSteps + " steps"));
            }
        }
    }
}
