// Stand-in for Google Play Games' GooglePlayGames.BasicApi.DataSource (library not available here).
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork = 1
    }
}
