// Stand-in for AdMob's GoogleMobileAds.Api.AdPosition (library not available here).
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top
    }
}
