// Stand-in for AdMob's GoogleMobileAds.Api.AdSize (library not available here).
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }
}
