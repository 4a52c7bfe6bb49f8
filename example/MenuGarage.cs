using UnityEngine;

/// <summary>
/// Builds the garage part of the Menu scene: the garage sheet with its LCD, the spot where the
/// selected vehicle stands and its camera paths, the sheets it leads to (vehicles, upgrades,
/// wheels, paints, hydraulics, compactors, accessories and accessory) and the IAP shop.
/// Every sheet keeps its widgets on a "Panel" child (its Objs); the lists are a grid in a panel
/// with Left and Right standing in for the player's swipe, which centres the next item.
/// </summary>
public static class MenuGarage
{
	public static ShopSheet Shop;

	static Color Centered = Color.yellow;
	static Color Default = Color.white;

	public static GarageSheet Build(Transform sheetsRoot, MenuSheet welcome, AddFundsUI addFunds)
	{
		WelcomeSheet ws = welcome as WelcomeSheet;

		// The item of a list: a blank sprite with its caption, kept inactive as a prefab is.
		GameObject holder = Ui.Child(sheetsRoot, "GaragePrefabs");
		holder.SetActive(false);
		GameObject item = Ui.Child(holder.transform, "MenuItem");
		item.AddComponent<UISprite>();
		item.AddComponent<Tag>();
		Ui.Label(item.transform, "Item");

		Transform panel;

		// The shop first: the other sheets open it.
		Shop = Sheet<ShopSheet>(sheetsRoot, "ShopSheet", out panel);
		Common(Shop, panel, addFunds);
		List(panel, item, out Shop.MenuItemPrefab, out Shop.Grid, out Shop.CoC);
		Shop.ItemPrice = Ui.Label(panel, "Price");
		Shop.BuyBtn = Ui.Button(panel, "Buy", Shop.OnBuyButton, "Buy");
		Shop.CenteredColor = Centered;
		Shop.DefaultColor = Default;
		Back(Shop, panel, welcome, ws != null ? ws.ShopAnim : null);

		GarageSheet garage = Sheet<GarageSheet>(sheetsRoot, "GarageSheet", out panel);
		Common(garage, panel, addFunds);
		Ui.Button(panel, "Shop", garage.OnOpenShop, "Shop");
		Ui.Button(panel, "Vehicles", garage.OnVehicles, "Vehicles");
		Ui.Button(panel, "Upgrades", garage.OnPowertrain, "Powertrain");
		Ui.Button(panel, "Wheels", garage.OnWheels, "Wheels");
		Ui.Button(panel, "Paints", garage.OnPaints, "Paints");
		Ui.Button(panel, "Hydraulics", garage.OnHydraulics, "Hydraulics");
		Ui.Button(panel, "Compactors", garage.OnCompactors, "Compactors");
		Ui.Button(panel, "Accessories", garage.OnAccessories, "Accessories");
		Back(garage, panel, welcome, ws != null ? ws.GarageAnim : null);

		// The LCD stands in the garage: seen from the garage and while choosing a vehicle.
		GameObject lcdObj = Ui.Child(garage.transform, "LCDVehicle");
		LCDVehicle lcd = lcdObj.AddComponent<LCDVehicle>();
		lcd.VehicleName = Ui.Label(lcdObj.transform, "VehicleName");
		lcd.EnginePower = Ui.Label(lcdObj.transform, "Power");
		lcd.Property1 = Ui.Label(lcdObj.transform, "Torque");
		lcd.Property2 = Ui.Label(lcdObj.transform, "Gears");
		lcd.Property3 = Ui.Label(lcdObj.transform, "Containers");
		lcd.Mileage = Ui.Label(lcdObj.transform, "Mileage");
		garage.LCD = lcd;
		garage.Objs = new GameObject[] { panel.gameObject, lcdObj };

		garage.VehicleSpawnLocation = Ui.Child(garage.transform, "VehicleSpawn").transform;
		garage.ToWheelsAnim = Path(garage.transform, "ToWheelsPath", 1.5f);
		garage.ToAccessoriesAnim = Path(garage.transform, "ToAccessoriesPath", 1.5f);
		garage.ToCompactorsAnim = Path(garage.transform, "ToCompactorsPath", 1.5f);

		// Vehicles.
		VehiclesSheet vehicles = Sheet<VehiclesSheet>(sheetsRoot, "VehiclesSheet", out panel);
		Common(vehicles, panel, addFunds);
		Ui.Button(panel, "Shop", vehicles.OnOpenShop, "Shop");
		List(panel, item, out vehicles.VehicleMenuItemPrefab, out vehicles.Grid, out vehicles.CoC);
		vehicles.ItemPrice = Ui.Label(panel, "Price");
		vehicles.BuySellBtn = Ui.Button(panel, "Buy", vehicles.OnBuySellButton, "Buy");
		Lock(vehicles, panel, vehicles.OnBuyIAP);
		vehicles.CenteredColor = Centered;
		vehicles.DefaultColor = Default;
		vehicles.Garage = garage;
		vehicles.Objs = new GameObject[] { panel.gameObject, lcdObj };
		Back(vehicles, panel, garage, null);
		garage.VehiclesSheet = vehicles;

		// Upgrades: one toggle per slot of the vehicle's upgrades.
		UpgradeSheet upgrades = Sheet<UpgradeSheet>(sheetsRoot, "UpgradeSheet", out panel);
		Common(upgrades, panel, addFunds);
		Ui.Button(panel, "Shop", upgrades.OnOpenShop, "Shop");
		upgrades.UpgradeMods = Mods(panel, "Upgrade", 21, Slots<UpgradeProperties>(), upgrades.OnUpgradeModSelected, false);
		upgrades.ItemPrice = Ui.Label(panel, "Price");
		upgrades.BuySellBtn = Ui.Button(panel, "Buy", upgrades.OnBuySellButton, "Buy");
		Lock(upgrades, panel, upgrades.OnBuyIAP);
		upgrades.OwnedPwrColor = Color.red;
		upgrades.OwnedEcoColor = Color.green;
		upgrades.OwnedEcuColor = Color.blue;
		upgrades.DisabledUpgradeColor = Color.grey;
		upgrades.DefaultColor = Default;
		GameObject lcdUp = Ui.Child(panel, "LCDUpgrade");
		upgrades.Upgrade = lcdUp.AddComponent<LCDUpgrade>();
		upgrades.Upgrade.Property1 = Ui.Label(lcdUp.transform, "UpgradeName");
		upgrades.Upgrade.Property2 = Ui.Label(lcdUp.transform, "UpgradeEffect");
		upgrades.Upgrade.Property3 = Ui.Label(lcdUp.transform, "UpgradeRequires");
		upgrades.Garage = garage;
		Back(upgrades, panel, garage, null);
		garage.Upgrades = upgrades;

		// Wheels.
		WheelsSheet wheels = Sheet<WheelsSheet>(sheetsRoot, "WheelsSheet", out panel);
		Common(wheels, panel, addFunds);
		Ui.Button(panel, "Shop", wheels.OnOpenShop, "Shop");
		List(panel, item, out wheels.MenuItemPrefab, out wheels.Grid, out wheels.CoC);
		wheels.ItemPrice = Ui.Label(panel, "Price");
		wheels.BuySellBtn = Ui.Button(panel, "Buy", wheels.OnBuySellButton, "Buy");
		Lock(wheels, panel, wheels.OnBuyIAP);
		wheels.CenteredColor = Centered;
		wheels.DefaultColor = Default;
		wheels.Garage = garage;
		Back(wheels, panel, garage, garage.ToWheelsAnim);
		garage.Wheels = wheels;

		// Paints.
		PaintsSheet paints = Sheet<PaintsSheet>(sheetsRoot, "PaintsSheet", out panel);
		Common(paints, panel, addFunds);
		Ui.Button(panel, "Shop", paints.OnOpenShop, "Shop");
		List(panel, item, out paints.MenuItemPrefab, out paints.Grid, out paints.CoC);
		paints.ItemPrice = Ui.Label(panel, "Price");
		paints.BuySellBtn = Ui.Button(panel, "Buy", paints.OnBuySellButton, "Buy");
		Lock(paints, panel, paints.OnBuyIAP);
		paints.CenteredColor = Centered;
		paints.DefaultColor = Default;
		Back(paints, panel, garage, null);
		garage.Paints = paints;

		// Hydraulics: one toggle per slot of the vehicle's hydraulics.
		HydraulicsSheet hydraulics = Sheet<HydraulicsSheet>(sheetsRoot, "HydraulicsSheet", out panel);
		Common(hydraulics, panel, addFunds);
		Ui.Button(panel, "Shop", hydraulics.OnOpenShop, "Shop");
		hydraulics.HydraulicMods = Mods(panel, "Hydraulic", 22, Slots<HydraulicsProperties>(), hydraulics.OnHydraulicModSelected, false);
		hydraulics.ItemPrice = Ui.Label(panel, "Price");
		hydraulics.BuySellBtn = Ui.Button(panel, "Buy", hydraulics.OnBuySellButton, "Buy");
		Lock(hydraulics, panel, hydraulics.OnBuyIAP);
		hydraulics.DefaultColor = Default;
		hydraulics.OwnedColor = Color.green;
		GameObject lcdHyd = Ui.Child(panel, "LCDHydraulics");
		hydraulics.Hydraulics = lcdHyd.AddComponent<LCDHydraulics>();
		hydraulics.Hydraulics.Property1 = Ui.Label(lcdHyd.transform, "HydraulicName");
		hydraulics.Hydraulics.Property2 = Ui.Label(lcdHyd.transform, "HydraulicEffect");
		hydraulics.Hydraulics.Property3 = Ui.Label(lcdHyd.transform, "HydraulicRequires");
		hydraulics.Garage = garage;
		Back(hydraulics, panel, garage, null);
		garage.Hydraulics = hydraulics;

		// Compactors: one button per compactor the trucks carry.
		CompactorsSheet compactors = Sheet<CompactorsSheet>(sheetsRoot, "CompactorsSheet", out panel);
		Common(compactors, panel, addFunds);
		Ui.Button(panel, "Shop", compactors.OnOpenShop, "Shop");
		compactors.Compactors = Mods(panel, "Compactor", 23, CompactorSlots(), compactors.OnModSelected, true);
		compactors.ItemPrice = Ui.Label(panel, "Price");
		compactors.BuySellBtn = Ui.Button(panel, "Buy", compactors.OnBuySellButton, "Buy");
		Lock(compactors, panel, compactors.OnBuyIAP);
		compactors.DefaultColor = Default;
		compactors.OwnedColor = Color.green;
		compactors.DisabledColor = Color.grey;
		GameObject lcdComp = Ui.Child(panel, "LCDCompactor");
		compactors.CompactorUI = lcdComp.AddComponent<LCDCompactor>();
		compactors.CompactorUI.Property1 = Ui.Label(lcdComp.transform, "CompactorName");
		compactors.CompactorUI.Property2 = Ui.Label(lcdComp.transform, "CompactorCapacity");
		compactors.CompactorUI.Property3 = Ui.Label(lcdComp.transform, "CompactorRequires");
		compactors.Garage = garage;
		Back(compactors, panel, garage, garage.ToCompactorsAnim);
		garage.Compactors = compactors;

		// Accessories: a button per accessory type leads to the list of that type.
		AccessorySheet accessory = Sheet<AccessorySheet>(sheetsRoot, "AccessorySheet", out panel);
		Common(accessory, panel, addFunds);
		Ui.Button(panel, "Shop", accessory.OnOpenShop, "Shop");
		List(panel, item, out accessory.MenuItemPrefab, out accessory.Grid, out accessory.CoC);
		accessory.ItemPrice = Ui.Label(panel, "Price");
		accessory.BuySellBtn = Ui.Button(panel, "Buy", accessory.OnBuySellButton, "Buy");
		Lock(accessory, panel, accessory.OnBuyIAP);
		accessory.CenteredColor = Centered;
		accessory.DefaultColor = Default;
		accessory.Garage = garage;

		AccessoriesSheet accessories = Sheet<AccessoriesSheet>(sheetsRoot, "AccessoriesSheet", out panel);
		Common(accessories, panel, addFunds);
		Ui.Button(panel, "Shop", accessories.OnOpenShop, "Shop");
		foreach (AccessoryType type in System.Enum.GetValues(typeof(AccessoryType))) {
			if (type == AccessoryType.None)
				continue;
			UIButton b = Ui.Button(panel, type.ToString(), accessories.OnAccessory, type.ToString());
			b.gameObject.AddComponent<Tag>().IntValue = (int)type;
		}
		accessories.Accessory = accessory;
		Back(accessories, panel, garage, garage.ToAccessoriesAnim);
		Back(accessory, accessory.Objs[0].transform, accessories, null);
		garage.Accessories = accessories;

		return garage;
	}

