/*
 * Builds the menu's sheet objects under one parent and links them to each other. Welcome creates
 * the welcome sheet and returns it. Others then takes that sheet and builds every other sheet with
 * the shared music tween, depot configurator, funds dialog and shop, storing each one in a field
 * of the welcome sheet, so Welcome must run first. Every back button built through Back returns to
 * the welcome sheet. The toggles of the controls and depot sheets come from ControlToggle or
 * Ui.Toggle, each family with its own group number.
 */
using UnityEngine;

/// <summary>
/// The menu's sheets besides the garage's: welcome, profile, options, controls, depot, bonus,
/// load level and exit, each with the objects its fields name and its buttons wired to its handlers.
/// </summary>
public static class MenuSceneSheets
{
	/// <summary>
	/// The partner apps the bonus counts, as WelcomeSheet lists them.
	/// </summary>
	public static readonly string[] PartnerApps = { "com.jallerel.cts", "com.jallerel.eas", "com.jallerel.pts", "com.jallerel.fes" };

	public static WelcomeSheet Welcome(Transform sheets, MenuScene.Paths paths, DepotConfigurator depConf)
	{
		Transform p;
		// MenuScene.Sheet returns the sheet's panel in p, and every widget below is made a child
		// of that panel.
		WelcomeSheet w = MenuScene.Sheet<WelcomeSheet>(sheets, "WelcomeSheet", out p);
		w.DepConf = depConf;
		w.Funds = Ui.Label(p, "Funds");
		Ui.Button(p, "AddFunds", w.OnAddFundsBtn, "+");
		w.FuelLevel = Ui.Label(p, "FuelLevel");
		w.FuelFace = Ui.Add<UISprite>(p, "FuelFace");
		w.FuelBtn = Ui.Button(p, "Fuel", w.OnBuyFuel, "Buy fuel");
		Ui.Button(p, "Profile", w.OnProfileChange, "Profile");
		Ui.Button(p, "Options", w.OnOptions, "Options");
		Ui.Button(p, "Shop", w.OnShop, "Shop");
		Ui.Button(p, "Garage", w.OnGarage, "Garage");
		Ui.Button(p, "Depot", w.OnDepot, "Depot");
		Ui.Button(p, "Next", w.OnNextButton, ">");
		Ui.Button(p, "Start", w.OnStartGame, "Start");
		Ui.Button(p, "Exit", w.OnExitGame, "Exit");
		Ui.Button(p, "Facebook", w.OnFacebook, "Facebook");
		w.AchievementsBtn = Ui.Button(p, "Achievements", w.OnAchievements, "Achievements");
		w.BonusBtn = Ui.Button(p, "Bonus", w.OnBonus, "Bonus");
		w.BonusValue = Ui.Label(p, "BonusValue");
		w.Version = Ui.Label(p, "Version");
		// The challenge is not offered by the offline server; its tween stays still.
		TweenColor challenge = Ui.Add<TweenColor>(p, "Challenge");
		challenge.enabled = false;
		w.ChallengeTween = challenge;
		// Others passes these same camera paths to Back, which marks them to play reversed on the
		// way back to this sheet.
		w.ProfileAnim = paths.Profile;
		w.OptionsAnim = paths.Options;
		w.ShopAnim = paths.Shop;
		w.GarageAnim = paths.Garage;
		w.DepotAnim = paths.Depot;
		return w;
	}

