/*
 * Checks the message box, notification, overlay fade and fuel dialog, each built from bare
 * GameObjects, wired by hand, then clicked and run through engine time. Child makes a named object
 * under a parent and adds one component. Button adds a label under the button, and ButtonText
 * reads that label back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ScreenTests
{
	static T Child<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	static UIButton Button(string name, Transform parent)
	{
		// ButtonText finds this label through GetComponentInChildren.
		UIButton b = Child<UIButton>(name, parent);
		Child<UILabel>(name + "Label", b.transform);
		return b;
	}

	static string ButtonText(UIButton b)
	{
		return b.GetComponentInChildren<UILabel>().text;
	}

	[Fact]
	public void MessagesWaitInTurnAndTheirButtonsRunTheirCallbacks()
	{
		Engine.Reset();
		GameObject root = new GameObject("Messages");
		MessageManager mm = root.AddComponent<MessageManager>();
		// Built inactive, so its Awake (which wires the buttons) comes after the fields are set.
		GameObject box = new GameObject("MessageBox");
		box.SetActive(false);
		box.transform.parent = root.transform;
		MessageUI ui = box.AddComponent<MessageUI>();
		ui.Title = Child<UILabel>("Title", box.transform);
		ui.Text = Child<UILabel>("Text", box.transform);
		ui.OkBtn = Button("Ok", box.transform);
		ui.CancelBtn = Button("Cancel", box.transform);
		// The manager shows messages through this box.
		mm.Message = ui;

		int yes = 0;
		int no = 0;
		// Given text alone, the message is shown with the Info title, an OK button and no cancel
		// button.
		mm.AddMessage("You need internet connection to play!");
		mm.AddMessage("You will lose your collected garbage!", "Warning!", () => yes++, "Yes", () => no++);
		// A frame lets the manager show the first queued message.
		Engine.Frame(0.1f);

		// Only the first shows: an information message with its OK button alone.
		Assert.True(box.activeSelf);
		Assert.Equal("You need internet connection to play!", ui.Text.text);
		Assert.Equal("Info", ui.Title.text);
		Assert.Equal("OK", ButtonText(ui.OkBtn));
		Assert.False(ui.CancelBtn.gameObject.activeSelf);

		// OK on the first message brings up the second at once, with the box still open.
		ui.OkBtn.Click();
		Assert.True(box.activeSelf);
		Assert.Equal("You will lose your collected garbage!", ui.Text.text);
		Assert.Equal("Warning!", ui.Title.text);
		Assert.Equal("Yes", ButtonText(ui.OkBtn));
		Assert.True(ui.CancelBtn.gameObject.activeSelf);
		// Closing a message that has no callbacks ran neither counter.
		Assert.Equal(0, yes + no);

		// Cancel runs only the cancel callback, and with the queue empty the box closes.
		ui.CancelBtn.Click();
		Assert.Equal(0, yes);
		Assert.Equal(1, no);
		Assert.False(box.activeSelf);

		// Yes runs the ok callback; a message added by a callback waits for the box to close.
		mm.AddMessage("Please check your Internet connection!", "Error", () =>
		{
			yes++;
			mm.AddMessage("Retried");
		}, "Retry");
		// Only an ok callback and its label were passed, yet the cancel button shows, unlike the
		// plain message at the start.
		Assert.True(ui.CancelBtn.gameObject.activeSelf);
		ui.OkBtn.Click();
		Assert.Equal(1, yes);
		Assert.Equal(1, no);
		// The message the callback queued comes up after the click has closed the Retry message.
		Assert.Equal("Retried", ui.Text.text);
		ui.OkBtn.Click();
		Assert.False(box.activeSelf);
	}

	[Fact]
	public void NotificationsShowInTurnAndCancelEndsTheOneShown()
	{
		Engine.Reset();
		SSNotification n = new GameObject("Notification").AddComponent<SSNotification>();
		n.Label = Child<UILabel>("Label", n.transform);
		n.ShowTime = 2f;
		Engine.Frame(0.1f);
		// The label stays hidden until a notice is added.
		Assert.False(n.Label.gameObject.activeSelf);

		// The first notice shows at once; the others wait their turn.
		n.Add("Fuel added!", true);
		n.Add("Your truck is full!", true);
		n.Add("Your truck is full!", true);
		Assert.True(n.Label.gameObject.activeSelf);
		Assert.Equal("Fuel added!", n.Label.text);
		Engine.Run(1.5f);
		Assert.Equal("Fuel added!", n.Label.text);
		Engine.Run(1f);
		// By 2.5 s the first notice, shown for 2 s, has given way to the second.
		Assert.Equal("Your truck is full!", n.Label.text);
		// The repeated unique notice was not queued: the label goes when this one ends.
		Engine.Run(2.1f);
		Assert.False(n.Label.gameObject.activeSelf);

		// These two are added with false, so both are queued.
		n.Add("Saved", false);
		n.Add("Connected to server!", false);
		n.CancelActiveMessage();
		// Cancelling hides the shown notice at once; the next one comes up on the following frame.
		Assert.False(n.Label.gameObject.activeSelf);
		Engine.Frame(0.1f);
		Assert.True(n.Label.gameObject.activeSelf);
		Assert.Equal("Connected to server!", n.Label.text);
		n.CancelActiveMessage();
		// Cancelling the last notice leaves nothing to show.
		Engine.Run(1f);
		Assert.False(n.Label.gameObject.activeSelf);
	}

	[Fact]
	public void CycleCallsBackAtBlackThenAfterTheFadeIn()
	{
		Engine.Reset();
		OverlayManager om = new GameObject("Overlay").AddComponent<OverlayManager>();
		om.Black = Child<UISprite>("Black", om.transform);
		om.Text = Child<UILabel>("Text", om.transform);
		om.FadeTime = 0.5f;
		Engine.Frame(0.1f);

		List<string> log = new List<string>();
		// With a FadeTime of 0.5 s, nothing has run at 0.3 s, the black callback has run by 0.7 s
		// with alpha 1, and the second has run by 1.3 s with alpha 0.
		om.DoCycle(() => log.Add("black " + om.Black.alpha), () => log.Add("done " + om.Black.alpha));
		Assert.True(om.IsPlaying());
		Engine.Run(0.3f);
		Assert.Empty(log);
		Engine.Run(0.4f);
		Assert.Equal(new[] { "black 1" }, log);
		Engine.Run(0.2f);
		Assert.Single(log);
		Engine.Run(0.4f);
		Assert.Equal(new[] { "black 1", "done 0" }, log);
		Assert.False(om.IsPlaying());
		// Once the cycle ends the black sprite is hidden.
		Assert.False(om.Black.gameObject.activeSelf);

		// The world starts black and fades in once ready.
		om.SetBlack();
		Assert.True(om.Black.gameObject.activeSelf);
		bool faded = false;
		// After SetBlack, DoFadeIn alone clears the black within 0.7 s and runs its callback.
		om.DoFadeIn(() => faded = true);
		Engine.Run(0.7f);
		Assert.True(faded);
		Assert.False(om.Black.gameObject.activeSelf);
	}

	[Fact]
	public void FuelDialogOffersTheFillInThousandthsAndTheAdOnlyWhenReady()
	{
		Engine.Reset();
		GameObject dlg = new GameObject("BuyFuel");
		dlg.AddComponent<UISprite>();
		// The UISprite and TweenAlpha let the dialog fade in and out.
		dlg.AddComponent<TweenAlpha>();
		BuyFuelUI ui = dlg.AddComponent<BuyFuelUI>();
		ui.AmountLbl = Child<UILabel>("Amount", dlg.transform);
		UIButton pay = Child<UIButton>("Pay", dlg.transform);
		ui.PayLbl = Child<UILabel>("PayLabel", pay.transform);
		UIButton ad = Child<UIButton>("Ad", dlg.transform);
		ui.AdLbl = Child<UILabel>("AdLabel", ad.transform);
		UIButton cancel = Button("Cancel", dlg.transform);
		pay.onClick.Add(new EventDelegate(ui.OnBuyFuel));
		ad.onClick.Add(new EventDelegate(ui.OnAdFuel));
		cancel.onClick.Add(new EventDelegate(ui.OnCancel));
		// The dialog starts inactive, so Show must bring it up.
		dlg.SetActive(false);

		// -1 marks a callback that never ran, so a refused click leaves it unchanged.
		int bought = -1;
		int watched = -1;
		int cancelled = 0;
		SSTools.CallbackArg onBuy = a => bought = (int)a;
		SSTools.CallbackArg onAd = a => watched = (int)a;
		SSTools.Callback onCancel = () => cancelled++;

		// 100 l tank holding 25.5 l at 1.185 a litre: 74.5 l for $88 (cut as the server cuts).
		ui.Show(100f, 25.5f, 1.185f, 200, false, onBuy, onAd, onCancel);
		Engine.Run(0.5f);
		Assert.True(dlg.activeSelf);
		Assert.Equal("Pay $88", ui.PayLbl.text);
		// When the ad is not ready the ad button is disabled and clicking it runs nothing.
		Assert.False(ad.isEnabled);
		ad.Click();
		Assert.Equal(-1, watched);
		pay.Click();
		// Fuel is passed in thousandths of a litre: 74.5 l becomes 74500.
		Assert.Equal(74500, bought);
		Engine.Run(1.5f);
		// After 1.5 s the dialog that closed on pay has faded out.
		Assert.False(dlg.activeSelf);

		// An ad is worth the ad value in fuel, at most the fill.
		ui.Show(100f, 25.5f, 1.185f, 200, true, onBuy, onAd, onCancel);
		Engine.Run(0.5f);
		Assert.True(ad.isEnabled);
		ad.Click();
		// 200 at 1.185 a litre buys 168.8 l, more than the 74.5 l fill, so the ad gives 74500.
		Assert.Equal(74500, watched);
		pay.Click();
		Assert.Equal(74500, bought);
		Engine.Run(1.5f);

		ui.Show(100f, 25.5f, 1.185f, 50, true, onBuy, onAd, onCancel);
		ad.Click();
		// 50 at 1.185 a litre is 42.194 l, under the fill, so 42194.
		Assert.Equal(42194, watched);

		ui.Show(100f, 99f, 1.185f, 50, true, onBuy, onAd, onCancel);
		cancel.Click();
		Assert.Equal(1, cancelled);
		// Cancel runs only its callback; bought keeps its value from before.
		Assert.Equal(74500, bought);
	}
}
