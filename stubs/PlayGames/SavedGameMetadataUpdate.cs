// Stand-in for Google Play Games' GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate and its Builder (library not available here).
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The metadata changes a commit applies; a value left unset keeps the save's own.
    /// </summary>
    public struct SavedGameMetadataUpdate
    {
        string _description;
        System.TimeSpan? _playedTime;

        SavedGameMetadataUpdate(Builder builder)
        {
            _description = builder.Description;
            _playedTime = builder.PlayedTime;
        }

        public string UpdatedDescription
        {
            get { return _description; }
        }

        public System.TimeSpan? UpdatedPlayedTime
        {
            get { return _playedTime; }
        }

        public struct Builder
        {
            internal string Description;
            internal System.TimeSpan? PlayedTime;

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate(this);
            }
        }
    }
}
