/*
 * Lists every vehicle in a scroll grid; the centred entry is the one shown in the garage and
 * offered for buying or selling. OnFadeInStarted rebuilds the grid and marks the item to centre
 * on. Update performs the centring on a later frame. The centring callback highlights the item,
 * spawns the vehicle, refreshes the buy panel and sets _current. Buy and sell requests go to the
 * server, and their callbacks apply the returned funds and ownership and save the profile.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehiclesSheet : GTSMenuSheet
{
	public GameObject	VehicleMenuItemPrefab;
	public UIGrid		Grid;
	public UICenterOnChild	CoC;
	public UILabel		ItemPrice;
	public UIButton		BuySellBtn;
	public Color		CenteredColor;
	public Color		DefaultColor;

	public GarageSheet	Garage;

	/// <summary>
	/// Set when the grid has been rebuilt; the next Update lays the grid out and centres on
	/// _initialCenterOn once.
	/// </summary>
	private bool		_init;
	private Transform	_initialCenterOn;
	private VehicleProperties	_current;

	protected override void Awake()
	{
		base.Awake();
		CoC.onFinished += OnCenterFinished;
	}

	protected override void Update()
	{
		base.Update();
		if (_init)
		{
			_init = false;

			// Anchors and grid layout are updated first so that centring uses the new item
			// positions.
			UIPanel panel = NGUITools.FindInParents<UIPanel>(Grid.gameObject);
			panel.UpdateAnchors();
			Grid.Reposition();
			CoC.CenterOn(_initialCenterOn);
		}
	}

	public void OnChangeVehicle()
	{
	}

	public override void OnFadeInStarted()
	{
		base.OnFadeInStarted();

		// _current is kept between visits, so returning to the sheet shows the last centred
		// vehicle.
		if (_current == null)
			_current = _data.GetVehicle(_local.VehicleID);

		List<Transform> childs = Grid.GetChildList();
		// DestroyImmediate removes the old items at once, so they are gone before the new ones are
		// laid out.
		foreach (Transform t in childs)
			GameObject.DestroyImmediate(t.gameObject);
		foreach (VehicleProperties v in _data.Vehicles)
		{
			GameObject item = NGUITools.AddChild(Grid.gameObject, VehicleMenuItemPrefab);
			UILabel label = item.GetComponentInChildren<UILabel>();
			label.text = v.Name;
			item.GetComponent<Tag>().ObjectValue = v;
			if (_current.ID == v.ID)
				_initialCenterOn = item.transform;
		}
		_init = true;
	}

	public override void DeactivateSheet()
	{
		base.DeactivateSheet();
		if (_data)
			_local.Save(_data);
	}

	private void OnCenterFinished()
	{
		GameObject go = CoC.centeredObject;
		if (go == null)
			return;
		Tag t = go.GetComponent<Tag>();
		if (t == null)
			return;

		// Every label is reset before the centred one is tinted, so only one item stays
		// highlighted.
		for (int i = 0; i < Grid.transform.childCount; i++)
		{
			Transform child = Grid.transform.GetChild(i);
			child.GetComponentInChildren<UILabel>().color = DefaultColor;
		}

		UILabel label = go.GetComponentInChildren<UILabel>();
		label.color = CenteredColor;

		VehicleProperties vp = t.ObjectValue as VehicleProperties;
		Garage.SpawnVehicle(vp.ID);
		UpdateBuySellInfo(vp);
		_current = vp;
	}

	private void UpdateBuySellInfo(VehicleProperties vp)
	{
		// Unlike upgrades, the container requirement here is checked against the profile's
		// containers.
		bool locked = vp.UnlockValue > _local.Containers || vp.Price > _local.Funds || vp.Price < 0;

		UILabel label = BuySellBtn.GetComponentInChildren<UILabel>();
		if (vp.Owned)
		{
			// Centring an owned vehicle makes it the active vehicle; DeactivateSheet saves this
			// choice.
			_local.VehicleID = vp.ID;
			label.text = "Owned";
			ItemPrice.text = string.Empty;
			label.color = DefaultColor;
		}
		else
		{
			label.text = "Buy";
			label.color = Color.green;
			if (vp.Price > 0)
				ItemPrice.text = "$" + vp.Price.ToString();
			else
				ItemPrice.text = string.Empty;

			WidgetHelper wh = Locked.GetComponent<WidgetHelper>();

			// Only the first failing reason is shown. For example, UnlockValue 10 with 7
			// containers and price 300 gives "3 containers, $300".
			if (vp.UnlockValue > _local.Containers)
				(wh.Widgets[0] as UILabel).text = (vp.UnlockValue - _local.Containers).ToString() + " containers, $" + vp.Price;
			else if (vp.Price > _local.Funds)
				(wh.Widgets[0] as UILabel).text = "$" + (vp.Price - _local.Funds).ToString() + " needed";
			else if (vp.Price < 0)
			{
				if (!string.IsNullOrEmpty(vp.IAPId))
				{
					UnityEngine.Purchasing.Product p = IAPManager.Instance.GetProduct(vp.IAPId);
					(wh.Widgets[0] as UILabel).text = p.metadata.localizedDescription;
				}
				else
					(wh.Widgets[0] as UILabel).text = string.Empty;
			}
			else
				(wh.Widgets[0] as UILabel).text = string.Empty;
		}

		BuyIAP.SetActive(!string.IsNullOrEmpty(vp.IAPId) && vp.Owned == false);
		Locked.SetActive(locked && vp.Owned == false);
		// The button is enabled only for a vehicle that is neither owned nor locked.
		BuySellBtn.isEnabled = !vp.Owned && !locked;
		BuySellBtn.UpdateColor(true);
	}

	public void OnBuySellButton()
	{
		// Sends /sellvehicle/ for an owned vehicle and /buyvehicle/ otherwise, both with the
		// vehicle ID and the active profile ID.
		if (_current.Owned)
		{
			Dictionary<string, object> pars = new Dictionary<string, object>();
			pars.Add("itemid", _current.ID);
			pars.Add("id", _local.ActiveProfile.ID);

			_api.SendRequest("/sellvehicle/", pars, SellVehicleCallback, null);
		}
		else
		{
			BuySellBtn.isEnabled = false;

			Dictionary<string, object> pars = new Dictionary<string, object>();
			pars.Add("itemid", _current.ID);
			pars.Add("id", _local.ActiveProfile.ID);

			_api.SendRequest("/buyvehicle/", pars, BuyVehicleCallback, null);
		}
	}

	private void BuyVehicleCallback(APIResponse r)
	{
		if (r.IsResponseSuccess())
		{
			// A bought vehicle starts with a full tank, and buying the vehicle with ID 6 also sets
			// the "gazoon" achievement.
			_local.Funds = SSTools.GetDictInt("funds", r.Dict);
			int id = SSTools.GetDictInt("itemid", r.Dict);
			VehicleProperties p = _data.GetVehicle(id);
			p.Owned = true;
			p.Fuel = p.GetTankCapacity();
			if (p.ID == 6 && p.Owned == true)
				AchievementManager.Instance.SetProgress("gazoon", true);
			// Only a vehicle that is still centred becomes the active vehicle and is saved here.
			if (_current == p)
			{
				_local.VehicleID = _current.ID;
				_local.Save(_data);
				UpdateBuySellInfo(_current);
			}

			_manager.Notification.Add("You bought '" + p.Name + "'", true);

			UpdateFunds();
		}
		else
		{
			if (r.Error == "errNoFunds")
				_manager.Notification.Add("Not enough funds!", false);
			else
				_manager.Notification.Add("Transaction failed, please try again later!", false);
			UpdateBuySellInfo(_current);
		}
	}

	private void SellVehicleCallback(APIResponse r)
	{
		if (r.IsResponseSuccess())
		{
			_local.Funds = SSTools.GetDictInt("funds", r.Dict);
			int id = SSTools.GetDictInt("itemid", r.Dict);
			VehicleProperties p = _data.GetVehicle(id);
			p.Owned = false;
			// Selling the selected vehicle makes the first owned vehicle in list order active, or
			// -1 if none remain.
			if (_current == p)
			{
				_local.VehicleID = -1;
				foreach (VehicleProperties pr in _data.Vehicles)
				{
					if (pr.Owned)
					{
						_local.VehicleID = pr.ID;
						break;
					}
				}
				UpdateBuySellInfo(_current);
			}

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
		// Unlike the upgrade sheet, the panel is refreshed only after a successful purchase.
		if (r.IsResponseSuccess())
			UpdateBuySellInfo(_current);
	}

	public override void OnPrevButton()
	{
		// Clearing the selection makes the next fade-in start from the active vehicle ID.
		_current = null;
		base.OnPrevButton();
	}

	protected override string GetActiveIAPItem()
	{
		if (_current != null && !string.IsNullOrEmpty(_current.IAPId))
			return _current.IAPId;
		return base.GetActiveIAPItem();
	}

	public override void UpdateFunds()
	{
		base.UpdateFunds();

		// Skips the refresh until a vehicle has been selected.
		if (_current)
			UpdateBuySellInfo(_current);
	}
}
