// Stand-in for Google Play Games' GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata (library not available here).
namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        System.TimeSpan TotalTimePlayed { get; }
    }
}
