using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The world's jobs (W1 to W12) through the scenes as the start joins them, and the routing rules
/// they rest on.
/// </summary>
[Collection("engine")]
public class WorldTests
{
	static LocalPlayer Local
	{
		get { return LocalPlayer.Instance(); }
	}

	static GameDataProperties Data
	{
		get { return GameObject.Find("_GameData_").GetComponent<GameDataProperties>(); }
	}

	static VehicleProperties Vehicle
	{
		get { return Data.GetVehicle(Local.VehicleID); }
	}

	static GTSGameManager Game
	{
		get { return GameManager.Instance() as GTSGameManager; }
	}

	static VehicleInputManager Truck
	{
		get { return Game.VIM; }
	}

	static FuelTank Tank
	{
		get { return Truck.Drivetrain.fuelTanks[0]; }
	}

	/// <summary>
	/// A start up to the welcome sheet; keepSave: a later start on the same device.
	/// </summary>
	static void ToMenu(bool keepSave)
	{
		TestGame.Fresh(keepSave);
		TestGame.ToMenu();
		Host.Click("OK");
	}

	/// <summary>
	/// From the welcome sheet: Start (the controls the first time, where gearbox is chosen,
	/// then Play) until the world has faded in with the truck spawned.
	/// </summary>
	static void Drive(string gearbox = null)
	{
		TestGame.Click("Start", 2f);
		if (gearbox != null)
			TestGame.Click(gearbox);
		Host.Click("Play");
		for (int i = 0; i < 40 && !(Game != null && Truck != null && !OverlayManager.Instance.IsPlaying()
			&& !OverlayManager.Instance.Black.gameObject.activeSelf); i++)
			Engine.Run(0.5f);
		Assert.NotNull(Truck);
	}

	static void Enter(bool keepSave = false, string gearbox = null)
	{
		ToMenu(keepSave);
		Drive(gearbox);
	}

	/// <summary>
	/// Drives to the world object (Host.Drive) and stops there.
	/// </summary>
	static void At(string name)
	{
		Assert.True(Host.Drive(name), "no object " + name + "\n" + Host.Screen());
		Engine.Run(1f);
	}

	static void Click(string name, float seconds = 1f)
	{
		TestGame.Click(name, seconds);
	}

	static bool Shown(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null;
	}

	static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Whether the notice comes up within 15 s (notices show one after another, 3 s each).
	/// </summary>
	static bool Notified(string text)
	{
		for (int i = 0; i < 30; i++) {
			GameObject shown = GameObject.Find("Notification");
			if (shown != null && shown.GetComponent<UILabel>().text == text)
				return true;
			Engine.Run(0.5f);
		}
		return false;
	}

	static IWTrashContainer Container(int number)
	{
		foreach (IWCellData cd in IWManager.Instance.Cells.Values) {
			if (cd.cell == null)
				continue;
			foreach (IWAsset a in cd.cell.Assets) {
				IWTrashContainer c = a as IWTrashContainer;
				if (c != null && c.Number == number)
					return c;
			}
		}
		return null;
	}

	static List<GameObject> MinimapIcons()
	{
		List<GameObject> icons = new List<GameObject>();
		foreach (Transform t in IWMinimap.Instance.Panel.transform.GetComponentsInChildren<Transform>(true)) {
			if (t.name.StartsWith("TrashIcon"))
				icons.Add(t.gameObject);
		}
		return icons;
	}

	static int ActiveIcons()
	{
		return MinimapIcons().FindAll(delegate(GameObject g) { return g.activeSelf; }).Count;
	}

	/// <summary>
	/// Empties the container: stop at it, Trash, the press loads it, /container/ answers.
	/// </summary>
	static void Trash(int number)
	{
		At("Container" + number);
		Click("Trash", 8f);
	}

