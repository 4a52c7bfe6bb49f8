using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// Hydraulics Sheet
/// 
/// Allows selection and viewing of each of the current vehicles Hydraulic Mods
/// </summary>
public class HydraulicsSheet : GTSMenuSheet
{
    /// <summary>
    /// All the upgrades on the hydraulics sheet
    /// </summary>
    public GameObject[] HydraulicMods;
    /// <summary>
    /// Buy - Sell Button <see cref="UpdateBuySellInfo"/>
    /// </summary>
    public UIButton BuySellBtn;
    /// <summary>
    /// Item Price Text Label
    /// </summary>
    public UILabel ItemPrice;
    /// <summary>
    /// Colour of the buy button label for an owned item
    /// </summary>
    public Color DefaultColor;
    /// <summary>
    /// Colour of an owned item's button sprite
    /// </summary>
    public Color OwnedColor;
    /// <summary>
    /// The information window for each modification
    /// </summary>
    public LCDHydraulics Hydraulics;
    /// <summary>
    /// Reference to the garage sheet
    /// </summary>
    public GarageSheet Garage;
    /// <summary>
    /// Currently selected modification on the Hydraulics Sheet
    /// </summary>
    private HydraulicsProperties _current;
    /// <summary>
    /// Currently selected vehicle
    /// </summary>
    private VehicleProperties _vehicle;


    public override void ActivateSheet()
    {
        base.ActivateSheet();

        // Mods are read from the selected vehicle, so HydraulicMods must not have more entries
        // than its Hydraulics list.
        _vehicle = _data.GetVehicle(_local.VehicleID);

        for(int i = 0; i<HydraulicMods.Length; ++i)
        {
            GameObject go = HydraulicMods[i];
            Tag t = go.GetComponent<Tag>();
            HydraulicsProperties p = _vehicle.Hydraulics[i];
            t.ObjectValue = p;
            UpdateButtonSprite(go, p);
        }

        HydraulicMods[0].GetComponent<UIToggle>().value = true;

    } 

    /// <summary>
    /// Updates a sprite on a keybed button to display the required color and spite
    /// 
    /// Owned     - Colored and regular sprite
    /// 
    /// Not owned, DependsOn NULL - Regular sprite and white
    ///            DependsOn - is it owned?
    ///                     Yes - Regular sprite and white
    ///                     No - Padlock and white
    /// </summary>
    /// <param name="go"></param>
    /// <param name="p"></param>
    private void UpdateButtonSprite(GameObject go, HydraulicsProperties p)
    {
        WidgetHelper wh = go.GetComponent<WidgetHelper>();
        UISprite sprite = wh.Widgets[0] as UISprite;

        if (p.Owned)
        {
            sprite.spriteName = p.SpriteName;
            sprite.color = OwnedColor;
        }
        else if (p.DependsOn != null)
        {
            if (p.DependsOn.Owned)
            {
                sprite.spriteName = p.SpriteName;
                sprite.color = Color.white;
            }
            else
            {
                sprite.spriteName = "Padlock";
                sprite.color = Color.white;
            }
        }
        else
        {
            sprite.spriteName = p.SpriteName;
            sprite.color = Color.white;
        }
    }

    private void UpdateUpgradeButtons()
    {
        foreach (var go in HydraulicMods)
        {
            Tag t = go.GetComponent<Tag>();
            UpdateButtonSprite(go, t.ObjectValue as HydraulicsProperties);
        }
    }

    public void OnHydraulicModSelected()
	{
        UIToggle toggle = UIToggle.current;

        if (toggle.value == true)
        {
            Tag t = toggle.GetComponent<Tag>();
            _current = t.ObjectValue as HydraulicsProperties;
            UpdateBuySellInfo(_current);
            Hydraulics.SetHydraulics(_current);
        }
	}

    /// <summary>
    /// Save vehicle settings (And therefore hydraulics settings) data on leaving.
    /// 
    /// This is out of line with everything else, but is simply an easier way of saving the hydraulics sheet
    /// </summary>
    public override void DeactivateSheet()
    {
        base.DeactivateSheet();

        // Every hydraulic change is written when the sheet is left, on top of the save done after
        // a purchase.
        if (_data)
        {
            _local.Save(_data);
        }

    }