	public static void Others(Transform sheets, WelcomeSheet w, MenuScene.Paths paths, DepotConfigurator depConf, TweenVolume music, AddFundsUI addFunds, ShopSheet shop)
	{
		Transform p;

		// Load level and exit: a caption while the menu fades away.
		LoadLevelSheet load = MenuScene.Sheet<LoadLevelSheet>(sheets, "LoadLevelSheet", out p);
		load.MenuVolume = music;
		load.DepConf = depConf;
		Ui.Label(p, "LoadingText", "Loading...");
		w.Loadlevel = load;

		ExitGameSheet exit = MenuScene.Sheet<ExitGameSheet>(sheets, "ExitGameSheet", out p);
		exit.MenuVolume = music;
		exit.DepConf = depConf;
		Ui.Label(p, "ExitText", "See you soon!");
		w.ExitGame = exit;

		// Profile: the player's profile, back along its path.
		MenuSheet profile = MenuScene.Sheet<MenuSheet>(sheets, "ProfileSheet", out p);
		Ui.Label(p, "ProfileTitle", "Profile");
		Back(profile, p, w, paths.Profile);
		w.ProfileSheet = profile;

		// Options.
		AdvOptionsSheet options = MenuScene.Sheet<AdvOptionsSheet>(sheets, "OptionsSheet", out p);
		options.SteeringSensitivity = Ui.Slider(p, "Sensitivity", options.OnSensitivityChanged);
		options.SensitivityLbl = Ui.Label(p, "SensitivityValue");
		options.DayNightBtn = Ui.Button(p, "DayNight", options.OnDayNightButton, "Day/Night");
		options.RainBtn = Ui.Button(p, "Rain", options.OnRainButton, "Rain");
		Ui.Button(p, "Privacy", options.OnPrivacyPolicyButton, "Privacy policy");
		// The sheet keeps the button's GameObject rather than the UIButton.
		options.DeleteCloudSave = Ui.Button(p, "DeleteCloud", options.OnDeleteCloudButton, "Delete save").gameObject;
		options.ExitGame = exit;
		Back(options, p, w, paths.Options);
		w.OptionsSheet = options;

		// Controls: the input and gearbox toggles, indexed by their enums; eNone has no toggle.
		ControlsSheet controls = MenuScene.Sheet<ControlsSheet>(sheets, "ControlsSheet", out p);
		controls.SelectedColor = Color.green;
		controls.DeSelectedColor = Color.white;
		// Each toggle family gets its own NGUI group: 1 for input, 2 for gearbox, 3 for depot
		// mods. Picking a gearbox therefore leaves the input choice as it was.
		controls.PlayerInput = new UIToggle[] {
			ControlToggle(p, "Sliders", 1, (int)InputMode.eSliders, "Steering sliders", controls.OnPlayerInputChanged)
		};
		controls.Gearbox = new UIToggle[] {
			null,
			ControlToggle(p, "Automatic", 2, (int)GearboxType.eAutomatic, "Automatic gearbox", controls.OnGearboxChanged),
			ControlToggle(p, "Manual", 2, (int)GearboxType.eManual, "Manual gearbox", controls.OnGearboxChanged)
		};
		controls.SteeringLbl = Ui.Label(p, "SteeringText");
		controls.GearboxLbl = Ui.Label(p, "GearboxText");
		controls.Loadlevel = load;
		// Play is wired to the sheet's OnNextButton, and the load sheet is assigned to the sheet
		// just before.
		Ui.Button(p, "Play", controls.OnNextButton, "Play");
		// With a null path, Back sets no camera path, so leaving the controls or bonus sheet plays
		// none.
		Back(controls, p, w, null);
		w.Controls = controls;

		// Depot: the furnace keybed, one toggle per depot mod.
		w.Depot = Depot(sheets, w, paths, depConf, addFunds, shop);

		// Bonus: the partner apps, +5% each when installed, the store page otherwise.
		BonusSheet bonus = MenuScene.Sheet<BonusSheet>(sheets, "BonusSheet", out p);
		// Games lines up with PartnerApps: entry i holds the widgets of app i's button.
		bonus.Games = new WidgetHelper[PartnerApps.Length];
		for (int i = 0; i < PartnerApps.Length; i++) {
			string app = PartnerApps[i];
			// The name is "Game" plus the id's last dot-separated part in upper case. An id
			// "a.b.xyz" gives "GameXYZ", and its label "GameXYZBonus".
			string name = "Game" + app.Substring(app.LastIndexOf('.') + 1).ToUpperInvariant();
			// No caption is passed, so the button's only label is the bonus label added under it.
			UIButton b = Ui.Button(p, name, bonus.OnGameSelected);
			MenuScene.TagOf(b, 0, app);
			bonus.Games[i] = MenuScene.Widgets(b, b.GetComponent<UISprite>(), Ui.Label(b.transform, name + "Bonus"));
		}
		Back(bonus, p, w, null);
		w.Bonus = bonus;
	}