	[Fact]
	public void W1_TheMapLoadsTheTruckSpawnsAndEveryContainerIsOnTheMinimap()
	{
		Enter();
		Assert.True(IWManager.Instance.IsReady());
		Assert.Equal("world.json", IWManager.Instance.MapName);
		Assert.Equal("0_0", IWPlayer.Instance.Cell.GetKey());
		Assert.Equal("0_0 IWNorth", Vehicle.SpawnCell);
		Assert.Equal(7, MinimapIcons().Count);
		Assert.Equal(7, ActiveIcons());
		Assert.True(IWClimate.Instance.enabled);
		Assert.True(IWClimate.Instance.CanRain);
		Assert.Equal(Local.DayLength, IWClimate.Instance.DayLength);
		float time = IWClimate.Instance.TimeOfDay;
		Engine.Run(12f);
		Assert.Equal(time + 12f / Local.DayLength, IWClimate.Instance.TimeOfDay, 3);
		Assert.True(Shown("Exit") && Shown("Steering") && Shown("Drive"));
		Assert.Equal("500", Label("Funds"));
		Click("Minimap");
		Assert.True(IWMinimap.Instance.IsVisible());
		// The traffic scene runs beside the world.
		Engine.Run(4f);
		Assert.NotNull(TrafficSystem.Instance());
		Assert.NotEmpty(TrafficSystem.Instance().Cars);
	}