	/// <summary>
	/// A sheet: the component on its own object, its widgets on a panel below (its Objs).
	/// </summary>
	static T Sheet<T>(Transform sheets, string name, out Transform panel) where T : MenuSheet
	{
		T sheet = Ui.Add<T>(sheets, name);
		panel = Ui.Child(sheet.transform, "Panel").transform;
		sheet.Objs = new GameObject[] { panel.gameObject };
		return sheet;
	}

	/// <summary>
	/// What every sheet of the garage shows: the funds, with the button to add some.
	/// </summary>
	static void Common(GTSMenuSheet sheet, Transform panel, AddFundsUI addFunds)
	{
		sheet.Funds = Ui.Label(panel, "Funds");
		sheet.AddFunds = addFunds;
		sheet.Shop = Shop;
		Ui.Button(panel, "AddFunds", sheet.OnAddFundsBtn, "+");
	}

	/// <summary>
	/// Prev returns to the given sheet; a camera path that led here runs back.
	/// </summary>
	static void Back(MenuSheet sheet, Transform panel, MenuSheet prev, CameraPathAnimator path)
	{
		sheet.PrevSheet = prev;
		sheet.PrevAnim = path;
		sheet.ReversePrevAnim = path != null;
		Ui.Button(panel, "Prev", sheet.OnPrevButton, "<");
	}