	/// <summary>
	/// Builds the depot sheet: the funds row, one toggle per mod from MenuSceneDepot.Mods, the
	/// furnace readout, buy/sell and shop buttons, and a locked notice.
	/// </summary>
	static DepotSheet Depot(Transform sheets, WelcomeSheet w, MenuScene.Paths paths, DepotConfigurator depConf, AddFundsUI addFunds, ShopSheet shop)
	{
		Transform p;
		DepotSheet d = MenuScene.Sheet<DepotSheet>(sheets, "DepotSheet", out p);
		d.DepConf = depConf;
		d.Shop = shop;
		d.AddFunds = addFunds;
		d.Funds = Ui.Label(p, "Funds");
		Ui.Button(p, "AddFunds", d.OnAddFundsBtn, "+");
		d.DefaultColor = Color.white;
		d.OwnedColor = Color.green;

		DepotProperties[] mods = MenuSceneDepot.Mods();
		d.DepotMods = new GameObject[mods.Length];
		for (int i = 0; i < mods.Length; i++) {
			// Toggles are named by mod id, so id 542 gives "Mod542", and all share group 3.
			// DepotMods follows the order Mods() returned, not the ids.
			UIToggle t = Ui.Toggle(p, "Mod" + mods[i].ID, 3, d.OnDepotModSelected);
			MenuScene.TagOf(t, mods[i].ID, null);
			MenuScene.Widgets(t, t.GetComponent<UISprite>());
			d.DepotMods[i] = t.gameObject;
		}

		d.FurnaceInfo = Ui.Add<LCDFurnace>(p, "FurnaceInfo");
		// The three property labels are children of the FurnaceInfo object, not of the panel.
		d.FurnaceInfo.Property1 = Ui.Label(d.FurnaceInfo.transform, "ModName");
		d.FurnaceInfo.Property2 = Ui.Label(d.FurnaceInfo.transform, "ModEffect");
		d.FurnaceInfo.Property3 = Ui.Label(d.FurnaceInfo.transform, "ModRequires");
		d.ItemPrice = Ui.Label(p, "ItemPrice");
		d.BuySellBtn = Ui.Button(p, "Buy", d.OnBuySellButton, "Buy");
		// The locked notice is a plain child object that carries its reason label.
		GameObject locked = Ui.Child(p, "Locked");
		MenuScene.Widgets(locked.transform, Ui.Label(locked.transform, "LockedReason"));
		d.Locked = locked;
		// Like DeleteCloudSave, the sheet keeps the GameObject rather than the button.
		d.BuyIAP = Ui.Button(p, "BuyIAP", d.OnOpenShop, "Shop").gameObject;
		Back(d, p, w, paths.Depot);
		return d;
	}

	/// <summary>
	/// The back button: to the welcome sheet, along the reversed path that led here.
	/// </summary>
	static void Back(MenuSheet sheet, Transform panel, WelcomeSheet w, CameraPathAnimator path)
	{
		// Any path given, including null, is stored and marked to play backwards.
		sheet.PrevSheet = w;
		sheet.PrevAnim = path;
		sheet.ReversePrevAnim = true;
		Ui.Button(panel, "Prev", sheet.OnPrevButton, "<");
	}

	/// <summary>
	/// Makes a toggle in the given group, tags it with its enum value and caption, and registers
	/// its sprite as a widget.
	/// </summary>
	static UIToggle ControlToggle(Transform panel, string name, int group, int value, string text, EventDelegate.Callback onChange)
	{
		UIToggle t = Ui.Toggle(panel, name, group, onChange);
		MenuScene.TagOf(t, value, text);
		MenuScene.Widgets(t, t.GetComponent<UISprite>());
		return t;
	}
}
