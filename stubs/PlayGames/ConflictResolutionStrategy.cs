// Stand-in for Google Play Games' GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy (library not available here).
namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Saves are kept in one place here, so no conflict arises and the strategy is never applied.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }
}
