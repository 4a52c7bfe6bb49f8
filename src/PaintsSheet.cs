using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Paint shop: lists the active vehicle's paints; centring an owned paint makes it the vehicle's
/// paint and applies it to the vehicle shown; others are bought by funds or IAP.
/// </summary>
public class PaintsSheet : GTSMenuSheet
{
	public GameObject MenuItemPrefab;
	public UIGrid Grid;
	public UICenterOnChild CoC;
	public UIButton BuySellBtn;
	public Color CenteredColor;
	public Color DefaultColor;
	public UILabel ItemPrice;

	private bool _init = false;
	private Transform _initialCenterOn;

	private PaintProperties _current;
	private VehicleProperties _vehicle;
	private VehicleInputManager _vim;

	/// <summary>
	/// Assigning a different input manager drops the current paint so the next fade-in starts from
	/// the vehicle's own paint.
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
		base.Awake();

		CoC.onFinished += OnCenterFinished;
	}

	protected override void Update()
	{
		base.Update();

		// Layout and centring wait one frame after the list is rebuilt, so the new children are
		// positioned first.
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
			DestroyImmediate(t.gameObject);
		}

		if (_current == null)
		{
			_current = GetPaint(_vehicle.ActivePaint);
		}

		List<PaintProperties> toCreate = new List<PaintProperties>(_vehicle.Paints);
		// Ordered by unlock value, then price, then name, as the wheels are.
		toCreate.Sort((PaintProperties x, PaintProperties y) =>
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

		foreach (PaintProperties v in toCreate)
		{
			GameObject g = NGUITools.AddChild(Grid.gameObject, MenuItemPrefab);
			UILabel l = g.GetComponentInChildren<UILabel>();
			l.text = v.Name;

			Tag tag = g.GetComponent<Tag>();
			tag.ObjectValue = v;

			if (_initialCenterOn == null || (_current != null && _current.ID == v.ID))
			{
				_initialCenterOn = g.transform;
			}
		}

		BuySellBtn.isEnabled = toCreate.Count > 0;

		_init = true;
	}

	public override void ActivateSheet()
	{
		base.ActivateSheet();

		_vehicle = _data.GetVehicle(_local.VehicleID);
		_initialCenterOn = null;
	}

	public override void DeactivateSheet()
	{
		base.DeactivateSheet();

		if (_data != null)
			_local.Save(_data);
	}

	private PaintProperties GetPaint(int id)
	{
		foreach (PaintProperties p in _vehicle.Paints)
		{
			if (p.ID == id)
				return p;
		}
		return null;
	}

	private void OnCenterFinished()
	{
		GameObject g = CoC.centeredObject;
		if (g == null)
			return;

		Tag tag = g.GetComponent<Tag>();
		if (tag == null)
			return;

		for (int it = 0; it < Grid.transform.childCount; ++it)
		{
			Transform tr = Grid.transform.GetChild(it);

			UILabel l = tr.GetComponentInChildren<UILabel>();
			l.color = DefaultColor;
		}

		UILabel label = g.GetComponentInChildren<UILabel>();
		label.color = CenteredColor;

		PaintProperties p = tag.ObjectValue as PaintProperties;
		_current = p;
		UpdateBuySellInfo(p);
	}

	private void UpdateBuySellInfo(PaintProperties p)
	{
		// True when the paint cannot be bought with funds: locked, too expensive, or IAP-only
		// (negative price).
		bool locked = p.UnlockValue > _vehicle.Containers || p.Price > _local.Funds || p.Price < 0;

		UILabel label = BuySellBtn.GetComponentInChildren<UILabel>();

		if (p.Owned)
		{
			// Centring an owned paint makes it the vehicle's paint and shows it on the vehicle.
			_vehicle.ActivePaint = p.ID;
			_vim.SetProperties(_vehicle, false);
			label.text = "Owned";
			label.color = DefaultColor;
			ItemPrice.text = string.Empty;
		}
		else
		{
			label.text = "Buy";
			label.color = Color.green;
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
			else if (p.Price < 0 && !string.IsNullOrEmpty(p.IAPId))
			{
				UnityEngine.Purchasing.Product product = IAPManager.Instance.GetProduct(p.IAPId);
				((UILabel)wh.Widgets[0]).text = product != null ? product.metadata.localizedDescription : string.Empty;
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
	}

	public void OnBuySellButton()
	{
		// Disabled until a reply calls UpdateBuySellInfo, preventing duplicate buy requests.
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
			PaintProperties p = GetPaint(id);
			p.Owned = true;

			// The paint is applied only if the player is still centred on it when the reply
			// arrives.
			if (_current == p)
			{
				UpdateBuySellInfo(p);
				_local.Save(_data);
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
		if (_current != null && !string.IsNullOrEmpty(_current.IAPId))
		{
			return _current.IAPId;
		}

		return base.GetActiveIAPItem();
	}

	public override void UpdateFunds()
	{
		base.UpdateFunds();
		// Skips the refresh until both a paint and a vehicle are set.
		if (_current != null && _vehicle != null)
		{
			UpdateBuySellInfo(_current);
		}
	}
}
