using UnityEngine;
using Xunit;

/// <summary>
/// The garage's jobs (M4 to M11) through the scenes as the start joins them, and the rules they
/// rest on: what can be bought, what is fitted, and what stays after a restart.
/// </summary>
[Collection("engine")]
public class GarageTests
{
	/// <summary>
	/// The truck standing in the garage.
	/// </summary>
	static VehicleInputManager Shown
	{
		get { return GameObject.Find("Truck(Clone)").GetComponent<VehicleInputManager>(); }
	}

	/// <summary>
	/// A start up to the garage; keepSave: a later start on the same device.
	/// </summary>
	static void ToGarage(bool keepSave = false)
	{
		TestGame.Start(keepSave);
		TestGame.Click("Garage", 3f);
	}

	static bool Enabled(string button)
	{
		return GameObject.Find(button).GetComponent<UIButton>().isEnabled;
	}

	/// <summary>
	/// The caption of the buy button: Buy, Owned, Enable or Disable.
	/// </summary>
	static string BuyCaption()
	{
		return GameObject.Find("Buy").GetComponentInChildren<UILabel>().text;
	}

	static string Notification()
	{
		return TestGame.Label("Notification");
	}

	[Fact]
	public void M4_TheGarageShowsTheSelectedVehicleAndItsLCD()
	{
		TestGame.Start();
		TestGame.Vehicle.Containers = 3;
		TestGame.Vehicle.Mileage = 12345;
		TestGame.Click("Garage", 3f);

		VehicleInputManager truck = Shown;
		Assert.False(truck.enabled);
		Assert.False(truck.ExteriorObjects[0].activeSelf);
		Assert.Equal("City Truck", TestGame.Label("VehicleName"));
		Assert.Equal("427HP @ 2000RPM", TestGame.Label("Power"));
		Assert.Equal("1600Nm @ 1500RPM", TestGame.Label("Torque"));
		Assert.Equal("5 gears", TestGame.Label("Gears"));
		Assert.Equal("3 containers", TestGame.Label("Containers"));
		Assert.Equal("12 km", TestGame.Label("Mileage"));
	}

	[Fact]
	public void M5_VehiclesAreBrowsedBoughtAndTheirLockGiven()
	{
		ToGarage();
		TestGame.Click("Vehicles", 2f);
		Assert.Equal("Owned", BuyCaption());
		Assert.False(Enabled("Buy"));

		// Browsing spawns each vehicle and shows it on the LCD.
		TestGame.Click("Right");
		Assert.Equal("Heavy Truck", TestGame.Label("VehicleName"));
		Assert.Equal("$400", TestGame.Label("Price"));
		TestGame.Click("Buy");
		Assert.Equal("You bought 'Heavy Truck'", Notification());
		Assert.Equal("$100", TestGame.Label("Funds"));
		Assert.Equal(Prefabs.HeavyTruck, TestGame.Local.VehicleID);
		Assert.Equal(100, APIManager.Instance.Funds);
		Assert.Equal("Owned", BuyCaption());

		// The first reason that holds is given: containers, then money, then the store.
		TestGame.Click("Right");
		Assert.Equal("5 containers, $20000", TestGame.Label("LockReason"));
		Assert.False(Enabled("Buy"));
		TestGame.Local.Containers = 5;
		TestGame.Click("Left");
		TestGame.Click("Right");
		Assert.Equal("$19900 needed", TestGame.Label("LockReason"));
		TestGame.Click("Right");
		Assert.NotNull(GameObject.Find("BuyIAP"));
		Assert.Equal(IAPManager.Instance.GetProduct(Prefabs.GoldTruckIAP).metadata.localizedDescription, TestGame.Label("LockReason"));
		Assert.False(Enabled("Buy"));

		// An owned vehicle's button is disabled, so no player can sell; were it pressed, the
		// server has no selling and the sheet says so.
		TestGame.Click("Left");
		TestGame.Click("Left");
		Assert.False(Enabled("Buy"));
		((VehiclesSheet)MenuGameManager.Instance.SheetManager.ActiveSheet).OnBuySellButton();
		Engine.Run(0.5f);
		Assert.Equal("Transaction failed, please try again later!", Notification());
		Assert.True(TestGame.Data.GetVehicle(Prefabs.HeavyTruck).Owned);
	}