	[Fact]
	public void W2_TrashLoadsAContainerWhichIsOffTheMapUntilItsRefillAndAFullTruckGoesToTheDepot()
	{
		Enter();
		Assert.False(Shown("Trash"));
		At("Container3");
		Assert.True(Shown("Trash"));
		Click("Trash", 8f);
		Assert.True(Vehicle.Garbage > 0);
		Assert.Equal(Vehicle.Garbage.ToString(), Label("GarbageAmount"));
		Assert.Equal(1, Vehicle.Containers);
		Assert.Equal(6, ActiveIcons());
		At("Container5");
		At("Container3");
		Assert.False(Shown("Trash"));
		// An hour later (the refill time, in real seconds) it is full again.
		Dictionary<int, ContainerState> states = (Dictionary<int, ContainerState>)typeof(GTSGameManager)
			.GetField("_containers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Game);
		Assert.InRange(states[3].RefillTime - SSTools.Seconds(), Game.RefillTime - 60, Game.RefillTime);
		states[3].RefillTime = SSTools.Seconds() - 1;
		Engine.Run(1.5f);
		Assert.Equal(7, ActiveIcons());

		// A truck that one more container fills is sent to the depot.
		Vehicle.Prefab.GetComponent<VehicleInputManager>().GetCompactor(Vehicle.ActiveCompactor).Capacity = Vehicle.Garbage + 50;
		Trash(4);
		Assert.True(Vehicle.Garbage >= Vehicle.GarbageCapacity);
		Assert.True(Notified("Navigating to depot!"));
		Assert.Equal("12km", Label("RouteDistance"));
		At("Container5");
		int garbage = Vehicle.Garbage;
		Click("Trash");
		Assert.True(Notified("Your truck is full - return to the depot!"));
		Assert.Equal(garbage, Vehicle.Garbage);
	}

	[Fact]
	public void W3_TheDepotDoorOpensAndTheBayUnloadsIntoThePlant()
	{
		Enter();
		Trash(3);
		int garbage = Vehicle.Garbage;
		At("Container4");
		At("DepotDoor");
		IWDepot depot = IWManager.Instance.Cells["1_-2"].cell.GetComponentInChildren<IWDepot>();
		Assert.True(depot.Door.GetBool("Open"));
		Engine.Run(1f);
		Assert.True(depot.Door.GetCurrentAnimatorStateInfo(0).IsName("Open"));
		At("DepotBay");
		Assert.False(depot.Door.GetBool("Open"));
		Click("Unload", 8f);
		Assert.Equal(0, Vehicle.Garbage);
		Assert.Equal("0", Label("GarbageAmount"));
		Assert.InRange(ProcessingPlant.Instance.Amount, garbage - 20, garbage);
		// The displays follow the plant (/process/ each second).
		Engine.Run(1.5f);
		Assert.Equal(ProcessingPlant.Instance.Amount.ToString(), Label("DepotAmount"));
		Assert.Equal(Local.Funds.ToString(), Label("DepotFunds"));
	}

	[Fact]
	public void W4_GPSShowsTheRouteWithArrowsAndItsDistance()
	{
		Enter();
		// At spawn the truck is routed to the nearest container.
		Assert.True(Shown("RouteDistance"));
		Click("GPS");
		Click("ToDepot");
		Assert.Equal("18km", Label("RouteDistance"));
		Transform arrow = IWPlayer.Instance.Cell.transform.Find("DirectionArrow");
		Assert.True(arrow.gameObject.activeSelf);
		Click("GPS");
		Click("ToFuel");
		Assert.Equal("6km", Label("RouteDistance"));
		// The arrow points east, to the station's cell.
		Assert.Equal(90f, arrow.eulerAngles.y, 1);
		At("FuelStation");
		Assert.False(Shown("RouteDistance"));
		Assert.False(arrow.gameObject.activeSelf);
		Assert.True(Shown("EnterRightArrow") || Shown("EnterLeftArrow"));
	}

	[Fact]
	public void W5_FuelIsBoughtAtTheStationStoppedAndAnEmptyTankAsksForHelp()
	{
		Enter();
		At("FuelStation");
		Tank.currentFuel = 150;
		// Moving: the station asks to stop.
		for (int i = 0; i < 5; i++) {
			Truck.transform.position += Truck.transform.forward * 0.2f;
			Engine.Frame(Host.FrameTime);
		}
		Host.Click("Fuel");
		Assert.True(Notified("You have to Stop!"));
		Engine.Run(0.5f);
		Click("Fuel", 2f);
		Assert.Equal("Fill up 50 litres", Label("FuelAmount"));
		Click("Pay", 2f);
		Assert.Equal(200f, Tank.currentFuel, 1);
		Assert.Equal(500 - 59, Local.Funds);

		Tank.currentFuel = 190;
		Click("Fuel", 2f);
		Click("Ad", 2f);
		Assert.Equal(200f, Tank.currentFuel, 1);

		Tank.currentFuel = 0;
		Engine.Run(1f);
		Assert.Equal("You have no fuel, call for help!", Label("MessageText"));
		Click("OK", 2f);
		Assert.True(Shown("HelpDialog"));
		Click("Pay", 3f);
		Assert.Equal(20f, Tank.currentFuel, 1);
	}

	[Fact]
	public void W6_TheTollGateOpensWhenPaidAndTheFerryGivesItsTicketAfterAnAd()
	{
		Enter();
		At("TollGate");
		IWTollGate gate = GameObject.Find("TollGate").GetComponent<IWTollGate>();
		Assert.True(gate.GateCollider.enabled);
		Click("Toll", 2f);
		Assert.Equal("Pay $20 toll", Label("TollDialog/Pay/Label"));
		Click("Pay", 2f);
		Assert.False(gate.GateCollider.enabled);
		Assert.False(Shown("Toll"));
		Assert.Equal(480, Local.Funds);
		Assert.False(Vehicle.Ticket);

		At("Ferry");
		IWTollGate ferry = GameObject.Find("Ferry").GetComponent<IWTollGate>();
		Click("Toll", 2f);
		Assert.Equal("Pay $40 ferry ticket", Label("TollDialog/Pay/Label"));
		Click("Ad", 2f);
		Assert.False(ferry.GateCollider.enabled);
		Assert.True(Vehicle.Ticket);
	}

	[Fact]
	public void W7_TheCarWashCleansTheTruckForPayOrAnAd()
	{
		Enter();
		Truck.Dirt = 0.4f;
		At("CarWash");
		Click("Carwash", 2f);
		Assert.Equal("Pay $200", Label("CarwashDialog/Pay/Label"));
		Click("Pay", 3f);
		Assert.Equal(1f, Truck.Dirt);
		Assert.Equal(1f, Vehicle.Dirt);
		Assert.Equal(300, Local.Funds);
		Assert.True(Notified("Your vehicle is clean!"));

		Truck.Dirt = 0.2f;
		At("Container4");
		At("CarWash");
		Click("Carwash", 2f);
		Click("Ad", 3f);
		Assert.Equal(1f, Truck.Dirt);
	}

	[Fact]
	public void W8_HelpPutsTheTruckBackOnARoadEntryWith20Fuel()
	{
		Enter();
		At("Container3");
		Tank.currentFuel = 5;
		Click("Help", 2f);
		Assert.Equal("Pay $200", Label("HelpDialog/Pay/Label"));
		Click("Pay", 3f);
		Assert.Equal(25f, Tank.currentFuel, 1);
		Assert.Equal(300, Local.Funds);
		BetterList<IWRoadData> entries = new BetterList<IWRoadData>();
		IWPlayer.Instance.Cell.GetAllTrafficEntries(entries, new BetterList<IWRoadData>());
		bool onEntry = false;
		foreach (IWRoadData rd in entries) {
			Vector3 d = rd.waypoint.Transf.position - Truck.transform.position;
			onEntry |= Mathf.Abs(d.x) < 0.01f && Mathf.Abs(d.z) < 0.01f;
		}
		Assert.True(onEntry);
	}

	[Fact]
	public void W9_TheHUDSwitchesTheTrucksPartsAndTheQuitDialogPauses()
	{
		Enter();
		Click("Camera");
		Assert.Equal("2", Label("CameraName"));
		Assert.Equal(1, Truck.ActiveCamera);
		Click("Headlights");
		Assert.True(Truck.Headlights[0].enabled);
		Click("Beam");
		Assert.Equal("HIGH", Label("Beam/Label"));
		Assert.True(Truck.HighBeams[0].enabled);
		Click("Wipers");
		Assert.Equal(1f, Truck.Wipers.GetFloat("Speed"));
		Click("Cruise");
		Assert.Equal(Color.blue, GameObject.Find("Cruise").GetComponent<UIButton>().defaultColor);
		Click("Beacons");
		Assert.True(Truck.GetComponent<BeaconLight>().IsActive);
		Click("ParkingBrake");
		Assert.Equal(Color.red, GameObject.Find("ParkingBrake/Label").GetComponent<UILabel>().color);
		Click("Minimap");
		Assert.True(IWMinimap.Instance.IsVisible());

		Click("AdjustSeat");
		Assert.False(Shown("Exit"));
		Assert.False(IWMinimap.Instance.IsVisible());
		Host.Slide("SeatUpDown", 1f);
		Click("Continue");
		Assert.True(Shown("Exit"));
		float ud, fb, lr;
		Truck.GetSeatAdjustments(out ud, out fb, out lr);
		Assert.Equal(1f, ud);

		Click("Exit");
		Assert.True(Shown("QuitConfirm"));
		Assert.Equal(0f, Time.timeScale);
		Click("No");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("Network"));
		Input.SetKey(KeyCode.N, true);
		Engine.Run(0.1f);
		Assert.True(Shown("Network"));
		Input.SetKey(KeyCode.N, false);
	}

