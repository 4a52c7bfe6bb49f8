// Stand-in for Google Play Games' GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus (library not available here).
namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        AuthenticationError = -3,
        BadInputError = -4
    }
}
