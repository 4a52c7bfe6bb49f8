// Stand-in for the IronSource SDK's IronSourceEvents (library not available here).
using System;

/// <summary>
/// The SDK's static events; the agent raises them.
/// </summary>
public class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void RewardedVideoAdOpened()
    {
        if (onRewardedVideoAdOpenedEvent != null)
            onRewardedVideoAdOpenedEvent();
    }

    internal static void RewardedVideoAdClosed()
    {
        if (onRewardedVideoAdClosedEvent != null)
            onRewardedVideoAdClosedEvent();
    }

    internal static void RewardedVideoAvailabilityChanged(bool available)
    {
        if (onRewardedVideoAvailabilityChangedEvent != null)
            onRewardedVideoAvailabilityChangedEvent(available);
    }

    internal static void RewardedVideoAdStarted()
    {
        if (onRewardedVideoAdStartedEvent != null)
            onRewardedVideoAdStartedEvent();
    }

    internal static void RewardedVideoAdEnded()
    {
        if (onRewardedVideoAdEndedEvent != null)
            onRewardedVideoAdEndedEvent();
    }

    internal static void RewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        if (onRewardedVideoAdRewardedEvent != null)
            onRewardedVideoAdRewardedEvent(placement);
    }

    internal static void RewardedVideoAdShowFailed(IronSourceError error)
    {
        if (onRewardedVideoAdShowFailedEvent != null)
            onRewardedVideoAdShowFailedEvent(error);
    }

    internal static void Clear()
    {
        onRewardedVideoAdOpenedEvent = null;
        onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdStartedEvent = null;
        onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
    }
}
