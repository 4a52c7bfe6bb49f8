/*
 * Shows the selected vehicle's wheels in a scrolling grid that centres on one item, and lets the
 * player buy wheels. ActivateSheet picks the vehicle, and OnFadeInStarted rebuilds the sorted
 * items and remembers which one to centre. The next Update then lays out the grid and centres it.
 * When centring finishes, that wheel becomes _current: its label is highlighted, the buy panel is
 * refreshed, and the wheel is applied to the input manager. Buying posts a request whose reply
 * updates funds and ownership, and the data is saved on deactivation.
 */
using UnityEngine;
using System.Collections.Generic;
using SSToolsNative;
using UnityEngine.Purchasing;
using System;

public class WheelsSheet : GTSMenuSheet
{
	public GameObject MenuItemPrefab;
	public UIGrid Grid;
	public UICenterOnChild CoC;
	public UIButton BuySellBtn;
	public Color CenteredColor;
	public Color DefaultColor;
	public UILabel ItemPrice;
	public GarageSheet Garage;

	private bool _init = false;
	private Transform _initialCenterOn;

	private WheelProperties _current;
	private VehicleProperties _vehicle;
	private VehicleInputManager _vim;

	/// <summary>
	/// Assigning a different manager clears _current, so the next fade-in starts again from the
	/// vehicle's own wheel.
	/// </summary>
	public VehicleInputManager VIM
	{
		set
		{
			if (_vim != value)
			{
				_current = null;
			}

			_vim = value;
		}
	}

	protected override void Awake()
	{
		base.Awake ();

		CoC.onFinished += OnCenterFinished;
	}

	protected override void Update()
	{
		base.Update();

		// Set by OnFadeInStarted; layout runs here a frame later so anchors and reposition apply
		// to the newly added children.
		if (_init)
		{
			_init = false;

			UIPanel p = NGUITools.FindInParents<UIPanel>(Grid.gameObject);
			p.UpdateAnchors();
			Grid.Reposition();

			CoC.CenterOn(_initialCenterOn);
		}
	}

	public override void OnFadeInStarted()
	{
		base.OnFadeInStarted();

		List<Transform> toDestroy = Grid.GetChildList();
		foreach (Transform t in toDestroy)
		{
			// Destroyed immediately so the later child list and Reposition see only the new items.
			DestroyImmediate(t.gameObject);
		}

        if (_current == null)
        {
            // Relies on ActivateSheet having set _vehicle before the fade-in.
            _current = _vehicle.GetWheel();
        }
		
        List<WheelProperties> toCreate = new List<WheelProperties>(_vehicle.Wheels);
        // Ordered by UnlockValue, then Price, then Name. For example, (100, $50) comes before
        // (100, $80), which comes before (200, $0).
        toCreate.Sort((WheelProperties x, WheelProperties y) => 
		{
            if (x.UnlockValue == y.UnlockValue)
            {
                if (x.Price == y.Price)
                {
                    return x.Name.CompareTo(y.Name);
                }
                else
                {
                    return x.Price - y.Price;
                }
            }
            else
            {
                return x.UnlockValue - y.UnlockValue;
            }
        });
			
		foreach (WheelProperties v in toCreate)
		{
			GameObject g = NGUITools.AddChild(Grid.gameObject, MenuItemPrefab);
			UILabel l = g.GetComponentInChildren<UILabel>();
			l.text = v.Name;

			Tag tag = g.GetComponent<Tag>();
			tag.ObjectValue = v;

			// If no item matches, _initialCenterOn keeps its value from the previous fade-in.
			if (_current.ID == v.ID)
			{
				_initialCenterOn = g.transform;
			}
		}

		// This is only a first state; UpdateBuySellInfo sets the button again once centring
		// finishes.
		BuySellBtn.isEnabled = toCreate.Count > 0;

		_init = true;
	}

	public override void ActivateSheet()
	{
		base.ActivateSheet();

		_vehicle = _data.GetVehicle(_local.VehicleID);
	}

	public override void DeactivateSheet()
	{
		base.DeactivateSheet();

		if (_data != null)
			_local.Save(_data);
	}

	private void OnCenterFinished()
	{
		GameObject g = CoC.centeredObject;
		if (g == null)
			return;

		Tag tag = g.GetComponent<Tag>();
		if (tag == null)
			return;

		// All labels are reset before the centred one is highlighted, so exactly one item shows
		// CenteredColor.
		for (int it = 0; it < Grid.transform.childCount; ++it)
		{
			Transform tr = Grid.transform.GetChild(it);

			UILabel l = tr.GetComponentInChildren<UILabel>();
			l.color = DefaultColor;
		}

		UILabel label = g.GetComponentInChildren<UILabel>();
		label.color = CenteredColor;

		WheelProperties p = tag.ObjectValue as WheelProperties;
		UpdateBuySellInfo(p);

		_current = p;
	}

