// Stand-in for AdMob's GoogleMobileAds.Api.BannerView (library not available here).
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A banner loads at once; nothing is drawn.
    /// </summary>
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Destroy()
        {
        }
    }
}
