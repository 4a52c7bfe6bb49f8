// Stand-in for AdMob's GoogleMobileAds.Api.AdSize (library not available here).
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        int _width;
        int _height;

        public AdSize(int width, int height)
        {
            _width = width;
            _height = height;
        }
    }
}