	private void UpdateBuySellInfo(WheelProperties p)
	{
		// locked is true when the wheel cannot be bought with funds: too few containers, too
		// expensive, or IAP-only (negative price).
		bool locked = p.UnlockValue > _vehicle.Containers || p.Price > _local.Funds || p.Price < 0;

		UILabel label = BuySellBtn.GetComponentInChildren<UILabel>();

		if (p.Owned)
		{
			// Centring on an owned wheel equips it immediately.
			_vehicle.ActiveWheel = p.ID;
			label.text = "Owned";
			label.color = DefaultColor;
			ItemPrice.text = string.Empty;
		}
		else
		{
			label.text = "Buy";
			label.color = Color.green;
			// A zero or negative price shows no price text.
			if (p.Price > 0)
			{
				ItemPrice.text = "$" + p.Price;
			}
			else
			{
				ItemPrice.text = string.Empty;
			}


			WidgetHelper wh = Locked.GetComponent<WidgetHelper>();
			// Only the first failing condition is shown, in the same order as locked.
			if (p.UnlockValue > _vehicle.Containers)
			{
				((UILabel)wh.Widgets[0]).text = (p.UnlockValue - _vehicle.Containers).ToString() + " containers, $" + p.Price;
			}
			else if (p.Price > _local.Funds)
			{
				((UILabel)wh.Widgets[0]).text = "$" + (p.Price - _local.Funds).ToString() + " needed";
			}
			else if (p.Price < 0)
			{
				if (!string.IsNullOrEmpty(p.IAPId))
				{
					Product product = IAPManager.Instance.GetProduct(p.IAPId);
					((UILabel)wh.Widgets[0]).text = product.metadata.localizedDescription;
				}
				else
				{
					((UILabel)wh.Widgets[0]).text = string.Empty;
				}
			}
			else
			{
				((UILabel)wh.Widgets[0]).text = string.Empty;
			}
		}

		BuyIAP.SetActive(!string.IsNullOrEmpty(p.IAPId) && !p.Owned);
		Locked.SetActive(locked && !p.Owned);
		BuySellBtn.isEnabled = !p.Owned && !locked;
		BuySellBtn.UpdateColor(true);

        // Every centred wheel is applied to the input manager, owned or not.
        _vim.SetWheels(p);
	}

	public void OnBuySellButton()
	{
		// Disabled while the request is pending; the UpdateBuySellInfo call that follows the reply
		// enables it again.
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
			int id = SSTools.GetDictInt("itemid", r.Dict);
			WheelProperties p = _vehicle.GetWheel(id);
			p.Owned = true;

			// If the player has scrolled to another wheel meanwhile, only ownership changes and
			// the active wheel stays as it was.
			if (_current == p)
			{
				_vehicle.ActiveWheel = _current.ID;
				_local.Save(_data);
				UpdateBuySellInfo(p);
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
			int id = SSTools.GetDictInt("itemid", r.Dict);
			WheelProperties p = _vehicle.GetWheel(id);
			p.Owned = false;

			if (_current == p)
			{
				// Selling the centred wheel sets ActiveWheel back to 0.
				_vehicle.ActiveWheel = 0;
			}
			
			_local.Save(_data);
			_manager.Notification.Add("You sell your '" + p.Name + "'", true);
			UpdateBuySellInfo(p);
			UpdateFunds();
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

	public void OnBuyIAP()
	{
		DoBuyIAP(_current.IAPId);
	}

	public override void OnBuyIAPCompleted(APIResponse r)
	{
		base.OnBuyIAPCompleted(r);

		if (r.IsResponseSuccess())
		{
			UpdateBuySellInfo(_current);
		}
	}

	protected override string GetActiveIAPItem()
	{
		// The centred wheel's IAP id takes precedence over the base class choice.
		if (_current != null && !string.IsNullOrEmpty(_current.IAPId))
		{
			return _current.IAPId;
		}

		return base.GetActiveIAPItem();
	}

	public override void UpdateFunds()
	{
		base.UpdateFunds();
		if ((_current && _vehicle))
		{
			UpdateBuySellInfo(_current);
		}
	}
}