    /// <summary>
    /// Called when toggling which Hydraulic modification is currently viewed on the keybed
    /// or updating the global funds
    /// 
    /// Ignores access requirements like 'Depends on' . Whether you can upgrade the modification or not is independent of prerequisites
    /// </summary>
    /// <param name="p">Currently selected hydraulics mod on the main screen</param>
    private void UpdateBuySellInfo(HydraulicsProperties p)
    {
        // Unlike the depot, DependsOn plays no part here; container count is the vehicle's, not
        // the player's.
        bool locked = p.UnlockValue > _vehicle.Containers || p.Price > _local.Funds || p.Price < 0;

        UILabel label = BuySellBtn.GetComponentInChildren<UILabel>();

        if (p.Owned)
        {
            label.text = "Owned";
            label.color = DefaultColor;
            ItemPrice.text = string.Empty;
        }
        else
        {
            label.text = "Buy";
            label.color = Color.green;
            ItemPrice.text = p.Price > 0 ? "$" + p.Price.ToString() : string.Empty;

            WidgetHelper wh = Locked.GetComponent<WidgetHelper>();

            // Reasons are checked in this order, so only the first unmet one is shown.
            if (p.UnlockValue > _vehicle.Containers)
            {
                (wh.Widgets[0] as UILabel).text = (p.UnlockValue - _vehicle.Containers).ToString() + " containers, $" + p.Price;
            }
            else if (p.Price > _local.Funds)
            {
                (wh.Widgets[0] as UILabel).text = "$" + (p.Price - _local.Funds).ToString() + " needed";
            }
            else if (p.Price < 0)
            {
                if (string.IsNullOrEmpty(p.IAPId) == false)
                {
                    var product = IAPManager.Instance.GetProduct(p.IAPId);
                    (wh.Widgets[0] as UILabel).text = product.metadata.localizedDescription;
                }
                else
                {
                    (wh.Widgets[0] as UILabel).text = string.Empty;
                }
            }
            else
            {
                (wh.Widgets[0] as UILabel).text = string.Empty;
            }
        }

        BuyIAP.SetActive(string.IsNullOrEmpty(p.IAPId) == false && p.Owned == false);
        Locked.SetActive(locked && !p.Owned);
        BuySellBtn.isEnabled = !p.Owned && !locked;
        BuySellBtn.UpdateColor(true);

        Hydraulics.SetHydraulics(p);
    }

    public void OnBuySellButton()
    {
        // Disabled until the server replies, so repeated taps cannot send duplicate purchase
        // requests.
        BuySellBtn.isEnabled = false;

        var d = new Dictionary<string, object>();
        d.Add("itemid", _current.ID);
        d.Add("id", _local.ActiveProfile.ID);

        _api.SendRequest("/buyitem/", d, BuyItemCallback);
    }

    private void BuyItemCallback(APIResponse r)
    {

        if (r.IsResponseSuccess())
        {
            _local.Funds = SSTools.GetDictInt("funds", r.Dict);
            int itemid = SSTools.GetDictInt("itemid", r.Dict);
            HydraulicsProperties p = _vehicle.GetHydraulics(itemid);
            // Marks ownership on the current vehicle's mod list, found by the id the server
            // returns.
            p.Owned = true;
            AchievementManager.Instance.AddProgress("hydraulics", 1);

            _local.Save(_data);
            if (_current == p)
            {
                UpdateBuySellInfo(_current);
            }
            UpdateUpgradeButtons();

            _manager.Notification.Add("You bought '" + p.Name + "'", true);
            UpdateFunds();
        }
        else
        {
            if (r.Error == "errNoFunds")
            {
                _manager.Notification.Add("Not enough funds!", false);
            }
            else
            {
                _manager.Notification.Add("Transaction failed, please try again later!", false);
            }
            UpdateBuySellInfo(_current);
        }


    }

    private void SellItemCallback(APIResponse r)
    {
        if (r.IsResponseSuccess())
        {
            _local.Funds = SSTools.GetDictInt("funds", r.Dict);
            int itemid = SSTools.GetDictInt("itemid", r.Dict);
            HydraulicsProperties p = _vehicle.GetHydraulics( itemid );
            p.Owned = false;

            if (_current == p)
            {
                UpdateBuySellInfo(_current);
            }

            _local.Save(_data);
            _manager.Notification.Add("You sell your '" + p.Name + "'", true);

            UpdateFunds();
        }
        else
        {
            if (r.Error == "errNoItem")
            {
                _manager.Notification.Add("You don't own this item!", false);
            }
            else
            {
                _manager.Notification.Add("Transaction failed, please try again later!", false);
            }
        }
    }

    public void OnBuyIAP()
    {
        DoBuyIAP(_current.IAPId);
    }

    public override void OnBuyIAPCompleted(APIResponse r)
    {
        base.OnBuyIAPCompleted(r);
        // Refreshes the buy panel after an in-app purchase.
        UpdateBuySellInfo(_current);
    }

    protected override string GetActiveIAPItem()
    {
        // Offers the selected mod's own product in the shop, else the default product.
        if(_current != null && string.IsNullOrEmpty(_current.IAPId) == false)
        {
            return _current.IAPId;
        }

        return base.GetActiveIAPItem();
    }


    public override void UpdateFunds()
    {
        base.UpdateFunds();

        // Skips the refresh before any mod is selected or the vehicle is loaded.
        if(_current && _vehicle)
        {
            UpdateBuySellInfo(_current);
        }
    }
}
