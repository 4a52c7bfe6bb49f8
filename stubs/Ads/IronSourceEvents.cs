// Stand-in for the IronSource SDK's IronSourceEvents (library not available here).
using System;
using System.Collections.Generic;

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
    public static event Action<bool> onOfferwallAvailableEvent;
    public static event Action onOfferwallOpenedEvent;
    public static event Action<IronSourceError> onOfferwallShowFailedEvent;
    /// <summary>
    /// Nothing in this class raises the two events below, so offerwall credits never arrive here;
    /// the SDK raises them from its native side.
    /// </summary>
    public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
    public static event Action<IronSourceError> onGetOfferwallCreditsFailedEvent;
    public static event Action onOfferwallClosedEvent;

    /// <summary>
    /// Each raiser runs its subscribers at once, inside the agent's call; the SDK raises them
    /// later, from its native callbacks.
    /// </summary>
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

    internal static void OfferwallAvailable(bool available)
    {
        if (onOfferwallAvailableEvent != null)
            onOfferwallAvailableEvent(available);
    }

    internal static void OfferwallOpened()
    {
        if (onOfferwallOpenedEvent != null)
            onOfferwallOpenedEvent();
    }

    internal static void OfferwallShowFailed(IronSourceError error)
    {
        if (onOfferwallShowFailedEvent != null)
            onOfferwallShowFailedEvent(error);
    }

    internal static void OfferwallClosed()
    {
        if (onOfferwallClosedEvent != null)
            onOfferwallClosedEvent();
    }

    /// <summary>
    /// Not in the SDK: drops every subscriber, for IronSource.ResetForTests.
    /// </summary>
    internal static void Clear()
    {
        onRewardedVideoAdOpenedEvent = null;
        onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdStartedEvent = null;
        onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
        onOfferwallAvailableEvent = null;
        onOfferwallOpenedEvent = null;
        onOfferwallShowFailedEvent = null;
        onOfferwallAdCreditedEvent = null;
        onGetOfferwallCreditsFailedEvent = null;
        onOfferwallClosedEvent = null;
    }
}