	[Fact]
	public void M6_UpgradesAreBoughtSwitchedAndWaitForTheirDependency()
	{
		ToGarage();
		TestGame.Click("Upgrades", 2f);
		TestGame.Click("Upgrade2");
		Assert.Equal("Turbo", TestGame.Label("UpgradeName"));
		Assert.Equal("Requires 'ECU Chip'", TestGame.Label("LockReason"));
		Assert.False(Enabled("Buy"));

		TestGame.Click("Upgrade1");
		TestGame.Click("Buy");
		Assert.Equal("You bought 'ECU Chip'", Notification());
		Assert.Equal("$200", TestGame.Label("Funds"));
		Assert.Equal("Disable", BuyCaption());
		UpgradeProperties ecu = TestGame.Vehicle.Upgrades[0];
		Assert.True(TestGame.Vehicle.IsUpgradeEnabled(ecu));

		// Switching it off and on is the player's own: no money changes hands.
		TestGame.Click("Buy");
		Assert.Equal("Enable", BuyCaption());
		Assert.False(TestGame.Vehicle.IsUpgradeEnabled(ecu));
		Assert.Equal(200, APIManager.Instance.Funds);
		TestGame.Click("Buy");
		Assert.True(TestGame.Vehicle.IsUpgradeEnabled(ecu));

		// The dependency is met; now the money is short.
		TestGame.Click("Upgrade2");
		Assert.Equal("$1300 needed", TestGame.Label("LockReason"));
	}

	[Fact]
	public void M6_AnUpgradeCountsOnTheGarageLCDOnlyWhileEnabled()
	{
		ToGarage();
		TestGame.Click("Upgrades", 2f);
		TestGame.Click("Buy");
		TestGame.Click("Prev", 2.5f);
		Assert.Equal("470HP @ 2000RPM", TestGame.Label("Power"));
		Assert.Equal("1750Nm @ 1500RPM", TestGame.Label("Torque"));

		TestGame.Click("Upgrades", 2f);
		TestGame.Click("Buy");
		TestGame.Click("Prev", 2.5f);
		Assert.Equal("427HP @ 2000RPM", TestGame.Label("Power"));
	}

	[Fact]
	public void M7_WheelsAreBrowsedBoughtAndFitted()
	{
		ToGarage();
		TestGame.Click("Wheels", 2f);
		Assert.Equal("Owned", BuyCaption());
		TestGame.Click("Right");
		Assert.Equal("$400", TestGame.Label("Price"));
		// Browsing shows the wheel on the truck before it is bought.
		Assert.True(Shown.Wheels[1].activeSelf);
		Assert.False(Shown.Wheels[0].activeSelf);
		TestGame.Click("Buy");
		Assert.Equal("You bought 'Chrome'", Notification());
		Assert.Equal(TestGame.Vehicle.Wheels[1].ID, TestGame.Vehicle.ActiveWheel);

		// The dearer one is locked by money.
		TestGame.Click("Right");
		Assert.Equal("$1100 needed", TestGame.Label("LockReason"));
		Assert.False(Enabled("Buy"));

		// Back in the garage the truck wears the wheel it owns.
		TestGame.Click("Prev", 2.5f);
		Assert.True(Shown.Wheels[1].activeSelf);
		Assert.False(Shown.Wheels[2].activeSelf);
	}

