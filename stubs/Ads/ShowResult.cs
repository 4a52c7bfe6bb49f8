// Stand-in for Unity Ads' UnityEngine.Advertisements.ShowResult (library not available here).
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished
    }
}
