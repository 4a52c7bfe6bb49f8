/*
 * Shows the active vehicle's upgrades as a row of toggle buttons and lets the player buy, enable
 * or disable the selected one. ActivateSheet binds each button's Tag to the upgrade at the same
 * index. Selecting a toggle stores that upgrade in _current and refreshes the price, lock text and
 * buy button through UpdateBuySellInfo. Buying sends a /buyitem/ request, and its callback applies
 * the funds and ownership returned by the server; enabling and disabling stay local.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UpgradeSheet : GTSMenuSheet
{
	public GameObject[]	UpgradeMods;
	public UILabel		ItemPrice;
	public UIButton		BuySellBtn;

	/// <summary>
	/// Tints for owned upgrade buttons, chosen by button index in GetOwnedColor;
	/// DisabledUpgradeColor replaces them while the upgrade is switched off.
	/// </summary>
	public Color		OwnedPwrColor;
	public Color		OwnedEcoColor;
	public Color		OwnedEcuColor;
	public Color		DisabledUpgradeColor;
	public Color		DefaultColor;

	public LCDUpgrade	Upgrade;
	public GarageSheet	Garage;

	/// <summary>
	/// The upgrade whose toggle is on; buying, enabling and refreshing all act on it.
	/// </summary>
	private UpgradeProperties	_current;
	private VehicleProperties	_vehicle;

	public override void ActivateSheet()
	{
		base.ActivateSheet();

		_vehicle = _data.GetVehicle(_local.VehicleID);

		// Button i is bound to _vehicle.Upgrades[i], so the vehicle needs at least as many
		// upgrades as there are buttons. The Tag keeps both the upgrade and its index.
		for (int i = 0; i < UpgradeMods.Length; i++)
		{
			GameObject go = UpgradeMods[i];
			Tag t = go.GetComponent<Tag>();
			UpgradeProperties p = _vehicle.Upgrades[i];
			t.ObjectValue = p;
			t.IntValue = i;
			UpdateButtonSprite(go, p);
		}

		// The first toggle is turned on and its info refreshed directly.
		UIToggle cur = UpgradeMods[0].GetComponent<UIToggle>();
		cur.value = true;
		UpdateUpgradeInfo(cur);
	}

	private void UpdateButtonSprite(GameObject go, UpgradeProperties p)
	{
		WidgetHelper h = go.GetComponent<WidgetHelper>();
		UISprite s = h.Widgets[0] as UISprite;
		// An owned upgrade gets its own sprite in the owned tint. An unowned upgrade whose
		// dependency is also unowned gets a padlock. Any other upgrade gets its own sprite in
		// white.
		if (p.Owned)
		{
			s.spriteName = p.SpriteName;
			s.color = GetOwnedColor(go.GetComponent<Tag>());
		}
		else
		{
			if (p.DependsOn != null)
			{
				if (p.DependsOn.Owned)
				{
					s.spriteName = p.SpriteName;
					s.color = Color.white;
				}
				else
				{
					s.spriteName = "Padlock";
					s.color = Color.white;
				}
			}
			else
			{
				s.spriteName = p.SpriteName;
				s.color = Color.white;
			}
		}
	}

	private Color GetOwnedColor(Tag t)
	{
		UpgradeProperties p = t.ObjectValue as UpgradeProperties;
		// A disabled upgrade takes precedence over the index colours. Otherwise index 0 gets the
		// ECU tint, 1 to 3 the power tint, and 4 or more the eco tint; for example, an enabled
		// upgrade on button 2 shows OwnedPwrColor.
		if (_vehicle.IsUpgradeEnabled(p) == false)
			return DisabledUpgradeColor;

		if (t.IntValue == 0)
			return OwnedEcuColor;
		if (t.IntValue < 4)
			return OwnedPwrColor;
		return OwnedEcoColor;
	}

	private void UpdateUpgradeButtons()
	{
		foreach (GameObject g in UpgradeMods)
		{
			Tag t = g.GetComponent<Tag>();
			UpdateButtonSprite(g, t.ObjectValue as UpgradeProperties);
		}
	}

	public void OnUpgradeModSelected()
	{
		// Toggles report both switching on and switching off, so only the toggle that became
		// active updates the selection.
		UIToggle cur = UIToggle.current;
		if (cur.value)
			UpdateUpgradeInfo(cur);
	}

	private void UpdateUpgradeInfo(UIToggle current)
	{
		Tag t = current.GetComponent<Tag>();
		_current = t.ObjectValue as UpgradeProperties;
		UpdateBuySellInfo(_current);
		Upgrade.Set(_current, _vehicle);
	}

	public override void DeactivateSheet()
	{
		base.DeactivateSheet();
		if (_data)
			_local.Save(_data);
	}

	private void UpdateBuySellInfo(UpgradeProperties p)
	{
		// The upgrade is locked if the vehicle has too few containers, funds are short, the price
		// is negative, or a required upgrade is not owned.
		bool locked = p.UnlockValue > _vehicle.Containers || p.Price > _local.Funds || p.Price < 0 ||
			(p.DependsOn != null && p.DependsOn.Owned == false);

		UILabel label = BuySellBtn.GetComponentInChildren<UILabel>();
		if (p.Owned)
		{
			label.text = _vehicle.IsUpgradeEnabled(p) ? "Disable" : "Enable";
			BuySellBtn.defaultColor = Color.green;
			ItemPrice.text = "Owned";
		}
		else
		{
			label.text = "Buy";
			BuySellBtn.defaultColor = Color.green;
			if (p.Price > 0)
				ItemPrice.text = "$" + p.Price.ToString();
			else
				ItemPrice.text = string.Empty;

			WidgetHelper wh = Locked.GetComponent<WidgetHelper>();

			// Only the first failing reason is shown. For example, UnlockValue 5 with 3 containers
			// and price 200 gives "2 containers, $200", and price 500 with 350 funds gives "$150
			// needed".
			if (p.DependsOn != null && p.DependsOn.Owned == false)
				(wh.Widgets[0] as UILabel).text = "Requires '" + p.DependsOn.Name + "'";
			else if (p.UnlockValue > _vehicle.Containers)
				(wh.Widgets[0] as UILabel).text = (p.UnlockValue - _vehicle.Containers).ToString() + " containers, $" + p.Price;
			else if (p.Price > _local.Funds)
				(wh.Widgets[0] as UILabel).text = "$" + (p.Price - _local.Funds).ToString() + " needed";
			else if (p.Price < 0)
			{
				// For a negative price, the label shows the store description of the linked in-app
				// product.
				if (!string.IsNullOrEmpty(p.IAPId))
				{
					UnityEngine.Purchasing.Product pr = IAPManager.Instance.GetProduct(p.IAPId);
					(wh.Widgets[0] as UILabel).text = pr.metadata.localizedDescription;
				}
				else
					(wh.Widgets[0] as UILabel).text = string.Empty;
			}
			else
				(wh.Widgets[0] as UILabel).text = string.Empty;
		}

		BuyIAP.SetActive(!string.IsNullOrEmpty(p.IAPId) && p.Owned == false);
		Locked.SetActive(locked && p.Owned == false);
		// Owned upgrades keep the button usable so they can still be enabled or disabled.
		BuySellBtn.isEnabled = !locked || p.Owned;
		BuySellBtn.UpdateColor(true);
		
		Upgrade.Set(p, _vehicle);
	}

	public void OnBuySellButton()
	{
		// Enabling and disabling make no server request; every button is redrawn because the owned
		// tint depends on the enabled state.
		if (_current.Owned)
		{
			if (_vehicle.IsUpgradeEnabled(_current))
				_vehicle.DisableUpgrade(_current);
			else
				_vehicle.EnableUpgrade(_current);

			UpdateBuySellInfo(_current);
			UpdateUpgradeButtons();
			return;
		}

		// Stays disabled until the reply arrives; UpdateBuySellInfo then sets it again.
		BuySellBtn.isEnabled = false;

		Dictionary<string, object> pars = new Dictionary<string, object>();
		pars.Add("itemid", _current.ID);
		pars.Add("id", _local.ActiveProfile.ID);

		_api.SendRequest("/buyitem/", pars, BuyItemCallback, null);
	}

	private void BuyItemCallback(APIResponse r)
	{
		if (r.IsResponseSuccess())
		{
			// The upgrade is looked up by the ID in the reply, because the selection may have
			// changed while the request was in flight.
			_local.Funds = SSTools.GetDictInt("funds", r.Dict);
			int id = SSTools.GetDictInt("itemid", r.Dict);
			UpgradeProperties p = _vehicle.GetUpgrade(id);
			p.Owned = true;
			AchievementManager.Instance.AddProgress("upgrades", 1);
			// The profile is saved and the info redrawn only if the bought upgrade is still
			// selected.
			if (_current == p)
			{
				_local.Save(_data);
				UpdateBuySellInfo(_current);
			}

			_manager.Notification.Add("You bought '" + p.Name + "'", true);

			UpdateFunds();
			UpdateUpgradeButtons();
		}
		else
		{
			if (r.Error == "errNoFunds")
				_manager.Notification.Add("Not enough funds!", false);
			else
				_manager.Notification.Add("Transaction failed, please try again later!", false);
			// Redrawing the info also re-enables the buy button that OnBuySellButton turned off.
			UpdateBuySellInfo(_current);
		}
	}

	private void SellItemCallback(APIResponse r)
	{
		if (r.IsResponseSuccess())
		{
			_local.Funds = SSTools.GetDictInt("funds", r.Dict);
			int id = SSTools.GetDictInt("itemid", r.Dict);
			UpgradeProperties p = _vehicle.GetUpgrade(id);
			p.Owned = false;
			if (_current == p)
				UpdateBuySellInfo(_current);

			_local.Save(_data);

			_manager.Notification.Add("You sell your '" + p.Name + "'", true);

			UpdateFunds();
		}
		else
		{
			if (r.Error == "errNoItem")
				_manager.Notification.Add("You don't own this vehicle!", false);
			else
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
		UpdateBuySellInfo(_current);
	}

	protected override string GetActiveIAPItem()
	{
		// The selected upgrade's in-app product ID is preferred; otherwise the base sheet's choice
		// is used.
		if (_current != null && !string.IsNullOrEmpty(_current.IAPId))
			return _current.IAPId;
		return base.GetActiveIAPItem();
	}

	public override void UpdateFunds()
	{
		base.UpdateFunds();

		if (_current && _vehicle)
			UpdateBuySellInfo(_current);
	}
}
