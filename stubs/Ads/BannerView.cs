// Stand-in for AdMob's GoogleMobileAds.Api.BannerView (library not available here).
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A banner loads at once and is shown from then on until hidden; nothing is drawn.
    /// </summary>
    public class BannerView
    {
        bool _visible;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>
        /// Stand-in API: the banner is on screen.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
        }

        public void LoadAd(AdRequest request)
        {
            _visible = true;
            if (OnAdLoaded != null)
                OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show()
        {
            _visible = true;
        }

        public void Hide()
        {
            _visible = false;
        }

        public void Destroy()
        {
            _visible = false;
        }
    }
}
