using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Parent class for DepotSheet, HydraulicsSheet, and GarageSheet
/// 
/// Holds data and UI in common between those sheets, no use on its own
/// </summary>
public class GTSMenuSheet : MenuSheet
{
    /// <summary>
    /// Reference to the shop sheet
    /// 
    /// Contains all IAP information
    /// </summary>
    public ShopSheet Shop;
    /// <summary>
    /// UI label for the users local funds
    /// </summary>
    public UILabel Funds;
    /// <summary>
    /// Reference to the pop up that allows buying ads to generate more money, or to update the shop
    /// </summary>
    public AddFundsUI AddFunds;
    /// <summary>
    /// GameObject to be turned on whenever an item can be bought with an IAP
    /// </summary>
    public GameObject BuyIAP;
    /// <summary>
    /// GameObject to be turned on whenever an item cannot be bought
    /// 
    /// E.g Not enough funds, locked behind another upgrade
    /// </summary>
    public GameObject Locked;
    /// <summary>
    /// Transition time used when moving to another sheet without a camera animation
    /// </summary>
    public float TransitionTime = 2.0f;

    /// <summary>
    /// Reference to the sheet to return to once buying something is complete
    /// Required to keep track of the camera
    /// </summary>
    private GTSMenuSheet _returnSheet;
    /// <summary>
    /// Whether to snap the camera or transition with an animation
    /// </summary>
    private bool _snapcamera;
    /// <summary>
    /// Camera position to return to when buying something has finished
    /// </summary>
    private Vector3 _campos;
    /// <summary>
    /// Camera rotation to return to when buying something has finished
    /// </summary>
    private Quaternion _camrot;

    public GTSMenuSheet ReturnSheet
    {
        get { return _returnSheet; }
        set { _returnSheet = value; }
    }

    public bool SnapCamera
    {
        get { return _snapcamera; }
        set { _snapcamera = value; }
    }

    /// <summary>
    /// Updates the global Funds UI
    /// 
    /// Hides GameObjects assigned to be turned on when an item is locked or buyable
    /// </summary>
    public override void ActivateSheet() 
    {
        base.ActivateSheet();
        // Funds are not shown while the welcome sheet's first-time flag is set.
        if (WelcomeSheet.gbFirstTime == false)
        {
            UpdateFunds();
        }

        // Set by OnOpenShop or OnPrevButton; the flag is cleared at once so the snap happens only
        // on this activation.
        if (_snapcamera)
        {
            _snapcamera = false;

            if (PrevAnim != null)
            {
                // Jumping the previous animation to its current time puts the camera where that
                // path left it.
                PrevAnim.Seek(PrevAnim.animationTime);
            }
            else
            {
                RestoreCamera();
            }
        }

        if(Locked)
        {
            Locked.SetActive(false);
        }

        if(BuyIAP)
        {
            BuyIAP.SetActive(false);
        }
    }