	[Fact]
	public void W10_SlidersGearButtonsIndicatorsAndHornDriveTheTruck()
	{
		ToMenu(false);
		Drive("Manual");
		AxisPlayerInput input = (AxisPlayerInput)Game.PlayerInput[0];
		float throttle, brake, steer, handbrake;
		Host.Slide("Steering", 1f);
		input.GetInput(out throttle, out brake, out steer, out handbrake);
		Assert.Equal(1f, steer);
		Engine.Run(1f);
		Assert.Equal(0.5f, input.Steering.value);

		Drivetrain dt = Truck.Drivetrain;
		Click("Gear3");
		Assert.Equal(dt.first + 2, dt.gear);
		// Pulling away in third burns the clutch: its button flashes.
		UIEventListener.Get(input.AccelObject).Press(true);
		Host.Slide("Accelerator", 1f);
		UILabel gear3 = GameObject.Find("Gear3/Label").GetComponent<UILabel>();
		bool flashed = false;
		for (int i = 0; i < 60; i++) {
			Engine.Frame(Host.FrameTime);
			flashed |= gear3.color == Color.red;
		}
		Assert.True(flashed);
		UIEventListener.Get(input.AccelObject).Press(false);
		Click("Gear1");
		Assert.Equal(dt.first, dt.gear);

		Click("IndicatorLeft");
		Assert.True(Truck.IndicatorsLeft[0].activeSelf);
		Assert.Equal(Color.green, GameObject.Find("IndicatorLeft").GetComponent<UISprite>().color);
		UIEventListener.Get(input.Horn).Press(true);
		Assert.True(Truck.Horn.isPlaying);
		UIEventListener.Get(input.Horn).Press(false);
		Assert.False(Truck.Horn.isPlaying);
	}

	[Fact]
	public void W10_AConnectedGamepadTakesOverTheControls()
	{
		ToMenu(false);
		Input.SetJoystickNames("Gamepad");
		Drive();
		Assert.False(Shown("Steering"));
		Assert.NotNull(GameObject.Find("__gamepad__"));
		Input.SetButton("DirRight", true);
		Engine.Run(0.1f);
		Input.SetButton("DirRight", false);
		Assert.True(Truck.IndicatorsRight[0].activeSelf);
	}

