// Stand-in for the IronSource SDK's IronSource agent (library not available here).

/// <summary>
/// The mediation agent: a rewarded video or the offerwall is available once init names that ad
/// unit. A shown video plays to the end at once, raising the SDK's events in their order: opened,
/// started, ended, rewarded, closed; a shown offerwall opens and closes, no offer done.
/// </summary>
public class IronSource
{
    static IronSource _agent;

    bool _rewardedVideo;
    bool _offerwall;

    public static IronSource Agent
    {
        get
        {
            if (_agent == null)
                _agent = new IronSource();
            return _agent;
        }
    }

    public void setUserId(string userId)
    {
    }

    public void init(string appKey, params string[] adUnits)
    {
        foreach (string unit in adUnits)
        {
            if (unit == IronSourceAdUnits.REWARDED_VIDEO && !_rewardedVideo)
            {
                _rewardedVideo = true;
                IronSourceEvents.RewardedVideoAvailabilityChanged(true);
            }
            if (unit == IronSourceAdUnits.OFFERWALL && !_offerwall)
            {
                _offerwall = true;
                IronSourceEvents.OfferwallAvailable(true);
            }
        }
    }

    /// <summary>
    /// This machine has no advertising id.
    /// </summary>
    public string getAdvertiserId()
    {
        return string.Empty;
    }

    /// <summary>
    /// The placement's reward is the SDK's default one: one "Virtual Item".
    /// </summary>
    public void showRewardedVideo(string placementName)
    {
        if (!_rewardedVideo)
        {
            IronSourceEvents.RewardedVideoAdShowFailed(new IronSourceError("No ads to show"));
            return;
        }
        IronSourceEvents.RewardedVideoAdOpened();
        IronSourceEvents.RewardedVideoAdStarted();
        IronSourceEvents.RewardedVideoAdEnded();
        IronSourceEvents.RewardedVideoAdRewarded(new IronSourcePlacement(placementName, "Virtual Item", 1));
        IronSourceEvents.RewardedVideoAdClosed();
    }

    /// <summary>
    /// The SDK only passes the pause to its native side; there is none here.
    /// </summary>
    public void onApplicationPause(bool pause)
    {
    }

    public void showOfferwall()
    {
        if (!_offerwall)
        {
            IronSourceEvents.OfferwallShowFailed(new IronSourceError("Offerwall not initialized"));
            return;
        }
        IronSourceEvents.OfferwallOpened();
        IronSourceEvents.OfferwallClosed();
    }

    /// <summary>
    /// Stand-in API for tests: a fresh agent and no event subscribers.
    /// </summary>
    public static void ResetForTests()
    {
        _agent = null;
        IronSourceEvents.Clear();
    }
}