    /// <summary>
    /// Called when changing the funds local funds, as well as when first entering a GTSMenuSheet
    /// </summary>
    public virtual void UpdateFunds()
    {
        if(Funds == null)
        {
            return;
        }

        Funds.text = "$" + _local.Funds.ToString();

        TweenScale tween = Funds.GetComponent<TweenScale>();

        if(tween)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    /// <summary>
    /// Called when the user clicks the coin icon next to the funds UI -> Presents UI to buy IAPs or play an Ad
    /// </summary>
    public void OnAddFundsBtn()
    {
        // The ad reward shown is AdValue scaled by the bonus; e.g. 100 with bonus 0.25 shows 125.
        AddFunds.Show( Mathf.RoundToInt(_local.AdValue * (1.0f+_local.Bonus)), _local.Ads.IsRewardedVideoReady(), 
            OnFundsIapCallback, OnFundsAdCallback, null);
    }

    /// <summary>
    /// Called having selected funds and gone through the IAP flow
    /// </summary>
    /// <param name="args"></param>
    private void OnFundsIapCallback(object args)
    {
        string s = args as string;
        if (string.IsNullOrEmpty(s) == false)
        {
            DoBuyIAP(s);
        }
    }

    /// <summary>
    /// Called after choosing to watch an ad for funds
    /// </summary>
    private void OnFundsAdCallback()
    {
        // Funds are only requested after the rewarded video callback runs.
        _local.Ads.ShowRewardedVideo(() => { DoBuyAd(); });
    }

    /// <summary>
    /// Requests funds from the server after playing an ad
    /// </summary>
    private void DoBuyAd()
    {
        var d = new Dictionary<string, object>();
        d.Add("id", _local.ActiveProfile.ID);
        // Each ad reward sends the current token; the server's reply holds the next one, stored
        // below.
        d.Add("token", _local.Token);

        _api.SendRequest("/ad/", d, OnBuyAdCompleted);   
    }

    /// <summary>
    /// Handles the response from DoBuyAd()
    /// Updates funds
    /// </summary>
    /// <param name="r"></param>
    private void OnBuyAdCompleted(APIResponse r)
    {
        if (r.IsResponseSuccess())
        {
            var funds = SSTools.GetDictInt("funds", r.Dict);
            // The gain is worked out before _local.Funds is overwritten; e.g. 1500 returned over
            // 1000 shows "500 added!".
            _manager.Notification.Add((funds - _local.Funds).ToString() + " added!", true);
            _local.Funds = SSTools.GetDictInt("funds", r.Dict);
            _local.Token = SSTools.GetDictString("token", r.Dict);
            _local.Save(_data);
            UpdateFunds();
        }
        else 
        {
            if (r.Error == "errToken")
            {
                // A rejected token means the stored token no longer matches the server, so a
                // restart is asked for.
                _manager.Notification.Add("Transaction failed! Please restart the game!", true);
            }
            else
            {
                _manager.Notification.Add(r.Error, true);
            }
        }
    }

    /// <summary>
    /// Initiates an IAP with the required ID through the IAPManager
    /// </summary>
    /// <param name="id"></param>
    protected void DoBuyIAP(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        IAPManager.Instance.InitiatePurchase(id);    
    }

    /// <summary>
    /// Called when opening the shop from the Hydraulics, Depot or GarageSheet
    /// 
    /// Stores the position and rotation of the camera and returns to it when buying has been completed
    /// </summary>
    private void SaveCamera()
    {
        _campos = Camera.main.transform.position;
        _camrot = Camera.main.transform.rotation;
    }

    /// <summary>
    /// Restore camera to position and rotation stored in the last SaveCamera() call
    /// </summary>
    private void RestoreCamera()
    {
        Camera.main.transform.position = _campos;
        Camera.main.transform.rotation = _camrot;
    }

    /// <summary>
    /// Callback for the shop button in the Hydraulics, Depot and Garage sheets
    /// 
    /// Pre populates various sheet information before moving to the shop sheet, then stores the current camera position, sets the snapback camera,
    /// and sets this as its sheet to return to on leaving the shop.
    /// </summary>
    public void OnOpenShop()
    {
        // A sheet reached by a camera animation is restored by seeking that animation, so only
        // others save the raw camera.
        if(PrevAnim == null)
            SaveCamera();
        
        Shop.SnapCamera = true;
        Shop.ReturnSheet = this;
        Shop.DefaultItem = GetActiveIAPItem();
        _manager.ActivateSheet(Shop, true, 0);
    }

    /// <summary>
    /// Overriden to have special behaviour when clicking the prev arrow while in a 'shop funds' mode
    /// And uses the seperate animation on click rather than the seperate animation dependant on access location
    /// </summary>
    public override void OnPrevButton()
    {
        // Coming back from a shop visit snaps to the sheet that opened it and clears the link, so
        // the next Prev works normally.
        if(ReturnSheet != null)
        {
            ReturnSheet.SnapCamera = true;
            _manager.ActivateSheet(ReturnSheet, true, 0);
            ReturnSheet = null;
            return;
        }

        if (PrevAnim != null)
        {
            if (_manager.ActivateSheet(PrevSheet, false, PrevAnim.animationDuration))
            {
                if (ReversePrevAnim)
                {
                    PrevAnim.PlayReverse();
                }
                else
                {
                    PrevAnim.PlayForward();
                }
            }
        }
        else
        {
            _manager.ActivateSheet(PrevSheet, false, TransitionTime);
        }
    }

    /// <summary>
    /// Overrided to use the seperate animation based on the forward destination
    /// </summary>
    public override void OnNextButton()
    {
        if (NextAnim != null)
        {
            if (_manager.ActivateSheet(NextSheet, false, NextAnim.animationDuration))
            {
                if (ReverseNextAnim)
                {
                    NextAnim.PlayReverse();
                }
                else
                {
                    NextAnim.PlayForward();
                }
            }
        }
        else
        {
            _manager.ActivateSheet(NextSheet, false, TransitionTime);
        }
    }

    protected virtual string GetActiveIAPItem()
    {
        return "com.jallerel.gts.12k";
    }

    public virtual void OnBuyIAPCompleted(APIResponse r)
    {

    }

}
