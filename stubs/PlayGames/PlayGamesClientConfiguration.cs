// Stand-in for Google Play Games' GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder (library not available here).
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        bool _enableSavedGames;

        PlayGamesClientConfiguration(Builder builder)
        {
            _enableSavedGames = builder.SavedGames;
        }

        public bool EnableSavedGames
        {
            get { return _enableSavedGames; }
        }

        /// <summary>
        /// Play Games' builder offers more options, such as RequestEmail; this one sets only saved
        /// games.
        /// </summary>
        public class Builder
        {
            internal bool SavedGames;

            public Builder EnableSavedGames()
            {
                SavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}
