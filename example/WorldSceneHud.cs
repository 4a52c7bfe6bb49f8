/*
 * Builds the whole driving HUD under the given parent and returns its GameMenuHelper with every
 * field filled in. Build adds controls straight to the HUD object. Each dialog comes from Dialog:
 * an inactive fading overlay that carries its UI component. The Pay and Ad helpers then give that
 * component's own methods to the buttons as click callbacks. They return the buttons' labels, so
 * each dialog's Show can rewrite the captions later. Helpers like Hidden and Scaled return what
 * they receive, so a field can be built, set up and assigned in one expression.
 */
using UnityEngine;

/// <summary>
/// The driving scene's HUD: GameMenuHelper with its buttons, labels and dialogs. Buttons that
/// appear only where they apply (Fuel, Toll, Trash, Unload, Carwash, Beam) start hidden, as do
/// the quit dialog, the dialogs (the reward screen too) and the network indicator.
/// </summary>
public static class WorldSceneHud
{
	public static GameMenuHelper Build(Transform parent)
	{
		GameObject hud = Ui.Child(parent, "HUD");
		GameMenuHelper h = hud.AddComponent<GameMenuHelper>();
		h.UIBase = hud.AddComponent<UIWidget>();

		h.Funds = Scaled(Ui.Label(hud.transform, "Funds"));
		UISlider garbage = Ui.Slider(hud.transform, "Garbage");
		// The amount label is a child of the slider, not the HUD, so it moves and hides with the
		// slider.
		h.GarbageAmount = Scaled(Ui.Label(garbage.transform, "GarbageAmount"));
		h.RouteDistance = Scaled(Ui.Label(hud.transform, "RouteDistance"));
		h.RouteDistance.gameObject.SetActive(false);
		h.Speed = Ui.Label(hud.transform, "Speed");
		h.FuelParent = Ui.Child(hud.transform, "FuelGauge");
		h.Fuel = Ui.Add<UISprite>(h.FuelParent.transform, "FuelLevel");
		h.Debug = Ui.Label(hud.transform, "Debug");
		// Starts with the "Connecting..." text but inactive, so nothing shows until it is turned
		// on.
		h.Network = Ui.Label(hud.transform, "Network", "Connecting...").gameObject;
		h.Network.SetActive(false);

		h.ExitButton = Ui.Button(hud.transform, "Exit", null, "Exit");
		h.HelpButton = Ui.Button(hud.transform, "Help", null, "Help");
		GameObject camGroup = Ui.Child(hud.transform, "CameraGroup");
		h.DriverCamera = Ui.Button(camGroup.transform, "Camera");
		h.CameraName = Ui.Label(h.DriverCamera.transform, "CameraName");
		h.Headlights = Ui.Button(hud.transform, "Headlights", null, "Lights");
		h.HeadlightBeam = Ui.Button(hud.transform, "Beam", null, "LOW");
		// WidgetHelper gets the Beam button's own label as its only widget.
		h.HeadlightBeam.gameObject.AddComponent<WidgetHelper>().Widgets = new UIWidget[] { h.HeadlightBeam.GetComponentInChildren<UILabel>() };
		h.HeadlightBeam.gameObject.SetActive(false);
		h.GPS = Ui.Button(hud.transform, "GPS", null, "GPS");
		h.MinimapBtn = Ui.Button(hud.transform, "Minimap", null, "Map");
		h.CruiseControl = Ui.Button(hud.transform, "Cruise", null, "Cruise");
		h.Wipers = Ui.Button(hud.transform, "Wipers", null, "Wipers");
		h.BeaconsBtn = Ui.Button(hud.transform, "Beacons", null, "Beacons");
		h.HandBrakeParent = Ui.Child(hud.transform, "HandBrake");
		h.ParkingBrake = Ui.Button(h.HandBrakeParent.transform, "ParkingBrake", null, "P");
		h.AdjustSeatBtn = Ui.Button(hud.transform, "AdjustSeat", null, "Seat");
		h.FuelBtn = Hidden(Ui.Button(hud.transform, "Fuel", null, "Fuel"));
		h.TollBtn = Hidden(Ui.Button(hud.transform, "Toll", null, "Toll"));
		h.TrashBtn = Hidden(Ui.Button(hud.transform, "Trash", null, "Trash"));
		h.UnloadBtn = Hidden(Ui.Button(hud.transform, "Unload", null, "Unload"));
		h.CarwashBtn = Hidden(Ui.Button(hud.transform, "Carwash", null, "Wash"));
		h.DevCompleteMission = Ui.Button(hud.transform, "DevRain", null, "Rain");

		h.QuitConfirm = Ui.Child(hud.transform, "QuitConfirm");
		Ui.Label(h.QuitConfirm.transform, "QuitText", "Return to the garage?");
		h.QuitYes = Ui.Button(h.QuitConfirm.transform, "Yes", null, "Yes");
		h.QuitNo = Ui.Button(h.QuitConfirm.transform, "No", null, "No");
		h.QuitConfirm.SetActive(false);

		h.BuyFuel = Dialog<BuyFuelUI>(hud.transform, "BuyFuelDialog");
		h.BuyFuel.AmountLbl = Ui.Label(h.BuyFuel.transform, "FuelAmount");
		// The Pay and Ad labels stay children of their buttons, because BuyFuelUI.Show and
		// CarwashUI.Show find the Ad button through GetComponentInParent on AdLbl. A label moved
		// out of its button would leave them with no button to enable.
		h.BuyFuel.PayLbl = Pay(h.BuyFuel.transform, h.BuyFuel.OnBuyFuel);
		h.BuyFuel.AdLbl = Ad(h.BuyFuel.transform, h.BuyFuel.OnAdFuel);
		Ui.Button(h.BuyFuel.transform, "Cancel", h.BuyFuel.OnCancel, "Cancel");

		h.Help = Dialog<HelpUI>(hud.transform, "HelpDialog");
		Ui.Label(h.Help.transform, "HelpText", "Call for help: the truck goes back on the road with 20 litres.");
		h.Help.PayLbl = Pay(h.Help.transform, h.Help.OnBuyMoney);
		h.Help.AdLbl = Ad(h.Help.transform, h.Help.OnBuyAds);
		Ui.Button(h.Help.transform, "Cancel", h.Help.OnBuyCancel, "Cancel");

		h.Toll = Dialog<TollUI>(hud.transform, "TollDialog");
		h.Toll.PayLbl = Pay(h.Toll.transform, h.Toll.OnBuyToll);
		h.Toll.AdLbl = Ad(h.Toll.transform, h.Toll.OnAdToll);
		Ui.Button(h.Toll.transform, "Cancel", h.Toll.OnCancel, "Cancel");

		h.Carwash = Dialog<CarwashUI>(hud.transform, "CarwashDialog");
		h.Carwash.PayLbl = Pay(h.Carwash.transform, h.Carwash.OnPayWash);
		h.Carwash.AdLbl = Ad(h.Carwash.transform, h.Carwash.OnAdWash);
		Ui.Button(h.Carwash.transform, "Cancel", h.Carwash.OnCancel, "Cancel");

		h.SimpleGPS = Dialog<SimpleGPSUI>(hud.transform, "GPSDialog");
		Ui.Button(h.SimpleGPS.transform, "ToDepot", h.SimpleGPS.OnDepot, "Garbage depot");
		Ui.Button(h.SimpleGPS.transform, "ToFuel", h.SimpleGPS.OnFuel, "Fuel station");
		Ui.Button(h.SimpleGPS.transform, "Cancel", h.SimpleGPS.OnCancel, "Cancel");

		h.AdjustSeat = Dialog<AdjustSeatUI>(hud.transform, "SeatDialog");
		h.AdjustSeat.LeftRight = Ui.Slider(h.AdjustSeat.transform, "SeatLeftRight", h.AdjustSeat.OnSliderLeftRight);
		h.AdjustSeat.UpDown = Ui.Slider(h.AdjustSeat.transform, "SeatUpDown", h.AdjustSeat.OnSliderUpDown);
		h.AdjustSeat.FwdBck = Ui.Slider(h.AdjustSeat.transform, "SeatFwdBck", h.AdjustSeat.OnSliderFwdBck);
		Ui.Button(h.AdjustSeat.transform, "Reset", h.AdjustSeat.OnReset, "Reset");
		Ui.Button(h.AdjustSeat.transform, "Continue", h.AdjustSeat.OnContinue, "Continue");

		// The end-of-job screen: nothing in the scripts shows it yet.
		h.Reward = Dialog<RewardUI>(hud.transform, "RewardDialog");
		// Every counter goes through Scroller, so each value label also gets the disabled scale
		// pop from Scaled.
		h.Reward.Reward = Scroller(h.Reward.transform, "RewardValue");
		h.Reward.Mileage = Scroller(h.Reward.transform, "MileageValue");
		h.Reward.Fuel = Scroller(h.Reward.transform, "FuelValue");
		h.Reward.Bonus = Scroller(h.Reward.transform, "BonusValue");
		h.Reward.ChallengeText = Ui.Label(h.Reward.transform, "ChallengeText", "Challenge:");
		h.Reward.Challenge = Scroller(h.Reward.transform, "ChallengeValue");
		h.Reward.AdLbl = Ad(h.Reward.transform, h.Reward.OnBonus);
		Ui.Button(h.Reward.transform, "OK", h.Reward.OnOk, "OK");
		return h;
	}