	/// <summary>
	/// The padlock with its reason, and the button to buy the item in the store.
	/// </summary>
	static void Lock(GTSMenuSheet sheet, Transform panel, EventDelegate.Callback onBuyIAP)
	{
		GameObject locked = Ui.Child(panel, "Locked");
		locked.AddComponent<UISprite>();
		locked.AddComponent<WidgetHelper>().Widgets = new UIWidget[] { Ui.Label(locked.transform, "LockReason") };
		sheet.Locked = locked;
		sheet.BuyIAP = Ui.Button(panel, "BuyIAP", onBuyIAP, "Buy in store").gameObject;
	}

	/// <summary>
	/// A scrolling list: a grid in a panel, centred on one item; Left and Right centre the item
	/// before or after it, as a swipe would.
	/// </summary>
	static void List(Transform panel, GameObject item, out GameObject prefab, out UIGrid grid, out UICenterOnChild coc)
	{
		GameObject view = Ui.Child(panel, "ScrollView");
		view.AddComponent<UIPanel>();
		GameObject gridObj = Ui.Child(view.transform, "Grid");
		UIGrid g = gridObj.AddComponent<UIGrid>();
		UICenterOnChild c = gridObj.AddComponent<UICenterOnChild>();
		Ui.Button(panel, "Left", () => Swipe(g, c, -1), "<<");
		Ui.Button(panel, "Right", () => Swipe(g, c, 1), ">>");
		prefab = item;
		grid = g;
		coc = c;
	}

