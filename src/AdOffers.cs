/*
 * A base class for an offer or rewarded-video provider. It stores the user id and the callbacks
 * handed to it, while its readiness checks report false and its hooks do nothing until a subclass
 * overrides them.
 */
using UnityEngine;
using static SSTools;

public class AdOffers
{
    protected string _userid;

    protected bool _init;
    protected int _totalCredits; // cache total for efficiency
    protected SSTools.CallbackArg _onVideoSuccess;
    protected SSTools.Callback _onVideoFailed;
    protected SSTools.CallbackArg _onWallCompleted;
    protected SSTools.CallbackArg _onAvailabilityChanged;

    public AdOffers()
    {
    }

    public bool IsInitialized()
    {
        return _init;
    }

    /// <summary>
    /// Does not set _init, so IsInitialized stays false unless an override sets it.
    /// </summary>
    public virtual void Initialize(string userid, SSTools.CallbackArg onAvailabilityChanged = null)
    {
        _userid = userid;
        _onAvailabilityChanged = onAvailabilityChanged;
    }

    public virtual void UnInitialize()
    {
        _onAvailabilityChanged = null;
    }

    public virtual bool IsVideoReady()
    {
        return false;
    }

    /// <summary>
    /// Only stores the callbacks for use by an override; the base class shows nothing and calls
    /// neither of them.
    /// </summary>
    public virtual void ShowVideo(CallbackArg success, Callback fail)
    {
        _onVideoSuccess = success;
        _onVideoFailed = fail;
    }

    public virtual bool IsWallReady()
    {
        return false;
    }

    public virtual void ShowWall(CallbackArg onCompleted)
    {
        _onWallCompleted = onCompleted;
    }

    public virtual void OnPause(bool pause)
    {
    }

    public virtual string GetDefaultUserId()
    {
        return null;
    }

    public virtual void Tick()
    {
    }

    public virtual int GetTotalCredits()
    {
        return _totalCredits;
    }

    public virtual string GetProviderId()
    {
        return "adxp";
    }

    public virtual void SetUserId(string userid)
    {
    }
}