	[Fact]
	public void M8_PaintsAreBrowsedBoughtAndFitted()
	{
		ToGarage();
		TestGame.Click("Paints", 2f);
		TestGame.Click("Right");
		Assert.Equal("$300", TestGame.Label("Price"));
		Assert.Equal("Buy", BuyCaption());
		TestGame.Click("Buy");
		Assert.Equal("You bought 'Red'", Notification());
		Assert.Equal("Owned", BuyCaption());
		Assert.Equal(TestGame.Vehicle.Paints[1].ID, TestGame.Vehicle.ActivePaint);
		Assert.Equal(Color.red, Shown.Body.color);

		// Browsing back to an owned paint fits it again.
		TestGame.Click("Left");
		Assert.Equal(0, TestGame.Vehicle.ActivePaint);
		Assert.Equal(Color.white, Shown.Body.color);
	}

	[Fact]
	public void M9_HydraulicsAreBoughtAndRaiseTheCapacity()
	{
		ToGarage();
		int before = TestGame.Vehicle.GarbageCapacity;
		TestGame.Click("Hydraulics", 2f);
		Assert.Equal("Standard", TestGame.Label("HydraulicName"));
		Assert.Equal("Owned", BuyCaption());
		TestGame.Click("Hydraulic2");
		Assert.Equal("+10% capacity", TestGame.Label("HydraulicEffect"));
		TestGame.Click("Buy");
		Assert.Equal("You bought 'Heavy Duty'", Notification());
		Assert.Equal("Owned", BuyCaption());
		Assert.Equal(Mathf.RoundToInt(before * 1.1f), TestGame.Vehicle.GarbageCapacity);

		TestGame.Click("Hydraulic3");
		Assert.Equal("Requires: Heavy Duty", TestGame.Label("HydraulicRequires"));
		Assert.Equal("$1400 needed", TestGame.Label("LockReason"));
	}

	[Fact]
	public void M10_ChangingTheCompactorWithGarbageWarnsAndYesEmptiesTheTruck()
	{
		ToGarage();
		TestGame.Vehicle.Garbage = 800;
		TestGame.Click("Compactors", 2f);
		Assert.Equal("Rear Loader", TestGame.Label("CompactorName"));
		TestGame.Click("Compactor2");
		Assert.Equal("3500 capacity", TestGame.Label("CompactorCapacity"));
		TestGame.Click("Buy");
		Assert.Equal("You bought 'Side Loader'", Notification());
		Assert.Equal(Prefabs.SideLoader, TestGame.Vehicle.ActiveCompactor);

		// Cancel keeps the garbage and the old compactor.
		TestGame.Click("Prev", 1f);
		Assert.Equal("You will lose your collected garbage when you change compactor!\nDo you want to continue?", TestGame.Label("MessageText"));
		TestGame.Click("Cancel", 1f);
		Assert.Equal(Prefabs.RearLoader, TestGame.Vehicle.ActiveCompactor);
		Assert.Equal(800, TestGame.Vehicle.Garbage);
		Assert.IsType<CompactorsSheet>(MenuGameManager.Instance.SheetManager.ActiveSheet);

		TestGame.Click("Compactor2");
		TestGame.Click("Prev", 1f);
		Assert.Equal("Yes", GameObject.Find("OK").GetComponentInChildren<UILabel>().text);
		TestGame.Click("OK", 2.5f);
		Assert.Equal(0, TestGame.Vehicle.Garbage);
		Assert.Equal(Prefabs.SideLoader, TestGame.Vehicle.ActiveCompactor);
		Assert.IsType<GarageSheet>(MenuGameManager.Instance.SheetManager.ActiveSheet);
		Assert.True(Shown.GetCompactor(Prefabs.SideLoader).gameObject.activeSelf);
	}

	[Fact]
	public void M10_AnEmptyTruckChangesCompactorWithoutAWarning()
	{
		ToGarage();
		TestGame.Click("Compactors", 2f);
		TestGame.Click("Compactor2");
		TestGame.Click("Buy");
		TestGame.Click("Prev", 2.5f);
		Assert.IsType<GarageSheet>(MenuGameManager.Instance.SheetManager.ActiveSheet);
		Assert.Null(TestGame.Label("MessageText"));
	}

