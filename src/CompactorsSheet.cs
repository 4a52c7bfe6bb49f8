/*
 * Lets the player pick, preview and buy a compactor for the active vehicle from a fixed row of
 * toggle buttons. ActivateSheet binds each button to the vehicle's compactor at the same index,
 * disables the extra buttons, and turns on the active compactor's toggle. OnModSelected, called
 * from a toggle, applies the compactor through the input manager, refreshes the buy panel and
 * updates the LCD display. A buy request's callback marks ownership and refreshes the sprites.
 * Leaving with a changed compactor while garbage is loaded asks for confirmation, because
 * confirming empties the garbage.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class CompactorsSheet : GTSMenuSheet
{
    public GameObject[] Compactors;
    public UIButton BuySellBtn;
    public UILabel ItemPrice;
    public Color DefaultColor;
    public Color OwnedColor;
    public Color DisabledColor;
    public LCDCompactor CompactorUI;
    public GarageSheet Garage;

    private CompactorProperties _current;
    private VehicleProperties _vehicle;
    private VehicleInputManager _vim;
    /// <summary>
    /// Active compactor ID when the sheet was activated; OnPrevButton compares against it and
    /// OnCancel restores it.
    /// </summary>
    private int _prevCompactor;

    public VehicleInputManager VIM
    {
        set { _vim = value; }
    }

    public override void ActivateSheet()
    {
        base.ActivateSheet();

        _vehicle = _data.GetVehicle(_local.VehicleID);
        _prevCompactor = _vehicle.ActiveCompactor;

        UIToggle sel = null;

        for (int i = 0; i < Compactors.Length; i++)
        {
            GameObject go = Compactors[i];
            Tag t = go.GetComponent<Tag>();
            UIButton b = Compactors[i].GetComponent<UIButton>();

            // Buttons past the vehicle's compactor count are disabled, and for that reason
            // UpdateUpgradeButtons skips them.
            if (i < _vim.Compactors.Length)
            {
                CompactorProperties cp = _vim.Compactors[i];

                if (cp.ID == _prevCompactor)
                {
                    sel = go.GetComponent<UIToggle>();
                }

                t.ObjectValue = cp;
                b.isEnabled = true;

                UpdateButtonSprite(go, cp);
            }
            else
            { 
                b.isEnabled = false;
            }
        }

        // Turning on the active compactor's toggle makes it the starting selection.
        sel.value = true;
    }

    private void UpdateButtonSprite(GameObject go, CompactorProperties p)
    { 
        WidgetHelper h = go.GetComponent<WidgetHelper>();
        UISprite spr = (h.Widgets[0] as UISprite);

        spr.spriteName = p.SpriteName;

        // An owned item uses OwnedColor. An unowned item whose DependsOn is not owned shows a
        // padlock. Anything else keeps its own sprite in white.
        if (p.Owned)
        {
            spr.spriteName = p.SpriteName;
            spr.color = OwnedColor;
        }
        else
        if (p.DependsOn != null)
        {
            if (p.DependsOn.Owned)
            {
                spr.spriteName = p.SpriteName;
                spr.color = Color.white;
            }
            else
            {
                spr.spriteName = "Padlock";
                spr.color = Color.white;
            }
        }
        else
        {
            spr.spriteName = p.SpriteName;
            spr.color = Color.white;
        }
    }

    private void UpdateUpgradeButtons()
    {
        foreach (GameObject go in Compactors)
        {
            Tag t = go.GetComponent<Tag>();

            // A disabled button holds no compactor of this vehicle.
            if (go.GetComponent<UIButton>().isEnabled)
                UpdateButtonSprite(go, t.ObjectValue as CompactorProperties);
        }
    }

    public void OnModSelected()
    {
        UIToggle toggle = UIToggle.current;

        // Toggles also fire when they are switched off; only the toggle being turned on is
        // handled.
        if (toggle.value)
        {
            Tag t = toggle.GetComponent<Tag>();

            _current = t.ObjectValue as CompactorProperties;

            // The compactor is applied through the input manager at once, whether or not it is
            // owned.
            _vim.SetCompactor(_current, false);

            UpdateBuySellInfo(_current);

            CompactorUI.Set(_current);
        }
    }

    public override void DeactivateSheet()
    {
        base.DeactivateSheet();

        if (_data)
        {
            _local.Save(_data);
        }
    } 

    private void UpdateBuySellInfo(CompactorProperties p)
    {
        // A compactor is locked when containers are below UnlockValue, when funds are short, or
        // when the price is negative; for a negative price the lock text comes from the IAP
        // product description.
        bool lockedForContainers = p.UnlockValue > _vehicle.Containers;
        bool lockedForFunds = p.Price > _local.Funds || p.Price < 0;

        bool locked = lockedForContainers || lockedForFunds;

        UILabel lbl = BuySellBtn.GetComponentInChildren<UILabel>();

        if (p.Owned)
        {
            lbl.text = "Owned";
            lbl.color = DefaultColor;

            ItemPrice.text = string.Empty;

            // Selecting an owned compactor makes it the vehicle's active one at once, which
            // OnPrevButton then sees as a change.
            _vehicle.ActiveCompactor = p.ID;
        }
        else
        {
            lbl.text = "Buy";
            lbl.color = Color.green;

            if (p.Price > 0)
            {
                ItemPrice.text = "$" + p.Price.ToString();
            }
            else
            {
                ItemPrice.text = string.Empty;
            }

            WidgetHelper h = Locked.GetComponent<WidgetHelper>();

            // Example: UnlockValue 10 with 4 containers and price 500 gives "6 containers, $500";
            // price 800 with 500 funds gives "$300 needed".
            if (p.UnlockValue > _vehicle.Containers)
            {
                (h.Widgets[0] as UILabel).text = (p.UnlockValue - _vehicle.Containers).ToString() + " containers, $" + p.Price;
            }
            else if (p.Price > _local.Funds)
            {
                (h.Widgets[0] as UILabel).text = "$" + (p.Price - _local.Funds).ToString() + " needed";
            }
            else if (p.Price < 0)
            {
                if (!string.IsNullOrEmpty(p.IAPId))
                {
                    Product prod = IAPManager.Instance.GetProduct(p.IAPId);

                    (h.Widgets[0] as UILabel).text = prod.metadata.localizedDescription;
                }
                else
                {
                    (h.Widgets[0] as UILabel).text = string.Empty;
                }
            }
            else
            {
                (h.Widgets[0] as UILabel).text = string.Empty;
            }
        }

        BuyIAP.SetActive(!string.IsNullOrEmpty(p.IAPId) && !p.Owned);

        Locked.SetActive(locked && !p.Owned);

        BuySellBtn.isEnabled = !p.Owned && !locked;
        BuySellBtn.UpdateColor(true);

        CompactorUI.Set(p);
    }

    public void OnBuySellButton()
    {
        // The button stays disabled while the request is pending, so it cannot be sent twice.
        BuySellBtn.isEnabled = false;

        Dictionary<string, object> dict = new Dictionary<string, object>();

        dict.Add("itemid", _current.ID);
        dict.Add("id", _local.ActiveProfile.ID);

        _api.SendRequest("/buyitem/", dict, BuyItemCallback);
    }

    private void BuyItemCallback(APIResponse r)
    {
        if (r.IsResponseSuccess())
        {
            _local.Funds = SSTools.GetDictInt("funds", r.Dict);
            int itemId = SSTools.GetDictInt("itemid", r.Dict);
            // The item comes from the server's reply, not from _current.
            CompactorProperties p = _vim.GetCompactor(itemId);

            p.Owned = true;

            AchievementManager.Instance.SetProgress("sideloader", true);

            // A purchase is made active and saved only if it is still selected;
            // UpdateUpgradeButtons then removes padlocks from compactors that depend on it.
            if (_current == p)
            {
                _vehicle.ActiveCompactor = p.ID;

                _local.Save(_data);

                UpdateBuySellInfo(_current);

                UpdateUpgradeButtons();
            }

            _manager.Notification.Add("You bought '" + p.Name + "'", true);

            UpdateFunds();
        }
        else if (r.Error == "errNoFunds")
        {
            _manager.Notification.Add("Not enough funds!", false);
            UpdateBuySellInfo(_current);
        }
        else
        {
            _manager.Notification.Add("Transaction failed, please try again later!", false);
            UpdateBuySellInfo(_current);
        }
    }

    private void SellItemCallback(APIResponse r)
    {
        if (r.IsResponseSuccess())
        {
            _local.Funds = SSTools.GetDictInt("funds", r.Dict);
            int itemId = SSTools.GetDictInt("itemid", r.Dict);
            CompactorProperties p = _vim.GetCompactor(itemId);
            // Selling any compactor resets the vehicle's active one to ID 0.
            _vehicle.ActiveCompactor = 0;
            p.Owned = false;

            if (_current == p)
            {
                UpdateBuySellInfo(_current);
            }

            _local.Save(_data);

            _manager.Notification.Add("You sell your '" + p.Name + "'", true);

            UpdateFunds();
        }
        else if (r.Error == "errNoItem")
        {
            _manager.Notification.Add("You don't own this item!", false);
        }
        else
        {
            _manager.Notification.Add("Transaction failed, please try again later!", false);
        }
    }

    public void OnBuyIAP()
    {
        DoBuyIAP(_current.IAPId);
    }

    public override void OnBuyIAPCompleted(APIResponse r)
    {
        base.OnBuyIAPCompleted(r);
        // The panel is refreshed whether or not the purchase succeeded, so the button matches the
        // outcome.
        UpdateBuySellInfo(_current);
    }

    /// <summary>
    /// The sheet's IAP item is the selected compactor's product when it has one, and the base
    /// choice otherwise.
    /// </summary>
    protected override string GetActiveIAPItem()
    {
        if (_current != null && !string.IsNullOrEmpty(_current.IAPId))
        {
            return _current.IAPId;
        }

        return base.GetActiveIAPItem();
    }

    public override void OnPrevButton()
    {
        // Only a changed compactor with garbage on board needs confirming. Example: _prevCompactor
        // 2, active compactor 3 and Garbage 40 show the warning.
        if (_prevCompactor != _vehicle.ActiveCompactor && _vehicle.Garbage > 0)
        {
            MessageManager.Instance.AddMessage("You will lose your collected garbage when you change compactor!\nDo you want to continue?", "Warning!", OnYes, "Yes", OnCancel);
        }
        else
        {
            base.OnPrevButton();
        }
    }

    private void OnYes()
    { 
        // The garbage is emptied before saving and leaving, which is the loss the warning
        // describes.
        _vehicle.Garbage = 0;
        _local.Save(_data);
        base.OnPrevButton();
    }

    private void OnCancel()
    {
        // Cancel stays on the sheet and turns the previous compactor's toggle back on.
        for (int i = 0; i < Compactors.Length; i++)
        {
            Tag t = Compactors[i].GetComponent<Tag>();
            CompactorProperties cp = t.ObjectValue as CompactorProperties;

            if (cp.ID == _prevCompactor)
            {
                Compactors[i].GetComponent<UIToggle>().value = true;
                break;
            }
        }
    }

    public override void UpdateFunds()
    {
        base.UpdateFunds();

        // Skipped until a compactor is selected and the vehicle is loaded.
        if (_current && _vehicle)
        {
            UpdateBuySellInfo(_current);
        }
    }
}