	/// <summary>
	/// A counting label (with the scale pop it plays at each step).
	/// </summary>
	static ProgressScroller Scroller(Transform parent, string name)
	{
		UILabel label = Scaled(Ui.Label(parent, name));
		ProgressScroller scroller = label.gameObject.AddComponent<ProgressScroller>();
		scroller.ActiveValue = label;
		return scroller;
	}

	/// <summary>
	/// The tween is added disabled, so nothing moves at build time. Once played, the label shrinks
	/// from 130% to its normal size over 0.3 seconds.
	/// </summary>
	static UILabel Scaled(UILabel label)
	{
		TweenScale tween = label.gameObject.AddComponent<TweenScale>();
		tween.from = new Vector3(1.3f, 1.3f, 1.3f);
		tween.to = Vector3.one;
		tween.duration = 0.3f;
		tween.enabled = false;
		return label;
	}

	/// <summary>
	/// Only the object is deactivated, and the button keeps its setup, so turning it back on shows
	/// it as built.
	/// </summary>
	static UIButton Hidden(UIButton button)
	{
		button.gameObject.SetActive(false);
		return button;
	}

	/// <summary>
	/// A dialog: hidden, its sprite fading in and out.
	/// </summary>
	static T Dialog<T>(Transform parent, string name) where T : Component
	{
		// The fade runs from 0 to 1, so PlayForward fades a dialog in and PlayReverse fades it
		// out. The dialogs' Hide methods use PlayReverse and deactivate the object when the fade
		// finishes.
		TweenAlpha tween = Ui.Overlay(parent, name, 0.3f);
		tween.from = 0f;
		tween.to = 1f;
		// The dialog is inactive before its component is added, so it stays hidden until Show
		// turns it on.
		tween.gameObject.SetActive(false);
		// T goes on the same object as the TweenAlpha, because the dialog scripts reach their fade
		// through GetComponent<TweenAlpha>() on themselves.
		return tween.gameObject.AddComponent<T>();
	}

	static UILabel Pay(Transform dialog, EventDelegate.Callback onClick)
	{
		// The true argument includes inactive objects. It is needed because the dialog is already
		// inactive here, and without it the label would not be found and null would be returned.
		return Ui.Button(dialog, "Pay", onClick, "Pay").GetComponentInChildren<UILabel>(true);
	}

	static UILabel Ad(Transform dialog, EventDelegate.Callback onClick)
	{
		return Ui.Button(dialog, "Ad", onClick, "View ad").GetComponentInChildren<UILabel>(true);
	}
}