	[Fact]
	public void W11_LeavingSavesTheTruckAndTheContainersAndAnotherStartGoesOnFromThere()
	{
		Enter();
		Trash(3);
		At("Container5");
		Tank.currentFuel = 123;
		int mileage = Vehicle.Mileage;
		Click("Exit");
		Click("Yes", 2f);
		Engine.Run(6f);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name, StringComparer.OrdinalIgnoreCase);
		Assert.StartsWith("1_-1", Vehicle.SpawnCell);
		Assert.Equal(123f, Vehicle.Fuel, 0);
		Assert.True(Vehicle.Mileage > mileage);
		Assert.True(Data.Containers.Contains(3));

		ToMenu(true);
		Drive();
		Assert.Equal("1_-1", IWPlayer.Instance.Cell.GetKey());
		Assert.Equal(123f, Tank.currentFuel, 0);
		Assert.False(Container(3).gameObject.activeSelf);
		Assert.Equal(6, ActiveIcons());

		// Pausing the game saves it and opens the quit dialog.
		Tank.currentFuel = 99;
		Engine.SendApplicationPause(true);
		Assert.True(Shown("QuitConfirm"));
		Engine.SendApplicationPause(false);
		Click("No");
		Assert.Contains("1_-1", PlayerPrefs.GetString("save"));
	}

	[Fact]
	public void W12_NightLightsTheLampsAndRainFallsOnTheTruckOutsideOnly()
	{
		ToMenu(false);
		Local.DayNightType = 2;
		Drive();
		Assert.True(IWClimate.Instance.Night);
		Assert.True(Truck.Headlights[0].enabled);

		GameObject screen = Truck.RainEffects[0];
		IWClimate.Instance.SwitchRain();
		Engine.Run(0.1f);
		Assert.True(screen.activeSelf);
		Assert.True(Shown("Rain"));
		// A street light lit by night as its cell comes near.
		At("Container4");
		Assert.True(IWManager.Instance.Cells["0_-2"].cell.GetComponentInChildren<IWStreetLight>().GetComponentInChildren<Light>().enabled);
		At("DepotDoor");
		At("DepotBay");
		Engine.Run(1f);
		Assert.False(screen.activeSelf);
		// Inside the depot it is noon.
		Assert.Equal(0.5f, IWClimate.Instance.TimeOfDay);
	}

	[Fact]
	public void Routes_GoToTheNearestDestinationFirstAndPassOverFilteredOnes()
	{
		Enter();
		IWManager iw = IWManager.Instance;
		IWPlayer p = IWPlayer.Instance;
		IWManager.IWRouteData[] routes = iw.FindDestinationRoute(p.Cell, p.Waypoint, IWDestinationType.IWDestination2, 3);
		Assert.Equal(3, routes.Length);
		Assert.Equal("0_0", routes[0].path[0].GetKey());
		Assert.Single(routes[0].path);
		Assert.Equal(3, (int)(long)((System.Collections.IList)routes[0].destination.Data.custom)[0]);
		Assert.Equal(2, routes[1].path.Count);
		Assert.Equal(2, routes[2].path.Count);

		routes = iw.FindDestinationRoute(p.Cell, p.Waypoint, IWDestinationType.IWDestination2, 1, delegate(object arg) {
			return (int)(long)((System.Collections.IList)((IWAssetData)arg).custom)[0] != 3;
		});
		Assert.Equal(2, routes[0].path.Count);

		routes = iw.FindDestinationRoute(p.Cell, p.Waypoint, IWDestinationType.IWDestination3);
		Assert.Equal("1_-2", routes[0].path[routes[0].path.Count - 1].GetKey());
		Assert.Equal(4, routes[0].path.Count);
		Assert.Null(iw.FindRouteToCell(3, -2, IWDirection.IWWest, p.Waypoint, IWDestinationType.IWDestination2));
	}

	[Fact]
	public void Routes_NoneLeadFromARoadThatEndsNowhere()
	{
		ToMenu(false);
		Vehicle.SpawnCell = "3_-2 West";
		Drive();
		IWPlayer p = IWPlayer.Instance;
		Assert.Equal("3_-2", p.Cell.GetKey());
		IWManager.IWRouteData[] routes = IWManager.Instance.FindDestinationRoute(p.Cell, p.Waypoint, IWDestinationType.IWDestination2, 3);
		Assert.Single(routes);
		Assert.Equal(7, Container(7).Number);
		Click("GPS");
		Click("ToDepot");
		Assert.True(Notified("Unable to find path to garbage depot!"));
		Click("GPS");
		Click("ToFuel");
		Assert.True(Notified("Unable to find path to fuel station!"));
	}
}
