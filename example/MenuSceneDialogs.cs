using UnityEngine;

/// <summary>
/// The menu's dialogs: messages, add funds, the offer with its three offer buttons, buy fuel and
/// rate. Each dialog starts hidden; its script shows it.
/// </summary>
public static class MenuSceneDialogs
{
	/// <summary>
	/// The product ids of the funds packs, as IAPManager configures them; AddFundsUI reads each
	/// button's name as its product id.
	/// </summary>
	public static readonly string[] FundsProducts = { "com.jallerel.gts.5k", "com.jallerel.gts.12k", "com.jallerel.gts.30k", "com.jallerel.gts.100k" };

	public static MessageUI Message;
	public static AddFundsUI AddFunds;
	public static BuyFuelUI BuyFuel;
	public static RateUI Rate;

	public static void Build(Transform ui, MenuGameManager gm)
	{
		// Messages: the manager stays, its box shows one message at a time.
		MessageManager mm = Ui.Add<MessageManager>(ui, "Messages");
		GameObject box = Ui.Child(mm.transform, "MessageBox");
		box.SetActive(false);
		Message = box.AddComponent<MessageUI>();
		Message.Title = Ui.Label(box.transform, "MessageTitle");
		Message.Text = Ui.Label(box.transform, "MessageText");
		// MessageUI wires its own buttons.
		Message.OkBtn = Ui.Button(box.transform, "OK", null, "OK");
		Message.CancelBtn = Ui.Button(box.transform, "Cancel", null, "Cancel");
		mm.Message = Message;

		// Add funds: a button per funds pack, the ad, cancel.
		GameObject funds = Dialog(ui, "AddFundsDialog");
		AddFunds = funds.AddComponent<AddFundsUI>();
		AddFunds.BuyFundsBtn = new GameObject[FundsProducts.Length];
		for (int i = 0; i < FundsProducts.Length; i++)
			AddFunds.BuyFundsBtn[i] = Ui.Button(funds.transform, FundsProducts[i], AddFunds.BuyFunds, FundsProducts[i]).gameObject;
		AddFunds.AdsLbl = Ui.Button(funds.transform, "WatchAd", AddFunds.BuyAds, "").GetComponentInChildren<UILabel>(true);
		Ui.Button(funds.transform, "Close", AddFunds.OnBuyCancel, "Cancel");

		// The offer dialog and its buttons; the Tag is the offer type (1 funds, 2 burn, 3 wash),
		// the index the one MenuGameManager picks.
		GameObject offer = Dialog(ui, "OfferDialog");
		OfferUI offerUI = offer.AddComponent<OfferUI>();
		offerUI.Description = Ui.Label(offer.transform, "OfferText");
		Ui.Button(offer.transform, "WatchOffer", offerUI.OnOk, "Watch ad");
		Ui.Button(offer.transform, "CloseOffer", offerUI.OnCancel, "No thanks");
		gm.Offer = offerUI;

		GameObject offers = Ui.Child(ui, "Offers");
		string[] names = { "OfferFunds", "OfferBurn", "OfferWash" };
		gm.OfferBtns = new UIButton[names.Length];
		for (int i = 0; i < names.Length; i++) {
			UIButton b = Ui.Button(offers.transform, names[i], gm.OnOfferBtn, "Offer");
			MenuScene.TagOf(b, i + 1, null);
			b.gameObject.AddComponent<TweenScale>().enabled = false;
			b.gameObject.SetActive(false);
			gm.OfferBtns[i] = b;
		}

		// Buy fuel: pay, an ad, cancel.
		GameObject fuel = Dialog(ui, "BuyFuelDialog");
		BuyFuel = fuel.AddComponent<BuyFuelUI>();
		BuyFuel.AmountLbl = Ui.Label(fuel.transform, "FuelAmount");
		BuyFuel.PayLbl = Ui.Button(fuel.transform, "PayFuel", BuyFuel.OnBuyFuel, "").GetComponentInChildren<UILabel>(true);
		BuyFuel.AdLbl = Ui.Button(fuel.transform, "AdFuel", BuyFuel.OnAdFuel, "").GetComponentInChildren<UILabel>(true);
		Ui.Button(fuel.transform, "CloseFuel", BuyFuel.OnCancel, "Cancel");

		// Rate.
		GameObject rate = Dialog(ui, "RateDialog");
		Rate = rate.AddComponent<RateUI>();
		Rate.Description = Ui.Label(rate.transform, "RateText");
		Ui.Button(rate.transform, "Rate", Rate.OnOk, "Rate");
		Ui.Button(rate.transform, "Later", Rate.OnCancel, "Later");
	}

	/// <summary>
	/// A hidden dialog: a blank sprite with the alpha tween its script fades in and out.
	/// </summary>
	static GameObject Dialog(Transform ui, string name)
	{
		GameObject go = Ui.Child(ui, name);
		go.AddComponent<UISprite>();
		TweenAlpha ta = go.AddComponent<TweenAlpha>();
		ta.from = 0f;
		ta.to = 1f;
		ta.duration = 0.3f;
		ta.enabled = false;
		go.SetActive(false);
		return go;
	}
}
