/*
 * Shows a scrolling, centred list of one accessory type for the current vehicle, previews
 * whichever item is centred, and buys items through the server. OnFadeInStarted rebuilds and sorts
 * the grid, then sets _init so that Update repositions and centres it on a later frame. Each
 * finished centring runs OnCenterFinished, which highlights the label, swaps the previewed
 * accessory and refreshes the buy panel. A buy request's callback updates funds, ownership and the
 * equipped accessory. DeactivateSheet saves, then shows only the accessory stored on the vehicle,
 * so unbought previews do not stay visible.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class AccessorySheet : GTSMenuSheet
{
    public GameObject MenuItemPrefab;
    public UIGrid Grid;
    public UICenterOnChild CoC;
    public UILabel ItemPrice;
    public UIButton BuySellBtn;
    public Color CenteredColor;
    public Color DefaultColor;
    public GarageSheet Garage;

    /// <summary>
    /// Set at the end of OnFadeInStarted and used once by Update, so grid layout happens after the
    /// rebuild rather than during it.
    /// </summary>
    private bool _init;
    /// <summary>
    /// Grid item for the kept selection or the equipped accessory; Update centres the grid on it.
    /// </summary>
    private Transform _initialCenterOn;
    /// <summary>
    /// Accessory that is currently centred and previewed; it is kept across fade-ins unless its
    /// type differs from _type.
    /// </summary>
    private AccessoryProperties _current;
    private VehicleProperties _vehicle;
    private VehicleInputManager _vim;
    private AccessoryType _type;
    private List<AccessoryProperties> _accessories;

    public VehicleInputManager VIM
    {
        set { _vim = value; }
    }

    public AccessoryType AccessoryType
    {
        get { return _type; }
        set { _type = value; }
    }

    public List<AccessoryProperties> Accessories
    {
        get { return _accessories; }
        set { _accessories = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Each finished centring calls OnCenterFinished, which drives both the preview and the buy
        // panel.
        CoC.onFinished += OnCenterFinished;
    }

    protected override void Update()
    {
        base.Update();

        if (_init)
        {
            // Cleared first so the layout and centring below run only once per rebuild.
            _init = false;

            UIPanel panel = NGUITools.FindInParents<UIPanel>(Grid.gameObject);
            // Anchors are updated before the grid is repositioned and centred, so positions use
            // the panel's current layout.
            panel.UpdateAnchors();

            Grid.Reposition();

            CoC.CenterOn(_initialCenterOn);
        }
    }

    public override void OnFadeInStarted()
    {
        base.OnFadeInStarted();

        List<Transform> children = Grid.GetChildList(); 

        foreach (Transform child in children)
        {
            // DestroyImmediate removes the old items at once, so only the children added below are
            // in the grid when it is repositioned.
            DestroyImmediate(child.gameObject);
        }

        // A selection kept from another category is dropped, so curId falls back to the vehicle's
        // equipped item.
        if (_current != null && _current.Type != _type)
        {
            _current = null;
        }

        // get previously selected accessroy
        int prevId = _vehicle.GetAccessory(_type);
        // curId is the item to centre on and prevId is the one the vehicle has equipped; they
        // differ when a kept _current is not the equipped item.
        int curId = _current != null ? _current.ID : prevId;

        // sort list by unlock value, price and name ascending
        _accessories.Sort((AccessoryProperties x, AccessoryProperties y) => 
        {
            if (x.UnlockValue == y.UnlockValue)
            {
                if (x.Price == y.Price)
                {
                    return x.Name.CompareTo(y.Name);
                }
                else
                {
                    // Example: with equal unlock values and prices 500 and 200 this returns 300,
                    // so the 200 item sorts first.
                    return x.Price - y.Price;
                }
            }
            else
            {
                return x.UnlockValue - y.UnlockValue;
            }
        }
        );

        foreach (AccessoryProperties p in _accessories)
        {
            GameObject go = NGUITools.AddChild(Grid.gameObject, MenuItemPrefab);
            UILabel label = go.GetComponentInChildren<UILabel>();

            // An item without a name takes its GameObject name, and the name is stored on p so
            // later messages use it too.
            if (string.IsNullOrEmpty(p.Name))
            {
                p.Name = p.gameObject.name;
            }

            label.text = p.Name;
            // The tag carries the properties object so OnCenterFinished can tell which accessory a
            // grid item stands for.
            go.GetComponent<Tag>().ObjectValue = p;

            if (curId == p.ID)
            {
                _initialCenterOn = go.transform;
            }

            // hide prev selected accessory 
            if (curId != prevId && p.ID == prevId)
            {
                // The equipped item is hidden so that only the kept selection, which
                // OnCenterFinished shows after centring, appears on the vehicle.
                p.Show(false);
            }
        }

        // wait until grid has been repositioned
        _init = true;
    }

    public override void ActivateSheet()
    {
        base.ActivateSheet();

        // The vehicle record is looked up again on each activation, using the player's active
        // vehicle ID.
        _vehicle = _data.GetVehicle(_local.VehicleID);
    }

    public override void DeactivateSheet()
    {
        base.DeactivateSheet();

        if (_data)
        {
            _local.Save(_data);
        }

        if (_vehicle)
        {
            // Only the stored accessory stays visible. A previewed but unbought item was never
            // stored, because UpdateBuySellInfo writes the vehicle slot only for owned items.
            int id = _vehicle.GetAccessory(_type);

            foreach (AccessoryProperties p in _accessories)
            {
                p.Show(p.ID == id);
            }
        }
    }

    private void OnCenterFinished()
    {
        GameObject go = CoC.centeredObject;

        if (go == null)
        {
            return;
        }

        Tag t = go.GetComponent<Tag>();

        if (t == null)
        {
            return;
        }

        // Every label is reset before the centred one is coloured, so only one item stays
        // highlighted.
        for (int i = 0; i < Grid.transform.childCount; i++)
        {
            Transform tr = Grid.transform.GetChild(i);

            tr.GetComponentInChildren<UILabel>().color = DefaultColor;
        }

        UILabel label = go.GetComponentInChildren<UILabel>();

        label.color = CenteredColor;

        AccessoryProperties ap = t.ObjectValue as AccessoryProperties;

        UpdateBuySellInfo(ap);

        // The previous preview is hidden before the new one is shown; on the first centring
        // _current can be null.
        if (_current)
        {
            _current.Show(false);
        }

        _current = ap;
        _current.Show(true);
    }

    private void UpdateBuySellInfo(AccessoryProperties p)
    {
        // An item is locked when the vehicle has fewer containers than UnlockValue, when funds are
        // short, or when the price is negative; for a negative price the lock text comes from the
        // IAP product.
        bool lockedForContainers = p.UnlockValue > _vehicle.Containers;
        bool lockedForFunds = p.Price > _local.Funds || p.Price < 0;

        bool locked = lockedForContainers || lockedForFunds;

        UILabel lbl = BuySellBtn.GetComponentInChildren<UILabel>();

        if (p.Owned)
        {
            lbl.text = "Owned";
            lbl.color = DefaultColor;

            ItemPrice.text = string.Empty;

            // Centring an owned item also equips it on the vehicle record, and this is how a
            // switch between owned accessories gets stored.
            _vehicle.SetAccessory(_type, p.ID);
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

            // Lock text in order of priority. Example: UnlockValue 10 with 4 containers and price
            // 500 gives "6 containers, $500"; price 800 with 500 funds gives "$300 needed".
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

        // The IAP button appears for any unowned item that has a product ID, whether or not the
        // item is otherwise locked.
        BuyIAP.SetActive(!string.IsNullOrEmpty(p.IAPId) && !p.Owned);

        Locked.SetActive(locked && !p.Owned);

        BuySellBtn.isEnabled = !p.Owned && !locked;
        BuySellBtn.UpdateColor(true);
    }

    public void OnBuySellButton()
    {
        // The button stays disabled while the request is pending, so it cannot be sent twice; the
        // response handlers refresh it later.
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
            // Funds and the item ID are taken from the server's reply, not from the values that
            // were sent.
            _local.Funds = SSTools.GetDictInt("funds", r.Dict);
            int itemId = SSTools.GetDictInt("itemid", r.Dict);

            AccessoryProperties p = FindAccessory(itemId);

            if (p)
            {
                p.Owned = true;
            }

            // The item is equipped and saved only if it is still the centred one, because the
            // player may have moved on while the request ran.
            if (p && _current == p)
            {
                _vehicle.SetAccessory(_type, _current.ID);

                _local.Save(_data);

                UpdateBuySellInfo(p);
            }

            if (p)
                _manager.Notification.Add("You bought '" + p.Name + "'", true);

            // UpdateFunds also refreshes the buy panel when the current item belongs to this
            // sheet's type.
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
            AccessoryProperties p = FindAccessory(itemId);
            p.Owned = false;

            if (_current == p)
            {
                // Selling the centred item clears the vehicle's slot for this type to ID 0.
                _vehicle.SetAccessory(_type, 0);
            }

            _local.Save(_data);

            _manager.Notification.Add("You sell your '" + p.Name + "'", true);
            Funds.text = "$" + _local.Funds.ToString();
        }
        else if (r.Error == "errNoItem")
        {
            _manager.Notification.Add("You don't own this vehicle!", false);
        }
        else
        {
            _manager.Notification.Add("Transaction failed, please try again later!", false);
        }
    }

    private AccessoryProperties FindAccessory(int id)
    {
        // Linear search of this sheet's list only; the result is null when the ID is not in it.
        foreach (AccessoryProperties p in _accessories)
        {
            if (p.ID == id)
            {
                return p;
            }
        }

        return null;
    }

    public void OnBuyIAP()
    {
        DoBuyIAP(_current.IAPId);
    }

    public override void OnBuyIAPCompleted(APIResponse r)
    {
        base.OnBuyIAPCompleted(r);

        if (r.IsResponseSuccess())
        {
            // The buy panel is refreshed only after a successful purchase.
            UpdateBuySellInfo(_current);
        }
    }

    public override void UpdateFunds()
    {
        base.UpdateFunds();

        // The refresh is skipped when _current belongs to a category other than the one this sheet
        // shows.
        if (_current && _current.Type == _type)
        {
            UpdateBuySellInfo(_current);
        }
    }
}