	static void Swipe(UIGrid grid, UICenterOnChild coc, int step)
	{
		Transform t = grid.transform;
		if (t.childCount == 0)
			return;
		int index = 0;
		for (int i = 0; i < t.childCount; i++) {
			if (t.GetChild(i).gameObject == coc.centeredObject)
				index = i;
		}
		coc.CenterOn(t.GetChild(Mathf.Clamp(index + step, 0, t.childCount - 1)));
	}

	/// <summary>
	/// The slot buttons of a sheet of mods: toggles of one group with an icon, named Name1, Name2...
	/// A compactor is a button as well (the sheet disables those the truck lacks); pressing it
	/// turns its toggle on, as NGUI's toggle hears the click.
	/// </summary>
	static GameObject[] Mods(Transform panel, string name, int group, int count, EventDelegate.Callback onChange, bool button)
	{
		GameObject[] mods = new GameObject[count];
		for (int i = 0; i < count; i++) {
			UIToggle toggle = Ui.Toggle(panel, name + (i + 1), group, onChange);
			GameObject go = toggle.gameObject;
			go.AddComponent<Tag>();
			go.AddComponent<WidgetHelper>().Widgets = new UIWidget[] { Ui.Add<UISprite>(go.transform, "Icon") };
			if (button)
				go.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => toggle.value = true));
			mods[i] = go;
		}
		return mods;
	}

	/// <summary>
	/// The fewest mods of that kind any vehicle has: each slot shows the selected vehicle's mod.
	/// </summary>
	static int Slots<T>() where T : Component
	{
		int count = -1;
		foreach (VehicleProperties vp in Prefabs.GameData.GetComponentsInChildren<VehicleProperties>(true)) {
			int n = vp.GetComponentsInChildren<T>(true).Length;
			if (count < 0 || n < count)
				count = n;
		}
		return System.Math.Max(count, 0);
	}

	/// <summary>
	/// The most compactors any truck carries.
	/// </summary>
	static int CompactorSlots()
	{
		int count = 0;
		foreach (VehicleProperties vp in Prefabs.GameData.GetComponentsInChildren<VehicleProperties>(true))
			count = System.Math.Max(count, vp.Prefab.GetComponent<VehicleInputManager>().Compactors.Length);
		return count;
	}

	static CameraPathAnimator Path(Transform parent, string name, float duration)
	{
		CameraPathAnimator path = Ui.Add<CameraPathAnimator>(parent, name);
		path.animationDuration = duration;
		return path;
	}
}
