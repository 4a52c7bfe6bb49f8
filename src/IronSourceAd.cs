using UnityEngine;
using System.Collections.Generic;
using static SSTools;

/// <summary>
/// Rewarded video and offerwall provider. Event handlers are attached in the constructor, so each instance adds
/// another set of subscriptions.
/// </summary>
public class IronSourceAd:AdOffers
{
    bool _videoAvailable;
    bool _wallAvailable;
    float _pollTime=0;
    float _pollDelay=2f;
    int _reward;

    bool _videoOpen;

    public IronSourceAd()
    {
        IronSourceEvents.onRewardedVideoAdOpenedEvent += 
            RewardedVideoAdOpenedEvent;     
        IronSourceEvents.onRewardedVideoAdClosedEvent += 
            RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += 
            RewardedVideoAvailabilityChangedEvent;  
        IronSourceEvents.onRewardedVideoAdStartedEvent += 
            RewardedVideoAdStartedEvent;     
        IronSourceEvents.onRewardedVideoAdEndedEvent += 
            RewardedVideoAdEndedEvent;     
        IronSourceEvents.onRewardedVideoAdRewardedEvent += 
            RewardedVideoAdRewardedEvent;       
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += 
            RewardedVideoAdShowFailedEvent;     
        IronSourceEvents.onOfferwallAvailableEvent += OfferwallAvailableEvent;
        IronSourceEvents.onOfferwallOpenedEvent += OfferwallOpenedEvent;
        IronSourceEvents.onOfferwallShowFailedEvent += OfferwallShowFailedEvent;
        IronSourceEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;
        IronSourceEvents.onGetOfferwallCreditsFailedEvent += GetOfferwallCreditsFailedEvent;
        IronSourceEvents.onOfferwallClosedEvent += OfferwallClosedEvent;
    }

    public bool IsVideoOpen()
    {
        return _videoOpen;
    }

    /// <summary>
    /// The base class runs every call, but the SDK init and user ID are set only the first time.
    /// </summary>
    public override void Initialize(string userid,CallbackArg onAvailabilityChanged=null) 
    {
        base.Initialize(userid,onAvailabilityChanged);
        if (!_init)
        {
            IronSource.Agent.setUserId(userid);
            
            IronSource.Agent.init ("YOUR_IRONSOURCE_APP_KEY",
                    IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.OFFERWALL);
            _init = true;
        }
    }

    public override string GetDefaultUserId()
    {
       return IronSource.Agent.getAdvertiserId();
    }

    public override void UnInitialize()
    {
        base.UnInitialize();

    }

    public override bool IsVideoReady()
    {
        return _videoAvailable;
    }

    public override void ShowVideo(CallbackArg success,Callback fail)
    {
        base.ShowVideo(success,fail);
        IronSource.Agent.showRewardedVideo ("DefaultRewardedVideo");
    }

    public override void OnPause(bool pause)
    {
        base.OnPause(pause);
        IronSource.Agent.onApplicationPause(pause);
    }

    /// <summary>
    /// Does nothing until Initialize has run.
    /// </summary>
    public override void Tick()
    {
        if (!_init)
            return;
        base.Tick();
    }

    /************* Offerwall API *************/
    public override void ShowWall(CallbackArg onCompleted)
    {
        base.ShowWall(onCompleted);
        IronSource.Agent.showOfferwall();
    }
    /************* End Offerwall API *************/


    public override string GetProviderId()
    {
        return "IS";
    }

    public override bool IsWallReady()
    {
        return _wallAvailable;
    }

    //Invoked when the RewardedVideo ad view has opened.
    //Your Activity will lose focus. Please avoid performing heavy 
    //tasks till the video ad will be closed.
    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("IronSource: RewardedVideoAdOpenedEvent");
        AudioListener.pause = true;
        _videoOpen = true;
    }

    //Invoked when the RewardedVideo ad view is about to be closed.
    //Your activity will now regain its focus.
    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("IronSource: RewardedVideoAdClosedEvent");
        AudioListener.pause = false;
        _videoOpen = false;
        if (_reward > 0)
        {
            if (_onVideoSuccess != null)
                _onVideoSuccess(_reward);
            _reward = 0;
        }
    }

    //Invoked when there is a change in the ad availability status.
    //@param - available - value will change to true when rewarded videos are 
    //*available. 
    //You can then show the video by calling showRewardedVideo().
    //Value will change to false when no videos are available.
    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        Debug.Log("IronSource: RewardedVideoAvailabilityChangedEvent - " + available);
        _videoAvailable = available;
        if (_onAvailabilityChanged != null)
            _onAvailabilityChanged(new object[] {_videoAvailable,_wallAvailable});
    }

    //Invoked when the user starts viewing the RewardedVideo ad.
    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("IronSource: RewardedVideoAdStartedEvent");

    }

    //Invoked when the RewardedVideo ad has finished playing.
    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("IronSource: RewardedVideoAdEndedEvent");
    }

    //Invoked when the user completes the video and receives a reward.
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        Debug.Log("IronSource: RewardedVideoAdRewardedEvent - " + placement.getPlacementName() + ", " + placement.getRewardName() + ", " + placement.getRewardAmount());
        if (!_videoOpen)
        {
            if (_onVideoSuccess != null)
                _onVideoSuccess(placement.getRewardAmount());
        }
        else 
            _reward = placement.getRewardAmount();
        
    }

    //Invoked when RewardedVideo call to show a rewarded  video has failed
    //IronSourceError contains the reason for the failure.
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("IronSource: RewardedVideoAdShowFailedEvent - " + error.getDescription());
        if (_onVideoFailed != null)
            _onVideoFailed();
    }

    void OfferwallAvailableEvent(bool canShowOfferwall)
    {
        _wallAvailable = canShowOfferwall;
        if (_onAvailabilityChanged != null)
            _onAvailabilityChanged(new object[] {_videoAvailable,_wallAvailable});
    }

    //Invoked when the Offerwall successfully loads for the user.
    void OfferwallOpenedEvent()
    {
        AudioListener.pause = true;
    }

    //Invoked when the offerwall attempt to show the Offerwall but fails.
    void OfferwallShowFailedEvent(IronSourceError error)
    {        
        AudioListener.pause = false;       
        if (_onWallCompleted != null)
            _onWallCompleted(null);
    }

    // @param creditInfo : 
    //  { "credits" : credits, "totalCredits" : totalCredits, "totalCreditsFlag" : totalCreditsFlag }
    //      credits: number of credits the user gains from performing an offer.
    //      totalCredits: Total number of credits the user has gained from all offers.
    //      totalCreditsFlag: If true, the credit represents the total credit (for backwards competability)
    //Invoked each time the user completes an Offerwall offer.
    void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
    {
        Debug.Log("IronSource: OfferwallAdCreditedEvent - currentCredits = " + dict["credits"] + ", totalCredits = " + dict["totalCredits"]);
        _totalCredits = SSTools.GetDictInt("totalCredits",dict);
    }

    //Invoked when the user requests for the user credits balance but the request fails.
    //@param error: IronSourceError object which represents the reason of getOfferwallCreditsFailed.
    void GetOfferwallCreditsFailedEvent(IronSourceError error)
    {
    }

    //Invoked when the Offerwall is closed.
    void OfferwallClosedEvent()
    {
        AudioListener.pause = false;

        _pollTime = 0;
        _pollDelay = 2;
        if (_onWallCompleted != null)
            _onWallCompleted(null);
    }

}