	[Fact]
	public void M11_AccessoriesOfEachTypeAreBrowsedBoughtAndFitted()
	{
		ToGarage();
		TestGame.Local.Funds = APIManager.Instance.Funds = 1000;
		TestGame.Click("Accessories", 2f);
		int[] ids = { Prefabs.SportSeat, Prefabs.RubberMat, Prefabs.WoodConsole };
		string[] names = { "Sport Seat", "Rubber Mat", "Wood Console" };
		AccessoryType[] types = { AccessoryType.Chair, AccessoryType.FloorMat, AccessoryType.Console };
		for (int i = 0; i < types.Length; i++) {
			TestGame.Click(types[i].ToString(), 2.5f);
			Assert.Equal("Owned", BuyCaption());
			// The standard one stays fitted, not the last type's choice.
			Assert.Equal(0, TestGame.Vehicle.GetAccessory(types[i]));
			TestGame.Click("Right");
			// Browsing shows the accessory in the cab.
			Assert.True(GameObject.Find(names[i]) != null);
			TestGame.Click("Buy");
			Assert.Equal("You bought '" + names[i] + "'", Notification());
			Assert.Equal(ids[i], TestGame.Vehicle.GetAccessory(types[i]));
			TestGame.Click("Prev", 2.5f);
		}
		Assert.Equal(400, TestGame.Local.Funds);
		foreach (AccessoryProperties ap in Shown.Accessories)
			Assert.Equal(ap.ID != 0, ap.gameObject.activeSelf);
	}

	[Fact]
	public void WhatIsBoughtAndFittedStaysAfterARestart()
	{
		ToGarage();
		TestGame.Click("Wheels", 2f);
		TestGame.Click("Right");
		TestGame.Click("Buy");
		TestGame.Click("Prev", 2.5f);
		TestGame.Click("Prev", 3f);

		ToGarage(true);
		Assert.Equal("$100", TestGame.Label("Funds"));
		Assert.True(TestGame.Vehicle.Wheels[1].Owned);
		Assert.Equal(TestGame.Vehicle.Wheels[1].ID, TestGame.Vehicle.ActiveWheel);
		Assert.True(Shown.Wheels[1].activeSelf);
	}

	[Fact]
	public void AnItemDearerThanTheFundsCannotBeBought()
	{
		ToGarage();
		TestGame.Click("Wheels", 2f);
		TestGame.Click("Right");
		TestGame.Click("Right");
		Assert.Equal("$700 needed", TestGame.Label("LockReason"));
		Assert.False(Host.Click("Buy"));
		Assert.False(TestGame.Vehicle.Wheels[2].Owned);
		Assert.Equal(500, APIManager.Instance.Funds);
	}

	[Fact]
	public void TheShopOpenedFromAGarageSheetReturnsToIt()
	{
		ToGarage();
		TestGame.Click("Vehicles", 2f);
		TestGame.Click("Right");
		TestGame.Click("Right");
		TestGame.Click("Right");
		TestGame.Click("Shop", 2.5f);
		Assert.IsType<ShopSheet>(MenuGameManager.Instance.SheetManager.ActiveSheet);
		// The vehicle's own product is offered first.
		Assert.Equal(Prefabs.GoldTruckIAP, MenuGarage.Shop.DefaultItem);

		// The store answers unpaid: nothing is credited.
		TestGame.Click("Buy");
		Assert.Equal(500, TestGame.Local.Funds);
		Assert.False(TestGame.Data.GetVehicle(Prefabs.GoldTruck).Owned);

		TestGame.Click("Prev", 2.5f);
		Assert.IsType<VehiclesSheet>(MenuGameManager.Instance.SheetManager.ActiveSheet);
		TestGame.Click("Prev", 2.5f);
		Assert.IsType<GarageSheet>(MenuGameManager.Instance.SheetManager.ActiveSheet);
	}
}
