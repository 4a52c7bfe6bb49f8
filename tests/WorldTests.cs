/*
 * Drives the running game through TestGame and checks the world's jobs and its routing. Each test
 * begins with TestGame.Enter or TestGame.Start. It then moves the truck to named places with
 * TestGame.At and clicks HUD buttons, letting the engine run for a given number of seconds.
 * Results are read from singletons such as IWManager, IWPlayer, IWClimate, IWMinimap,
 * TrafficSystem and ProcessingPlant, and from labels and notifications. The static helpers at the
 * top locate the fuel tank, trash containers and minimap icons so that assertions stay short.
 * xUnit puts every test of the "engine" collection in one collection, so these tests never run in
 * parallel with each other over the shared engine state.
 */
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
	/// <summary>
	/// Tests set currentFuel on this first drivetrain tank directly to stage a fuel level before
	/// clicking Fuel, Help or Pay.
	/// </summary>
	static FuelTank Tank
	{
		get { return TestGame.Truck.Drivetrain.fuelTanks[0]; }
	}

	/// <summary>
	/// Passes the seconds on to TestGame.Click. Callers raise it to 2, 3 or 8 after clicks that
	/// open dialogs or wait for a load, unload or payment to finish.
	/// </summary>
	static void Click(string name, float seconds = 1f)
	{
		TestGame.Click(name, seconds);
	}

	static bool Shown(string name)
	{
		// Unity's GameObject.Find returns only active objects, so a hidden button or dialog counts
		// as not shown, just like an absent one.
		GameObject go = GameObject.Find(name);
		return go != null;
	}

	/// <summary>
	/// Searches every cell entry for a trash container with the given number and returns the first
	/// match. Entries whose cell is null are skipped, since they have no assets to scan. The result
	/// is null when nothing matches, so a caller that dereferences it needs the container's cell to
	/// be loaded.
	/// </summary>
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
		// Passing true includes inactive children, so icons hidden for emptied containers are
		// still counted; only the "TrashIcon" name prefix selects them.
		foreach (Transform t in IWMinimap.Instance.Panel.transform.GetComponentsInChildren<Transform>(true)) {
			if (t.name.StartsWith("TrashIcon"))
				icons.Add(t.gameObject);
		}
		return icons;
	}

	static int ActiveIcons()
	{
		// Counts only icons whose own active flag is set. W2 uses it to see seven drop to six
		// after one container is emptied.
		return MinimapIcons().FindAll(delegate(GameObject g) { return g.activeSelf; }).Count;
	}

	/// <summary>
	/// Empties the container: stop at it, Trash, the press loads it, /container/ answers.
	/// </summary>
	static void Trash(int number)
	{
		// Arriving at the container is what makes the Trash button appear. The 8 seconds give the
		// load time to finish before the caller asserts.
		TestGame.At("Container" + number);
		Click("Trash", 8f);
	}

	[Fact]
	public void W1_TheMapLoadsTheTruckSpawnsAndEveryContainerIsOnTheMinimap()
	{
		TestGame.Enter();
		Assert.True(IWManager.Instance.IsReady());
		Assert.Equal("world.json", IWManager.Instance.MapName);
		Assert.Equal("0_0", IWPlayer.Instance.Cell.GetKey());
		// The spawn cell is stored as a cell key followed by a direction, separated by a space.
		Assert.Equal("0_0 IWNorth", TestGame.Vehicle.SpawnCell);
		Assert.Equal(7, MinimapIcons().Count);
		Assert.Equal(7, ActiveIcons());
		Assert.True(IWClimate.Instance.enabled);
		Assert.True(IWClimate.Instance.CanRain);
		Assert.Equal(TestGame.Local.DayLength, IWClimate.Instance.DayLength);
		float time = IWClimate.Instance.TimeOfDay;
		Engine.Run(12f);
		// Time of day advances by elapsed seconds over DayLength. For example, with a DayLength of
		// 1200, 12 seconds add 0.01; the match is to 3 decimal places.
		Assert.Equal(time + 12f / TestGame.Local.DayLength, IWClimate.Instance.TimeOfDay, 3);
		Assert.True(Shown("Exit") && Shown("Steering") && Shown("Drive"));
		Assert.Equal("500", TestGame.Label("Funds"));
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
		TestGame.Enter();
		// At spawn no container is close enough, so the Trash button is hidden until the truck
		// reaches Container3.
		Assert.False(Shown("Trash"));
		TestGame.At("Container3");
		Assert.True(Shown("Trash"));
		Click("Trash", 8f);
		Assert.True(TestGame.Vehicle.Garbage > 0);
		Assert.Equal(TestGame.Vehicle.Garbage.ToString(), TestGame.Label("GarbageAmount"));
		Assert.Equal(1, TestGame.Vehicle.Containers);
		Assert.Equal(6, ActiveIcons());
		TestGame.At("Container5");
		// Leaving for Container5 and coming back makes the game check Container3 afresh; being
		// empty, it is not offered.
		TestGame.At("Container3");
		Assert.False(Shown("Trash"));
		// An hour later (the refill time, in real seconds) it is full again.
		Dictionary<int, ContainerState> states = (Dictionary<int, ContainerState>)typeof(GTSGameManager)
			.GetField("_containers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(TestGame.Game);
		// The deadline was set at trashing time to now plus RefillTime. The 60-second lower margin
		// absorbs the time the test has run since then.
		Assert.InRange(states[3].RefillTime - SSTools.Seconds(), TestGame.Game.RefillTime - 60, TestGame.Game.RefillTime);
		// Moving the deadline one second into the past lets the next 1.5 seconds of engine time
		// refill the container and show its icon again.
		states[3].RefillTime = SSTools.Seconds() - 1;
		Engine.Run(1.5f);
		Assert.Equal(7, ActiveIcons());
		// Left and come back to, it is offered again.
		TestGame.At("Container5");
		TestGame.At("Container3");
		Assert.True(Shown("Trash"));

		// A load the server refuses (it knows the truck no more) gives the truck back and says so.
		object known = APIManager.Instance.Vehicles[0];
		// With the vehicle list emptied, the load is refused. The vehicle is added back right
		// after so the later steps in this test work.
		APIManager.Instance.Vehicles.Clear();
		Trash(5);
		Assert.True(TestGame.Truck.enabled);
		Assert.True(TestGame.Notified("errVehicle"));
		APIManager.Instance.Vehicles.Add(known);

		// A truck that one more container fills is sent to the depot.
		TestGame.Vehicle.Prefab.GetComponent<VehicleInputManager>().GetCompactor(TestGame.Vehicle.ActiveCompactor).Capacity = TestGame.Vehicle.Garbage + 50;
		Trash(4);
		Assert.True(TestGame.Vehicle.Garbage >= TestGame.Vehicle.GarbageCapacity);
		Assert.True(TestGame.Notified("Navigating to depot!"));
		Assert.Equal("12km", TestGame.Label("RouteDistance"));
		TestGame.At("Container5");
		// A full truck is refused at Container5: the Trash click only notifies, and the garbage
		// count must not change.
		int garbage = TestGame.Vehicle.Garbage;
		Click("Trash");
		Assert.True(TestGame.Notified("Your truck is full - return to the depot!"));
		Assert.Equal(garbage, TestGame.Vehicle.Garbage);
	}

	[Fact]
	public void W3_TheDepotDoorOpensAndTheBayUnloadsIntoThePlant()
	{
		TestGame.Enter();
		Trash(3);
		int garbage = TestGame.Vehicle.Garbage;
		// The truck reaches the depot by way of Container4, then stops first at the door and then
		// in the bay.
		TestGame.At("Container4");
		TestGame.At("DepotDoor");
		IWDepot depot = IWManager.Instance.Cells["1_-2"].cell.GetComponentInChildren<IWDepot>();
		// Being at the door sets the animator's Open parameter. One second of running lets the
		// state machine reach the Open state.
		Assert.True(depot.Door.GetBool("Open"));
		Engine.Run(1f);
		Assert.True(depot.Door.GetCurrentAnimatorStateInfo(0).IsName("Open"));
		TestGame.At("DepotBay");
		// Entering the bay clears Open again, so the door closes behind the truck.
		Assert.False(depot.Door.GetBool("Open"));
		// An unload the server refuses (it knows the truck no more) gives the truck back and says so.
		object known = APIManager.Instance.Vehicles[0];
		APIManager.Instance.Vehicles.Clear();
		Click("Unload", 8f);
		Assert.True(TestGame.Truck.enabled);
		Assert.True(TestGame.Notified("errVehicle"));
		APIManager.Instance.Vehicles.Add(known);
		// After the refused unload the truck goes back through the door and into the bay before
		// the unload is retried.
		TestGame.At("DepotDoor");
		TestGame.At("DepotBay");
		Click("Unload", 8f);
		Assert.Equal(0, TestGame.Vehicle.Garbage);
		Assert.Equal("0", TestGame.Label("GarbageAmount"));
		// The plant may hold up to 20 less than the truck carried, so a range is checked rather
		// than an exact amount.
		Assert.InRange(ProcessingPlant.Instance.Amount, garbage - 20, garbage);
		// The displays follow the plant (/process/ each second).
		Engine.Run(1.5f);
		Assert.Equal(ProcessingPlant.Instance.Amount.ToString(), TestGame.Label("DepotAmount"));
		Assert.Equal(TestGame.Local.Funds.ToString(), TestGame.Label("DepotFunds"));
	}

	[Fact]
	public void W4_GPSShowsTheRouteWithArrowsAndItsDistance()
	{
		TestGame.Enter();
		Click("GPS");
		Click("ToDepot");
		// Distance from the spawn cell to the depot, as the GPS label shows it.
		Assert.Equal("18km", TestGame.Label("RouteDistance"));
		Transform arrow = IWPlayer.Instance.Cell.transform.Find("DirectionArrow");
		Assert.True(arrow.gameObject.activeSelf);
		Click("GPS");
		Click("ToFuel");
		Assert.Equal("6km", TestGame.Label("RouteDistance"));
		// The arrow points east, to the station's cell.
		Assert.Equal(90f, arrow.eulerAngles.y, 1);
		TestGame.At("FuelStation");
		// Reaching the station ends the route: its distance label and cell arrow are hidden, and
		// an entry arrow shows instead.
		Assert.False(Shown("RouteDistance"));
		Assert.False(arrow.gameObject.activeSelf);
		Assert.True(Shown("EnterRightArrow") || Shown("EnterLeftArrow"));
	}

	[Fact]
	public void W5_FuelIsBoughtAtTheStationStoppedAndAnEmptyTankAsksForHelp()
	{
		TestGame.Enter();
		TestGame.At("FuelStation");
		Tank.currentFuel = 150;
		// Moving: the station asks to stop.
		Host.Slide("Accelerator", 1f);
		Engine.Run(1f);
		Host.Click("Fuel");
		Assert.True(TestGame.Notified("You have to Stop!"));
		// The gauge is fill over capacity: 150 of 200 litres gives 0.75.
		Assert.Equal(0.75f, GameObject.Find("FuelLevel").GetComponent<UISprite>().fillAmount, 2);
		Host.Slide("Accelerator", 0f);
		Engine.Run(0.5f);
		Host.Slide("Accelerator", 0.5f);
		Click("Fuel", 2f);
		// The offer is the rest of the tank: 200 − 150 = 50 litres.
		Assert.Equal("Fill up 50 litres", TestGame.Label("FuelAmount"));
		Click("Pay", 2f);
		Assert.Equal(200f, Tank.currentFuel, 1);
		// Paying for those 50 litres takes 59 from the starting 500 funds.
		Assert.Equal(500 - 59, TestGame.Local.Funds);

		Tank.currentFuel = 190;
		Click("Fuel", 2f);
		// Watching an ad instead of paying also fills the tank to 200.
		Click("Ad", 2f);
		Assert.Equal(200f, Tank.currentFuel, 1);

		// At zero fuel, the game shows the no-fuel message within a second. OK then leads to the
		// help dialog, and paying there leaves 20 litres.
		Tank.currentFuel = 0;
		Engine.Run(1f);
		Assert.Equal("You have no fuel, call for help!", TestGame.Label("MessageText"));
		Click("OK", 2f);
		Assert.True(Shown("HelpDialog"));
		Click("Pay", 3f);
		Assert.Equal(20f, Tank.currentFuel, 1);
	}

	[Fact]
	public void W6_TheTollGateOpensWhenPaidAndTheFerryGivesItsTicketAfterAnAd()
	{
		TestGame.Enter();
		TestGame.At("TollGate");
		IWTollGate gate = GameObject.Find("TollGate").GetComponent<IWTollGate>();
		// An enabled collider is the closed barrier; paying disables it so the truck can pass.
		Assert.True(gate.GateCollider.enabled);
		Click("Toll", 2f);
		Assert.Equal("Pay $20 toll", TestGame.Label("TollDialog/Pay/Label"));
		Click("Pay", 2f);
		Assert.False(gate.GateCollider.enabled);
		Assert.False(Shown("Toll"));
		// 500 starting funds minus the $20 toll gives 480. The toll does not grant a ferry ticket;
		// only the ferry does.
		Assert.Equal(480, TestGame.Local.Funds);
		Assert.False(TestGame.Vehicle.Ticket);

		TestGame.At("Ferry");
		IWTollGate ferry = GameObject.Find("Ferry").GetComponent<IWTollGate>();
		Click("Toll", 2f);
		Assert.Equal("Pay $40 ferry ticket", TestGame.Label("TollDialog/Pay/Label"));
		Click("Ad", 2f);
		Assert.False(ferry.GateCollider.enabled);
		Assert.True(TestGame.Vehicle.Ticket);

		// A car still at the toll gate when it is hidden (as the depot hides its cell's assets)
		// leaves unseen: the next car opens the gate again.
		SimpleTraffic car = TrafficSystem.Instance().Cars[0];
		// The car is disabled so it stays where it is placed instead of driving on.
		car.enabled = false;
		car.transform.position = gate.transform.position;
		Engine.Run(0.1f);
		// The gate is hidden while the car stands in it, and the car is then lifted 50 units out
		// of reach. When the gate is shown and the car returns, the gate must open again.
		gate.Show(false);
		car.transform.position += Vector3.up * 50f;
		Engine.Run(0.1f);
		gate.Show(true);
		car.transform.position = gate.transform.position;
		Engine.Run(0.1f);
		Assert.False(gate.GateCollider.enabled);
	}

	[Fact]
	public void W7_TheCarWashCleansTheTruckForPayOrAnAd()
	{
		TestGame.Enter();
		TestGame.Truck.Dirt = 0.4f;
		TestGame.At("CarWash");
		Click("Carwash", 2f);
		Assert.Equal("Pay $200", TestGame.Label("CarwashDialog/Pay/Label"));
		Click("Pay", 3f);
		Assert.Equal(1f, TestGame.Truck.Dirt);
		Assert.Equal(1f, TestGame.Vehicle.Dirt);
		// 500 minus the $200 wash gives 300. Both the truck's dirt and the saved vehicle's dirt go
		// to 1, which is clean.
		Assert.Equal(300, TestGame.Local.Funds);
		Assert.True(TestGame.Notified("Your vehicle is clean!"));

		TestGame.Truck.Dirt = 0.2f;
		// Leaving for Container4 and returning lets the car wash be offered a second time, this
		// time for an ad.
		TestGame.At("Container4");
		TestGame.At("CarWash");
		Click("Carwash", 2f);
		Click("Ad", 3f);
		Assert.Equal(1f, TestGame.Truck.Dirt);
	}

	[Fact]
	public void W8_HelpPutsTheTruckBackOnARoadEntryWith20Fuel()
	{
		TestGame.Enter();
		TestGame.At("Container3");
		Tank.currentFuel = 5;
		Click("Help", 2f);
		Assert.Equal("Pay $200", TestGame.Label("HelpDialog/Pay/Label"));
		Click("Pay", 3f);
		// Help adds 20 litres to the 5 left, giving 25, and costs $200 of the 500.
		Assert.Equal(25f, Tank.currentFuel, 1);
		Assert.Equal(300, TestGame.Local.Funds);
		BetterList<IWRoadData> entries = new BetterList<IWRoadData>();
		IWPlayer.Instance.Cell.GetAllTrafficEntries(entries, new BetterList<IWRoadData>());
		bool onEntry = false;
		// The truck counts as placed on an entry when it matches an entry waypoint within 0.01 on
		// x and z; height is ignored.
		foreach (IWRoadData rd in entries) {
			Vector3 d = rd.waypoint.Transf.position - TestGame.Truck.transform.position;
			onEntry |= Mathf.Abs(d.x) < 0.01f && Mathf.Abs(d.z) < 0.01f;
		}
		Assert.True(onEntry);
	}

	[Fact]
	public void W9_TheHUDSwitchesTheTrucksPartsAndTheQuitDialogPauses()
	{
		TestGame.Enter();
		Click("Camera");
		// The camera label is one-based while ActiveCamera is zero-based: label "2" is index 1.
		Assert.Equal("2", TestGame.Label("CameraName"));
		Assert.Equal(1, TestGame.Truck.ActiveCamera);
		Click("Headlights");
		Assert.True(TestGame.Truck.Headlights[0].enabled);
		Click("Beam");
		Assert.Equal("HIGH", TestGame.Label("Beam/Label"));
		Assert.True(TestGame.Truck.HighBeams[0].enabled);
		Click("Wipers");
		Assert.Equal(1f, TestGame.Truck.Wipers.GetFloat("Speed"));
		Click("Cruise");
		Assert.Equal(Color.blue, GameObject.Find("Cruise").GetComponent<UIButton>().defaultColor);
		Click("Beacons");
		Assert.True(TestGame.Truck.GetComponent<BeaconLight>().IsActive);
		Click("ParkingBrake");
		Assert.Equal(Color.red, GameObject.Find("ParkingBrake/Label").GetComponent<UILabel>().color);
		Click("Minimap");
		Assert.True(IWMinimap.Instance.IsVisible());

		Click("AdjustSeat");
		// Seat adjustment hides the driving HUD and the minimap until Continue is pressed.
		Assert.False(Shown("Exit"));
		Assert.False(IWMinimap.Instance.IsVisible());
		Host.Slide("SeatUpDown", 1f);
		Click("Continue");
		Assert.True(Shown("Exit"));
		float ud, fb, lr;
		TestGame.Truck.GetSeatAdjustments(out ud, out fb, out lr);
		Assert.Equal(1f, ud);

		Click("Exit");
		Assert.True(Shown("QuitConfirm"));
		// The quit dialog pauses the game by zeroing timeScale, and No restores it to 1.
		Assert.Equal(0f, Time.timeScale);
		Click("No");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("Network"));
		// Holding N for a frame's worth of running shows the Network panel.
		Input.SetKey(KeyCode.N, true);
		Engine.Run(0.1f);
		Assert.True(Shown("Network"));
		Input.SetKey(KeyCode.N, false);
	}

	[Fact]
	public void W10_SlidersGearButtonsIndicatorsAndHornDriveTheTruck()
	{
		TestGame.Start();
		TestGame.Drive("Manual");
		AxisPlayerInput input = (AxisPlayerInput)TestGame.Game.PlayerInput[0];
		float throttle, brake, steer, handbrake;
		Host.Slide("Steering", 1f);
		// Full right on the steering slider reads back as steer 1 from the axis input.
		input.GetInput(out throttle, out brake, out steer, out handbrake);
		Assert.Equal(1f, steer);
		UIEventListener.Get(input.SteerObject).Press(false);
		Engine.Run(1f);
		// Releasing the slider returns it to its centre value of 0.5 within a second.
		Assert.Equal(0.5f, input.Steering.value);

		Drivetrain dt = TestGame.Truck.Drivetrain;
		Click("Gear3");
		// Gears are indexed from dt.first, so the third forward gear is first + 2.
		Assert.Equal(dt.first + 2, dt.gear);
		// Pulling away in third burns the clutch: its button flashes.
		Host.Slide("Accelerator", 1f);
		UILabel gear3 = GameObject.Find("Gear3/Label").GetComponent<UILabel>();
		bool flashed = false;
		// The flash is intermittent, so 60 frames are sampled and any red frame counts.
		for (int i = 0; i < 60; i++) {
			Engine.Frame(Host.FrameTime);
			flashed |= gear3.color == Color.red;
		}
		Assert.True(flashed);
		Host.Slide("Accelerator", 0f);
		Engine.Run(3f);
		Click("Gear1");
		Assert.Equal(dt.first, dt.gear);

		// The accelerator drives forward in a forward gear and back in reverse; the HUD shows the speed.
		Transform truck = TestGame.Truck.transform;
		Vector3 from = truck.position;
		Host.Slide("Accelerator", 1f);
		Engine.Run(2f);
		// The displacement projected on the truck's forward axis must exceed one unit forward, and
		// in reverse one unit backward.
		Assert.True(Vector3.Dot(truck.position - from, truck.forward) > 1f);
		// Moving speed must read as a whole number with no leading zero, followed by " km/h".
		Assert.Matches("^[1-9][0-9]* km/h$", TestGame.Label("Speed"));
		Host.Slide("Accelerator", 0f);
		Engine.Run(2f);
		Assert.Equal("0 km/h", TestGame.Label("Speed"));
		Click("GearR");
		from = truck.position;
		Host.Slide("Accelerator", 1f);
		Engine.Run(2f);
		Assert.True(Vector3.Dot(truck.position - from, truck.forward) < -1f);
		// Releasing the accelerator's press stops the reverse drive before the indicator and horn
		// checks.
		UIEventListener.Get(input.AccelObject).Press(false);

		Click("IndicatorLeft");
		Assert.True(TestGame.Truck.IndicatorsLeft[0].activeSelf);
		Assert.Equal(Color.green, GameObject.Find("IndicatorLeft").GetComponent<UISprite>().color);
		UIEventListener.Get(input.Horn).Press(true);
		Assert.True(TestGame.Truck.Horn.isPlaying);
		UIEventListener.Get(input.Horn).Press(false);
		Assert.False(TestGame.Truck.Horn.isPlaying);
	}

	[Fact]
	public void W10_AConnectedGamepadTakesOverTheControls()
	{
		TestGame.Start();
		// The joystick name is set before Drive, so the HUD sliders are left out and the gamepad
		// object is created.
		Input.SetJoystickNames("Gamepad");
		TestGame.Drive();
		Assert.False(Shown("Steering"));
		Assert.NotNull(GameObject.Find("__gamepad__"));
		Input.SetButton("DirRight", true);
		Engine.Run(0.1f);
		Input.SetButton("DirRight", false);
		Assert.True(TestGame.Truck.IndicatorsRight[0].activeSelf);
	}

	[Fact]
	public void W11_LeavingSavesTheTruckAndTheContainersAndAnotherStartGoesOnFromThere()
	{
		TestGame.Enter();
		Trash(3);
		TestGame.At("Container5");
		Tank.currentFuel = 123;
		int mileage = TestGame.Vehicle.Mileage;
		Click("Exit");
		// Yes confirms leaving. The 6 extra seconds let the save finish and the Menu scene load.
		Click("Yes", 2f);
		Engine.Run(6f);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name, StringComparer.OrdinalIgnoreCase);
		// The truck was last at Container5, so its cell 1_-1 becomes the next spawn cell.
		Assert.StartsWith("1_-1", TestGame.Vehicle.SpawnCell);
		Assert.Equal(123f, TestGame.Vehicle.Fuel, 0);
		Assert.True(TestGame.Vehicle.Mileage > mileage);
		Assert.True(TestGame.Data.Containers.Contains(3));

		TestGame.Start(true);
		TestGame.Drive();
		Assert.Equal("1_-1", IWPlayer.Instance.Cell.GetKey());
		Assert.Equal(123f, Tank.currentFuel, 0);
		// The container emptied before leaving stays hidden after the restart, and its icon stays
		// off, leaving six.
		Assert.False(Container(3).gameObject.activeSelf);
		Assert.Equal(6, ActiveIcons());

		// Pausing the game saves it and opens the quit dialog.
		Tank.currentFuel = 99;
		// An application pause opens the quit dialog and writes the save. That save must name the
		// truck's current cell.
		Engine.SendApplicationPause(true);
		Assert.True(Shown("QuitConfirm"));
		Engine.SendApplicationPause(false);
		Click("No");
		Assert.Contains("1_-1", PlayerPrefs.GetString("save"));
	}

	[Fact]
	public void W12_NightLightsTheLampsAndRainFallsOnTheTruckOutsideOnly()
	{
		TestGame.Start();
		// Day/night type 2 starts the world at night, so the headlights come on as the truck
		// spawns.
		TestGame.Local.DayNightType = 2;
		TestGame.Drive();
		Assert.True(IWClimate.Instance.Night);
		Assert.True(TestGame.Truck.Headlights[0].enabled);

		GameObject screen = TestGame.Truck.RainEffects[0];
		// Switching rain on shows both the truck's windscreen effect and the Rain object outside.
		IWClimate.Instance.SwitchRain();
		Engine.Run(0.1f);
		Assert.True(screen.activeSelf);
		Assert.True(Shown("Rain"));
		// A street light lit by night as its cell comes near.
		TestGame.At("Container4");
		// A street light in cell 0_-2 is lit once the truck nears it at night.
		Assert.True(IWManager.Instance.Cells["0_-2"].cell.GetComponentInChildren<IWStreetLight>().GetComponentInChildren<Light>().enabled);
		TestGame.At("DepotDoor");
		TestGame.At("DepotBay");
		Engine.Run(1f);
		// In the depot bay the rain screen turns off and the time of day is pinned at 0.5.
		Assert.False(screen.activeSelf);
		// Inside the depot it is noon.
		Assert.Equal(0.5f, IWClimate.Instance.TimeOfDay);
	}

	[Fact]
	public void Routes_GoToTheNearestDestinationFirstAndPassOverFilteredOnes()
	{
		TestGame.Enter();
		IWManager iw = IWManager.Instance;
		IWPlayer p = IWPlayer.Instance;
		// Asks for up to three routes to destinations of this type. The nearest one lies in the
		// truck's own cell, so its path is that single cell.
		IWManager.IWRouteData[] routes = iw.FindDestinationRoute(p.Cell, p.Waypoint, IWDestinationType.IWDestination2, 3);
		Assert.Equal(3, routes.Length);
		Assert.Equal("0_0", routes[0].path[0].GetKey());
		Assert.Single(routes[0].path);
		// The custom data comes back as a list whose first item is a long, so it is cast to long
		// before int.
		Assert.Equal(3, (int)(long)((System.Collections.IList)routes[0].destination.Data.custom)[0]);
		Assert.Equal(2, routes[1].path.Count);
		Assert.Equal(2, routes[2].path.Count);

		// The filter rejects the destination whose first custom item is 3, so the nearest
		// remaining one needs two cells.
		routes = iw.FindDestinationRoute(p.Cell, p.Waypoint, IWDestinationType.IWDestination2, 1, delegate(object arg) {
			return (int)(long)((System.Collections.IList)((IWAssetData)arg).custom)[0] != 3;
		});
		Assert.Equal(2, routes[0].path.Count);

		// The route to the depot type ends in the depot's cell 1_-2 after four cells.
		routes = iw.FindDestinationRoute(p.Cell, p.Waypoint, IWDestinationType.IWDestination3);
		Assert.Equal("1_-2", routes[0].path[routes[0].path.Count - 1].GetKey());
		Assert.Equal(4, routes[0].path.Count);
		// No route of this type starts from cell 3_-2 facing west, so the call returns null.
		Assert.Null(iw.FindRouteToCell(3, -2, IWDirection.IWWest, p.Waypoint, IWDestinationType.IWDestination2));
	}

	[Fact]
	public void Routes_NoneLeadFromARoadThatEndsNowhere()
	{
		TestGame.Start();
		// From this spawn on a road that ends nowhere, only one destination is reachable, and
		// neither the depot nor the fuel station has a path.
		TestGame.Vehicle.SpawnCell = "3_-2 West";
		TestGame.Drive();
		IWPlayer p = IWPlayer.Instance;
		Assert.Equal("3_-2", p.Cell.GetKey());
		IWManager.IWRouteData[] routes = IWManager.Instance.FindDestinationRoute(p.Cell, p.Waypoint, IWDestinationType.IWDestination2, 3);
		Assert.Single(routes);
		Assert.Equal(7, (int)(long)((System.Collections.IList)routes[0].destination.Data.custom)[0]);
		Click("GPS");
		Click("ToDepot");
		Assert.True(TestGame.Notified("Unable to find path to garbage depot!"));
		Click("GPS");
		Click("ToFuel");
		Assert.True(TestGame.Notified("Unable to find path to fuel station!"));
	}

	[Fact]
	public void Routes_AReRouteHidesTheOldArrowsARouteReachedAtSpawnLeavesNoDistanceAndSpawnLampsSeeTheNight()
	{
		TestGame.Start();
		TestGame.Local.DayNightType = 2;
		TestGame.Drive();
		// Lamps in these three cells are already lit at spawn, because the night setting applies
		// before the cells load.
		foreach (string key in new string[] { "0_0", "0_1", "1_-1" })
			Assert.True(IWManager.Instance.Cells[key].cell.GetComponentInChildren<IWStreetLight>().GetComponentInChildren<Light>().enabled);
		// The nearest container is in the spawn cell: its route is reached at once.
		Assert.False(Shown("RouteDistance"));

		// The way to the depot runs east by 0_0 and 1_0; south by 0_-1 the truck is re-routed.
		Click("GPS");
		Click("ToDepot");
		// Driving south to Container4 re-routes the truck, so the arrows in 0_0 and 1_0 from the
		// old route must be hidden.
		TestGame.At("Container4");
		Assert.False(IWManager.Instance.Cells["0_0"].cell.transform.Find("DirectionArrow").gameObject.activeSelf);
		Assert.False(IWManager.Instance.Cells["1_0"].cell.transform.Find("DirectionArrow").gameObject.activeSelf);
	}
}
