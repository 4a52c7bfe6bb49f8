/*
 * Wraps two video sources and a banner. Rewarded video goes first to the IronSourceAd provider
 * when it has a video ready, and otherwise to Unity Ads. Plain video goes to Unity Ads, and the
 * banner is an AdMob BannerView created on the first ShowBanner call. _onCompleted holds the
 * caller's callback for whichever video is playing, and _adVisible tracks whether one is on
 * screen. Initialize does its setup only once.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using static SSTools;

public class AdsManager
{
    BannerView _banner;
    bool _showBanner;
    bool _bannerReady;
    SSTools.Callback _onCompleted;
    string _userid;
    bool _adVisible;
    bool _init;

    IronSourceAd _is = new IronSourceAd();

    public AdsManager()
    {
    }

    public void SetUser(string id)
    {
        _userid = id;
    }

    public void Initialize()
    {
        if (_init)
            return;

        _init = true;
        // Globals.Beta is passed as the Unity Ads test-mode flag.
        InitializeVideo("UNITY_ADS_GAME_ID", Globals.Beta); 

        Debug.Log("UnityAds: " + Advertisement.version + ", supported=" + Advertisement.isSupported + ", test mode=" + Advertisement.debugMode);

        _is.Initialize(_is.GetDefaultUserId());
    }

    void InitializeVideo(string gameid, bool dev)
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameid, dev);
        }
    }

    /// <summary>
    /// Creates a top banner and starts loading it; visibility is applied later, in
    /// HandleBannerLoaded, from _showBanner.
    /// </summary>
    void InitializeBanner(string adUnitId, bool dev)
    {
        _banner = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        _banner.OnAdLoaded += HandleBannerLoaded;
        _banner.OnAdClosed += HandleBannerClosed;
        _banner.LoadAd(createAdRequest());
    }

    /// <summary>
    /// Checks the IronSourceAd provider first, then the Unity Ads rewarded placement.
    /// </summary>
    public bool IsRewardedVideoReady()
    {
        if (_is.IsInitialized() && _is.IsVideoReady())
            return true;
        return Advertisement.IsReady ("rewardedVideo");
    }

    public bool IsVideoReady()
    {
        return Advertisement.IsReady("video");
    }

    public bool IsAdVisible()
    {
        return _adVisible;
    }

    /// <summary>
    /// The first call only starts loading; calls made while the banner is still loading only update
    /// _showBanner, which HandleBannerLoaded then applies.
    /// </summary>
    public void ShowBanner(bool show)
    {
        _showBanner = show;
        if (_banner == null)
        {
            InitializeBanner("ADMOB_BANNER_UNIT_ID", Globals.Beta);
        }
        else if (_bannerReady)
        {
            if (show)
            {
                _banner.Show();
            }
            else
            {
                _banner.Hide();
            }
        }
    }

    /// <summary>
    /// Resets _bannerReady, so a later ShowBanner creates and loads a new banner.
    /// </summary>
    public void UnloadBanner()
    {
        if (_banner == null)
            return;

        if (_bannerReady)
        {
            _banner.Hide();
        }
        _banner.Destroy();
        _banner = null;
        _bannerReady = false;
    }

    /// <summary>
    /// Does nothing while an IronSourceAd video is open or a Unity Ads video is showing; the
    /// callback runs only on IronSourceAd success or a Unity Ads Finished result.
    /// </summary>
    public void ShowRewardedVideo(SSTools.Callback onCompleted)
    {
        if(_is.IsVideoOpen())
            return;
        if (_is.IsVideoReady())
        {
            _adVisible = true;
            _onCompleted = onCompleted;

            _is.ShowVideo(
                (arg) =>
                {
                    _adVisible = false;
                    if (_onCompleted != null)
                        _onCompleted();
                },
                () =>
                {
                    _adVisible = false;
                }
            );
            return;
        }

        if (Advertisement.isShowing)
            return;

        _onCompleted = onCompleted;

        // RewardedVideoCallback calls back only for ShowResult.Finished, so a skipped or failed ad
        // gives no reward.
        var options = new ShowOptions { resultCallback = RewardedVideoCallback };
        Advertisement.Show("rewardedVideo", options);
        _adVisible = true;
    }

    /// <summary>
    /// The callback runs for any result, including skipped or failed, because PlainVideoCallback
    /// does not check it.
    /// </summary>
    public void ShowVideo(SSTools.Callback done = null)
    {
        if (Advertisement.isShowing)
            return;

        _onCompleted = done;

        var adv = new ShowOptions { resultCallback = PlainVideoCallback };
        Advertisement.Show("video", adv);
        _adVisible = true;
    }

    public void OnPause(bool pauseStatus)
    {
        if (_is.IsInitialized())
        {
            _is.OnPause(pauseStatus);
        }
    }

    void RewardedVideoCallback(ShowResult res)
    {
        _adVisible = false;
        if (res == ShowResult.Finished && _onCompleted != null)
        {
            _onCompleted();
        }
    }

    void PlainVideoCallback(ShowResult res)
    {
        _adVisible = false;
        if (_onCompleted != null)
            _onCompleted();
    }

    /// <summary>
    /// Applies the most recent ShowBanner request once loading finishes.
    /// </summary>
    public void HandleBannerLoaded (object sender, System.EventArgs args)
    {
        _bannerReady = true;

        if (_showBanner)
            _banner.Show();
        else
            _banner.Hide();
    }

    public void HandleBannerClosed (object sender, System.EventArgs args)
    {
    }

    /// <summary>
    /// Builds the request with fixed targeting keywords, a male gender hint, no child-directed
    /// treatment and a black background extra.
    /// </summary>
    private static AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
            .AddKeyword("game")
            .AddKeyword("racing")
            .AddKeyword("simulation")
            .SetGender(Gender.Male)
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "000000")
            .Build();
    }
}
