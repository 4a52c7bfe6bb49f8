using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// The IAP shop: lists the store's products with their titles and prices, centres DefaultItem and
/// buys the centred product through the store. Back returns to the sheet that opened the shop.
/// </summary>
public class ShopSheet : GTSMenuSheet
{
	public GameObject MenuItemPrefab;
	public UIGrid Grid;
	public UICenterOnChild CoC;
	public UIButton BuyBtn;
	public Color CenteredColor;
	public Color DefaultColor;
	public UILabel ItemPrice;

	private bool _init = false;
	private Transform _initialCenterOn;
	private string _defaultItem;
	private Product _current;

	/// <summary>
	/// Product id centred when the shop opens; the first product when no product has this id.
	/// </summary>
	public string DefaultItem
	{
		get { return _defaultItem; }
		set { _defaultItem = value; }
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

			if (_initialCenterOn != null)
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

		_current = null;
		_initialCenterOn = null;
		ItemPrice.text = string.Empty;

		// Products are known only once the store has initialised.
		Product[] products = IAPManager.Instance.Ready ? IAPManager.Instance.AllProducts : new Product[0];
		foreach (Product prod in products)
		{
			GameObject g = NGUITools.AddChild(Grid.gameObject, MenuItemPrefab);
			UILabel l = g.GetComponentInChildren<UILabel>();

			// The store title is cut at its first '(' as AddFundsUI does, e.g. "1000 Coins (Game)".
			string title = prod.metadata.localizedTitle;
			int paren = title.IndexOf('(');
			if (paren > 0)
			{
				title = title.Substring(0, paren);
			}
			l.text = title;

			Tag tag = g.GetComponent<Tag>();
			tag.StringValue = prod.definition.id;
			tag.ObjectValue = prod;

			// The first product is centred unless DefaultItem is found.
			if (_initialCenterOn == null || prod.definition.id == _defaultItem)
			{
				_initialCenterOn = g.transform;
			}
		}

		BuyBtn.isEnabled = false;

		_init = true;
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

		_current = tag.ObjectValue as Product;
		ItemPrice.text = Globals.BillerReady ? _current.metadata.localizedPriceString : "???";
		BuyBtn.isEnabled = true;
	}

	public void OnBuyButton()
	{
		if (_current == null)
			return;

		DoBuyIAP(_current.definition.id);
	}
}
