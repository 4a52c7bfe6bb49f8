// Stand-in for AdMob's GoogleMobileAds.Api.Gender (library not available here).
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Male
    }
}
