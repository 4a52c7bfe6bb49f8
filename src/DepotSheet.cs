using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// Depot Furnace Keybed
/// 
/// Displays and allows selection of the depot furnace upgrades
/// </summary>
public class DepotSheet : GTSMenuSheet
{
    public DepotConfigurator DepConf;

    /// <summary>
    /// All the upgrades on the Furnace Keybed
    /// </summary>
    public GameObject[] DepotMods;
    /// <summary>
    /// Buy or Sell button for the currently selected modification
    /// <see cref="UpdateBuySellInfo"/>
    /// </summary>
    public UIButton BuySellBtn;
    /// <summary>
    /// Item Price label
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

	public LCDFurnace FurnaceInfo;

	public UIButton BurnerBtn;

    /// <summary>
    /// Currently selected item on the Furnace Keybed
    /// </summary>
    private DepotProperties _current;

    public override void ActivateSheet()
    {
        base.ActivateSheet();

        foreach (var go in DepotMods)
        {
            Tag t = go.GetComponent<Tag>();
            // Each button's Tag carries the mod id and receives the matching DepotProperties,
            // which later callbacks read back.
            DepotProperties p = _data.GetDepotMod(t.IntValue);
            t.ObjectValue = p;
            UpdateButtonSprite(go, p);
        }

        // reselect first button
        DepotMods[0].GetComponent<UIToggle>().value = true;

        // Restores the furnace sound volume that ExitGameSheet sets to zero.
        DepConf.SetSoundVolume(_local.SoundFxVolume);
    }

    /// <summary>
    /// Updates a sprite on a keybed button to display the required color and spite
    /// 
    /// Owned - Colored and regular sprite
    /// 
    /// Depends on another item - Check if that item is owned:
    ///  Yes - Regular sprite and white
    ///  No  - Padlock and white
    ///  
    /// Otherwise - Regular sprite and white
    /// </summary>
    /// <param name="go"></param>
    /// <param name="p"></param>
    private void UpdateButtonSprite(GameObject go, DepotProperties p)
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
        foreach (var go in DepotMods)
        {
            Tag t = go.GetComponent<Tag>();
            UpdateButtonSprite(go, t.ObjectValue as DepotProperties);
        }
    }

    /// <summary>
    /// Callback from each button on the Depot Furnace Keybed
    /// Updates the buy information and the furnace info window to reflect the change
    /// 
    /// <see cref="UpdateBuySellInfo"/>
    /// </summary>
    public void OnDepotModSelected()
    {
        UIToggle toggle = UIToggle.current;

        if (toggle.value == true)
        {
            Tag t = toggle.GetComponent<Tag>();
            _current = t.ObjectValue as DepotProperties;
            UpdateBuySellInfo(_current);
            FurnaceInfo.SetDepotMod(_current);
        }
    }

    /// <summary>
    /// Updates all Buy - Sell information based on the currently selected item (if any)
    /// 
    /// This is called whenever you change the selected keybed, buy an item or the funds change
    /// 
    /// If Owned,   Shows 'Owned' in text (Default Color, no price)
    ///             Hide Locked
    ///             Hide Buy
    /// 
    /// If Can Buy, Shows 'Buy' in text (green color, shows price)
    ///             Hide Locked
    ///             Show Buy
    /// 
    /// If Locked,  Shows 'Buy' in text (green color)
    ///             Show Locked, specific message depends on reason for being locked.
    ///                 Not enough containers
    ///                 Not enough funds
    /// </summary>
    /// <param name="p"></param>
    private void UpdateBuySellInfo(DepotProperties p)
    {
        // A mod with no dependency is never held back by this condition.
        bool depconditions = p.DependsOn != null ? (p.DependsOn.Owned == false) : false;
        // A negative price marks an item that can't be bought with funds, so it stays locked here.
        bool locked = p.UnlockValue > _local.Containers || p.Price > _local.Funds || p.Price < 0 || depconditions;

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

            // Reasons are checked in this order, so only the first unmet one is shown; e.g. 5
            // containers needed with 3 owned shows "2 containers, $price".
            if (p.UnlockValue > _local.Containers)
            {
                (wh.Widgets[0] as UILabel).text = (p.UnlockValue - _local.Containers).ToString() + " containers, $" + p.Price;
            }
            else if (p.Price > _local.Funds)
            {
                (wh.Widgets[0] as UILabel).text = "$" + (p.Price - _local.Funds).ToString() + " needed";
            }
            else if (p.Price < 0)
            {
                if(string.IsNullOrEmpty(p.IAPId) == false)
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

        // The IAP button shows for any unowned item with an IAPId, whether or not it is locked.
        BuyIAP.SetActive(string.IsNullOrEmpty(p.IAPId) == false && p.Owned == false);
        Locked.SetActive(locked && !p.Owned);
        BuySellBtn.isEnabled = !p.Owned && !locked;
        BuySellBtn.UpdateColor(true);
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
            // Funds are taken from the server reply, not computed locally.
            _local.Funds = SSTools.GetDictInt("funds", r.Dict);
            int itemid = SSTools.GetDictInt("itemid", r.Dict);
            DepotProperties p = _data.GetDepotMod(itemid);
            if (p)
            {
                p.Owned = true;
            }

            // The keybed and save are only refreshed if the bought item is still the selected one.
            if (_current == p)
            {
                DepConf.SetProperties(_data.DepotMods);
                _local.Save(_data);
                UpdateBuySellInfo(p);
                UpdateUpgradeButtons();
            }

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
        
    }


    public override void UpdateFunds()
    {
        base.UpdateFunds();
        if (_current)
        {
            UpdateBuySellInfo(_current);
        }
    }
}
