/*
 * Drives the menu scene through the shared TestGame, Host and Engine helpers and checks what the
 * player sees, what is saved and which server requests go out. Each fact first calls
 * TestGame.Start or TestGame.Fresh, passing true where a later start on the same device must find
 * the earlier save. It then clicks controls by name, often with a number of seconds for the game
 * to run, and asserts. Screen text is read line by line through Shown, labels through
 * TestGame.Label, and request paths through the log TestGame.Requests returns for an action.
 * Console output and the installed-app list are shared, so Printed and the partner-app fact
 * restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using SSToolsNative;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The menu's jobs (M2, M3, M12 to M21) through the scenes as the start joins them.
/// </summary>
[Collection("engine")]
public class MenuTests
{
	/// <summary>
	/// What the game prints (addresses and store pages it opens) while the action runs.
	/// </summary>
	static string Printed(Action action)
	{
		// Swaps Console.Out for a StringWriter so everything the game writes while the action runs
		// is captured.
		TextWriter output = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try {
			action();
		} finally {
			// Restored in finally so an assertion that throws inside the action does not leave
			// later facts writing into a discarded buffer.
			Console.SetOut(output);
		}
		return printed.ToString();
	}

	static bool Shown(string line)
	{
		// The trailing newline makes the match cover a whole line's end, so "button Buy" does not
		// match a line reading "button Buy (disabled)".
		return Host.Screen().Contains(line + Environment.NewLine);
	}

	static CameraPathAnimator Path(string name)
	{
		return GameObject.Find(name).GetComponent<CameraPathAnimator>();
	}

	[Fact]
	public void M2_AFirstStartRegistersAndIntroducesALaterStartLoadsTheSave()
	{
		TestGame.Fresh();
		// With no save on the device the log must hold both the registration request (/save/) and
		// /introduce/; the new profile is marked saved with ID 0 and the server's token and
		// prices.
		string log = TestGame.Requests(TestGame.ToMenu);
		Assert.Contains("/save/", log);
		Assert.Contains("/introduce/", log);
		Assert.True(TestGame.Local.ActiveProfile.Saved);
		Assert.Equal(0, TestGame.Local.ActiveProfile.ID);
		Assert.Equal("token", TestGame.Local.Token);
		Assert.Equal(1.185f, TestGame.Local.FuelPrice, 3);
		Assert.Equal(200, TestGame.Local.AdValue);
		Assert.True(Shown("label  Funds: $500"));
		Assert.True(Shown("label  FuelLevel: 100%"));
		Assert.True(Shown("label  Version: " + Globals.VERSION));
		Assert.True(Shown("label  BonusValue: +0%"));
		Assert.False(Shown("button Rate"));

		// Five containers on the server by the next start: the save is loaded, not registered
		// again, and the rate prompt offers five ad values.
		APIManager.Instance.Containers = 5;
		// The local save is written before Fresh(true) so the next start finds it on the device
		// and skips registering.
		TestGame.Local.Save(TestGame.Data);
		TestGame.Fresh(true);
		log = TestGame.Requests(TestGame.ToMenu);
		Assert.DoesNotContain("/save/", log);
		Assert.Contains("/introduce/", log);
		Assert.Equal(5, TestGame.Local.Containers);
		// The rate offer is five containers times the ad value of 200, so $1000; taking it gives
		// 500 + 1000 = 1500 and hides the Rate button.
		Assert.Contains("$1000", TestGame.Label("RateText"));
		TestGame.Click("Rate");
		Assert.True(TestGame.Local.Rated);
		Assert.Equal(1500, TestGame.Local.Funds);
		Assert.False(Shown("button Rate"));
	}

	[Fact]
	public void M3_SheetsFadeAlongTheirCameraPathsAndEscapeGoesBack()
	{
		TestGame.Start();
		TweenAlpha overlay = GameObject.Find("Overlay").GetComponent<TweenAlpha>();
		// The 0.5 s run stops mid fade, so both the overlay tween and the old sheet's Start button
		// are still present.
		TestGame.Click("Depot", 0.5f);
		// Half way through the fade out: the welcome sheet still shows under the darkening overlay.
		Assert.True(overlay.enabled);
		Assert.True(Shown("button Start"));
		Engine.Run(2f);
		Assert.False(Shown("button Start"));
		Assert.True(Shown("button Buy (disabled)"));
		// The precision argument compares to two decimals; 2 is the end of the depot path after
		// the fade completes.
		Assert.Equal(2f, Path("DepotPath").animationTime, 2);

		// Escape: back along the reversed path.
		Host.Key(KeyCode.Escape);
		Engine.Run(2.5f);
		Assert.Same(MenuGameManager.Instance.WelcomeSheet, MenuGameManager.Instance.SheetManager.ActiveSheet);
		// Going back plays the path reversed, so its time returns to 0.
		Assert.Equal(0f, Path("DepotPath").animationTime, 2);

		// Next leads to the garage along its path; Prev returns.
		TestGame.Click("Next", 2.5f);
		Assert.Same(MenuGameManager.Instance.GarageSheet, MenuGameManager.Instance.SheetManager.ActiveSheet);
		Assert.Equal(2f, Path("GaragePath").animationTime, 2);
		TestGame.Click("Prev", 2.5f);
		Assert.True(Shown("button Start"));

		// Escape on the welcome sheet leads to the exit sheet.
		Host.Key(KeyCode.Escape);
		Engine.Run(1.5f);
		Assert.True(Shown("label  ExitText: See you soon!"));
	}

	[Fact]
	public void ASecondSheetAskedForDuringAFadeIsRefused()
	{
		TestGame.Start();
		// Options is clicked only 0.1 s into the depot fade; the request is dropped, and after 3 s
		// the depot sheet is still the active one.
		TestGame.Click("Depot", 0.1f);
		TestGame.Click("Options", 3f);
		Assert.IsType<DepotSheet>(MenuGameManager.Instance.SheetManager.ActiveSheet);
	}

	[Fact]
	public void M12_AFurnaceModIsBoughtShownOnTheDepotAndThePlantBurnsForFunds()
	{
		TestGame.Start();
		TestGame.Click("Depot", 2.5f);
		TestGame.Click("Mod542");
		Assert.Equal("Second Furnace", TestGame.Label("ModName"));
		Assert.Equal("$450", TestGame.Label("ItemPrice"));
		GameObject depot = GameObject.Find("Depot");
		// Furnace2 is hidden until the mod is bought; afterwards it shows and the separator hides.
		// Funds go from 500 to 500 - 450 = 50.
		Assert.False(SSTools.FindChildTransform("Furnace2", depot.transform, true).gameObject.activeSelf);
		TestGame.Click("Buy");
		Assert.True(TestGame.Local.IsItem(Prefabs.SecondFurnace));
		Assert.Equal(50, TestGame.Local.Funds);
		Assert.True(SSTools.FindChildTransform("Furnace2", depot.transform, true).gameObject.activeSelf);
		Assert.False(SSTools.FindChildTransform("FurnaceSeparator", depot.transform, true).gameObject.activeSelf);
		Assert.True(TestGame.Notified("You bought 'Second Furnace'"));

		// Garbage delivered 100 s ago: two furnaces burn 2 x 1.6 kg a second (320 kg), paid at
		// (1 + 0.5) x 1.2 a kg; a second more may pass on the clock while the test runs.
		Dictionary<string, object> plant = new Dictionary<string, object>();
		// Trace: 100 s at 2 x 1.6 kg/s burns 320 kg, leaving 680 of 1000; 320 kg x 1.8 pays 576.
		// Each extra second burns 3.2 kg more, so the 670 and 595 bounds leave room for about
		// three seconds.
		plant.Add("Time", SSTools.Seconds() - 100);
		plant.Add("Amount", 1000.0);
		ProcessingPlant.Instance.Deserialize(plant);
		Engine.Run(2.5f);
		int amount = ProcessingPlant.Instance.Amount;
		Assert.InRange(amount, 670, 680);
		Assert.InRange(TestGame.Local.Funds, 50 + 575, 50 + 595);
		// The depot label shows the plant's remaining amount, and the funds label follows the
		// credited total.
		Assert.Equal(amount.ToString(), TestGame.Label("DepotAmount"));
		Assert.Equal("$" + TestGame.Local.Funds, TestGame.Label("Funds"));
		// The grapples work while there is garbage.
		Assert.True(GameObject.Find("GrappleA").GetComponent<Animator>().GetBool("Operate"));
	}

	[Fact]
	public void AFanIsLockedUntilTheFurnaceItDependsOnIsOwned()
	{
		TestGame.Start();
		// Funds are raised on both the server mock and the local save, so the only lock left on
		// Mod546 is the furnace it depends on.
		APIManager.Instance.Funds = 5000;
		TestGame.Local.Funds = 5000;
		TestGame.Click("Depot", 2.5f);
		TestGame.Click("Mod546");
		Assert.True(Shown("button Buy (disabled)"));
		// The locked fan shows a Padlock sprite; once Mod542 is bought the same slot shows its own
		// Fan4 sprite and Buy is enabled.
		Assert.Equal("Padlock", GameObject.Find("Mod546").GetComponent<UISprite>().spriteName);
		TestGame.Click("Mod542");
		TestGame.Click("Buy");
		TestGame.Click("Mod546");
		Assert.True(Shown("button Buy"));
		Assert.Equal("Fan4", GameObject.Find("Mod546").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void M13_AnAdGivesFundsAPurchaseEndsUnpaidAndADeliveredOneIsCredited()
	{
		TestGame.Start();
		TestGame.Click("AddFunds");
		Assert.True(Shown("label  Label: View ad to receive $200!"));
		// Watching the ad sends /ad/ and adds the ad value: 500 + 200 = 700, which Start(true)
		// then finds in the save.
		string log = TestGame.Requests(() => TestGame.Click("WatchAd"));
		Assert.Contains("/ad/", log);
		Assert.Equal(700, TestGame.Local.Funds);
		Assert.True(TestGame.Notified("200 added!"));
		// They are kept in the save.
		TestGame.Start(true);
		Assert.Equal(700, TestGame.Local.Funds);

		// The shop lists the store's products; buying one is declined by the store.
		TestGame.Click("Shop", 2f);
		Assert.True(Shown("label  Item: com.jallerel.gts.5k"));
		// The store declines, so funds stay at 700.
		TestGame.Click("Buy");
		Assert.Equal(700, TestGame.Local.Funds);

		// A purchase whose receipt passed: credited by the server, completed with the store.
		TestGame.Local.AddPurchase(IAPManager.Instance.GetProduct("com.jallerel.gts.5k"));
		log = TestGame.Requests(() => Engine.Run(0.5f));
		Assert.Contains("/iap/", log);
		Assert.Equal(5700, TestGame.Local.Funds);
		Assert.Null(TestGame.Local.GetPurchase());
		Assert.True(TestGame.Notified("Thank you!\nPurchase Successful!"));
	}

	[Fact]
	public void TheOfferwallIsReadyOnceInitialisedAndReportsItsEnd()
	{
		// Reset first so readiness depends only on this Initialize; ended is checked without
		// running the engine, so the end callback here runs inside ShowWall.
		IronSource.ResetForTests();
		IronSourceAd ad = new IronSourceAd();
		ad.Initialize("player");
		Assert.True(ad.IsWallReady());
		bool ended = false;
		ad.ShowWall(credits => ended = true);
		Assert.True(ended);
	}

	[Fact]
	public void M14_AnOfferAdGivesFunds()
	{
		TestGame.Start();
		// A clean truck and an empty plant leave only the funds offer.
		TestGame.Data.GetVehicle(TestGame.Local.VehicleID).Dirt = 1f;
		// Eight seconds lets the first offer appear before it is clicked.
		Engine.Run(8f);
		TestGame.Click("OfferFunds");
		Assert.Contains("$200", TestGame.Label("OfferText"));
		// Watching sends /offer/, adds 200 (500 to 700) and hides the offer button.
		string log = TestGame.Requests(() => TestGame.Click("WatchOffer"));
		Assert.Contains("/offer/", log);
		Assert.Equal(700, TestGame.Local.Funds);
		Assert.False(Shown("button OfferFunds"));

		// One watched after its button timed out: offers go on.
		for (int i = 0; i < 250 && !Shown("button OfferFunds"); i++)
			Engine.Run(0.5f);
		TestGame.Click("OfferFunds");
		// Up to 35 s for the offer button to time out, so WatchOffer is pressed after the offer
		// has gone.
		for (int i = 0; i < 70 && Shown("button OfferFunds"); i++)
			Engine.Run(0.5f);
		TestGame.Click("WatchOffer");
		for (int i = 0; i < 250 && !Shown("button OfferFunds"); i++)
			Engine.Run(0.5f);
		Assert.True(Shown("button OfferFunds"));
	}

	[Fact]
	public void AnIgnoredOfferMakesWayForTheNext()
	{
		TestGame.Start();
		TestGame.Data.GetVehicle(TestGame.Local.VehicleID).Dirt = 1f;
		Engine.Run(8f);
		Assert.True(Shown("button OfferFunds"));
		// Unanswered, it is hidden within 30 s; the next comes within 40 s more.
		for (int i = 0; i < 70 && Shown("button OfferFunds"); i++)
			Engine.Run(0.5f);
		Assert.False(Shown("button OfferFunds"));
		bool next = false;
		for (int i = 0; i < 90 && !next; i++) {
			Engine.Run(0.5f);
			next = Shown("button OfferFunds");
		}
		Assert.True(next);
	}

	[Fact]
	public void M15_FuelIsBoughtWithFundsOrAnAd()
	{
		TestGame.Start();
		VehicleProperties vp = TestGame.Data.GetVehicle(TestGame.Local.VehicleID);
		float tank = vp.GetTankCapacity();
		// Leaving the tank 100 litres short gives "Fill up 100 litres"; at 1.185 a litre that is
		// 118.5, charged as 118, so funds end at 382.
		vp.Fuel = tank - 100f;
		TestGame.Click("Fuel");
		Assert.Equal("Fill up 100 litres", TestGame.Label("FuelAmount"));
		string log = TestGame.Requests(() => TestGame.Click("PayFuel"));
		Assert.Contains("/buyfuel/", log);
		Assert.Equal(500 - 118, TestGame.Local.Funds);
		Assert.Equal(tank, vp.Fuel, 2);
		Assert.Equal("100%", TestGame.Label("FuelLevel"));

		// The ad gives what the ad value buys: 200 / 1.185 litres.
		vp.Fuel = 0f;
		TestGame.Click("Fuel");
		TestGame.Click("AdFuel");
		Assert.Equal(500 - 118, TestGame.Local.Funds);
		// The ad buys 200 / 1.185 = 168.776 litres, capped by Math.Min at the tank size, and costs
		// no funds.
		Assert.Equal(Math.Min(tank, 168.776f), vp.Fuel, 2);
	}

	[Fact]
	public void FuelBeyondTheFundsIsRefused()
	{
		TestGame.Start();
		VehicleProperties vp = TestGame.Data.GetVehicle(TestGame.Local.VehicleID);
		// With 10 in funds an empty tank cannot be paid for, so the fuel stays at 0 and a notice
		// is shown.
		vp.Fuel = 0f;
		APIManager.Instance.Funds = 10;
		TestGame.Click("Fuel");
		TestGame.Click("PayFuel");
		Assert.Equal(0f, vp.Fuel);
		Assert.True(TestGame.Notified("Not enough money!"));
	}

	[Fact]
	public void M16_OptionsAreSavedOnLeavingAndTheCloudSaveCanBeDeleted()
	{
		TestGame.Start();
		TestGame.Click("Options", 2f);
		// The slider at 0.75 reads 150.00% and is stored as 1.5, as the restart below shows.
		Assert.True(Host.Slide("Sensitivity", 0.75f));
		Assert.Equal("150.00%", TestGame.Label("SensitivityValue"));
		TestGame.Click("DayNight");
		Assert.True(TestGame.Notified("Always day"));
		TestGame.Click("Rain");
		Assert.Equal("Clouds_Button", GameObject.Find("Rain").GetComponent<UIButton>().normalSprite);
		Assert.Contains("OpenURL: " + Globals.PRIVACY_URL, Printed(() => TestGame.Click("Privacy")));
		// Options are saved when the sheet is left, so Prev must come before the restart that
		// reads them back.
		TestGame.Click("Prev", 2f);

		TestGame.Start(true);
		Assert.Equal(1.5f, TestGame.Local.SSensitivity);
		Assert.Equal(1, TestGame.Local.DayNightType);
		Assert.Equal(1, TestGame.Local.RainMode);

		TestGame.Click("Options", 2f);
		TestGame.Click("DeleteCloud");
		Assert.Equal("Delete your local and cloud save game?", TestGame.Label("MessageText"));
		// Confirming removes the "save" key from PlayerPrefs and asks the application to quit.
		TestGame.Click("OK", 3f);
		Assert.False(PlayerPrefs.HasKey("save"));
		Assert.True(Application.QuitRequested);
	}

	[Fact]
	public void M17_TheFirstStartOpensTheControlsThenTheWorldLoads()
	{
		TestGame.Start();
		// A first Start writes the save (/putsave/) and opens the controls sheet with Automatic
		// checked.
		string log = TestGame.Requests(() => TestGame.Click("Start", 2.5f));
		Assert.Contains("/putsave/", log);
		Assert.IsType<ControlsSheet>(MenuGameManager.Instance.SheetManager.ActiveSheet);
		Assert.True(Shown("toggle Automatic [x]"));
		TestGame.Click("Manual");
		Assert.Equal(GearboxType.eManual, TestGame.Local.Gearbox);
		Assert.Equal("Manual gearbox", TestGame.Label("GearboxText"));
		Assert.True(Shown("toggle Automatic [ ]"));

		Host.Click("Play");
		// Frames are stepped until the LevelLoader scene is active, with 150 frames as a cap so a
		// missing load cannot hang the run.
		for (int i = 0; i < 150 && !string.Equals(SceneManager.GetActiveScene().name, "LevelLoader", StringComparison.OrdinalIgnoreCase); i++)
			Engine.Frame(Host.FrameTime);
		Assert.Equal("levelloader", SceneManager.GetActiveScene().name.ToLowerInvariant());
		Assert.Equal("IW_World", Globals.NextLevelName);

		// The choice was saved; with containers, Start goes straight to the world.
		TestGame.Start(true);
		Assert.Equal(GearboxType.eManual, TestGame.Local.Gearbox);
		// With at least one container, Start skips the controls sheet and goes straight to the
		// level-loading sheet.
		TestGame.Local.Containers = 1;
		Host.Click("Start");
		Assert.Equal("IW_World", Globals.NextLevelName);
		Assert.IsType<LoadLevelSheet>(MenuGameManager.Instance.SheetManager.ActiveSheet);
	}

	[Fact]
	public void M18_InstalledPartnerAppsGiveABonusAndTheOthersTheirStorePage()
	{
		TestGame.Fresh();
		// Marks one partner app as installed; the finally block clears the list so other facts in
		// the collection see no installed apps.
		StaticInterop.SetInstalledApps("com.jallerel.eas");
		try {
			TestGame.ToMenu();
			// One installed partner app gives a 0.05 bonus, shown as +5%.
			Assert.Equal(0.05f, TestGame.Local.Bonus, 3);
			Assert.Equal("+5%", TestGame.Label("BonusValue"));
			TestGame.Click("Bonus", 2.5f);
			Assert.Equal("+5%", TestGame.Label("GameEASBonus"));
			Assert.Equal("install", TestGame.Label("GameCTSBonus"));
			Assert.Contains("market://details?id=com.jallerel.cts", Printed(() => TestGame.Click("GameCTS")));
			// The uninstalled app opens its store page; the installed one prints nothing.
			Assert.Equal("", Printed(() => TestGame.Click("GameEAS")));
		} finally {
			StaticInterop.SetInstalledApps();
		}
	}

	[Fact]
	public void M19_TheExitSheetFadesTheSoundAndQuits()
	{
		TestGame.Start();
		AudioSource music = MenuGameManager.Instance.GetComponent<AudioSource>();
		AudioSource depot = GameObject.Find("DepotAmbience").GetComponent<AudioSource>();
		Assert.Equal(TestGame.Local.MusicVolume, music.volume);
		Assert.True(depot.volume > 0f);
		// After 1.5 s the exit fade is still running and no quit has been asked for; one more
		// second brings both volumes to 0 and the quit request.
		TestGame.Click("Exit", 1.5f);
		Assert.False(Application.QuitRequested);
		Engine.Run(1f);
		Assert.Equal(0f, music.volume);
		Assert.Equal(0f, depot.volume);
		Assert.True(Application.QuitRequested);
	}

	[Fact]
	public void M20_AchievementsUnlockFromPurchasesAndAreKeptInTheSave()
	{
		TestGame.Start();
		Achievement twoIsBetter = new Achievement_TwoIsBetter();
		Assert.False(AchievementManager.Instance.IsAchievementUnlocked(twoIsBetter));
		TestGame.Click("Depot", 2.5f);
		TestGame.Click("Mod542");
		// Buying the second furnace unlocks the achievement both locally and on PlayGamesPlatform;
		// Start(true) shows it kept in the save.
		TestGame.Click("Buy");
		Assert.True(AchievementManager.Instance.IsAchievementUnlocked(twoIsBetter));
		Assert.True(PlayGamesPlatform.Instance.GetAchievement(twoIsBetter.ID).IsUnlocked);

		TestGame.Start(true);
		Assert.True(AchievementManager.Instance.IsAchievementUnlocked(twoIsBetter));
	}

	[Fact]
	public void M21_StatsAndTheSaveGoToTheServerAndANewerServerSaveIsFetched()
	{
		TestGame.Start();
		// A run's stats: sent when the menu is entered again.
		TestGame.Local.ActiveProfile.AddStats().Distance = 2000;
		string log = TestGame.Requests(() => TestGame.Load("Menu", 3f));
		Assert.Contains("/stats/", log);
		Assert.Null(TestGame.Local.ActiveProfile.GetNextStats());
		Assert.True(TestGame.Local.ServerSaved);

		// The server's save key differs from the one kept: its save is fetched.
		TestGame.Local.ActiveProfile.SaveKey = "older";
		TestGame.Local.Save(TestGame.Data);
		TestGame.Fresh(true);
		log = TestGame.Requests(TestGame.ToMenu);
		Assert.Contains("/getsave/", log);
		Assert.Equal("savekey", TestGame.Local.ActiveProfile.SaveKey);
		// The run's distance is the vehicle's mileage on the server.
		Assert.Equal(2000, TestGame.Vehicle.Mileage);
	}
}
