// Stand-in for Unity Ads' UnityEngine.Advertisements.ShowOptions (library not available here).
namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }
}
