using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The truck's rules, on the truck the world spawns: fuel, travel, its saved state and gear, and
/// the press reporting each load and unload once.
/// </summary>
[Collection("engine")]
public class TruckTests
{
	static VehicleProperties Vehicle
	{
		get { return GameObject.Find("_GameData_").GetComponent<GameDataProperties>().GetVehicle(LocalPlayer.Instance().VehicleID); }
	}

	static GTSGameManager Game
	{
		get { return GameManager.Instance() as GTSGameManager; }
	}

	static VehicleInputManager Truck
	{
		get { return Game.VIM; }
	}

	/// <summary>
	/// From the welcome sheet (keepSave: a later start on the same device), Start and Play until
	/// the world has faded in with the truck spawned.
	/// </summary>
	static void Enter(bool keepSave = false)
	{
		TestGame.Fresh(keepSave);
		WelcomeSheet.gbFirstTime = true;
		TestGame.ToMenu();
		Host.Click("OK");
		TestGame.Click("Start", 2f);
		Host.Click("Play");
		for (int i = 0; i < 40 && !(Game != null && Truck != null && !OverlayManager.Instance.IsPlaying()
			&& !OverlayManager.Instance.Black.gameObject.activeSelf); i++)
			Engine.Run(0.5f);
		Assert.NotNull(Truck);
	}

	/// <summary>
	/// Drives to the world object (Host.Drive) and stops there.
	/// </summary>
	static void At(string name)
	{
		Assert.True(Host.Drive(name), "no object " + name + "\n" + Host.Screen());
		Engine.Run(1f);
	}

	/// <summary>
	/// How many requests for the address the game sends its server while the action runs, as
	/// APIManager logs them in beta builds.
	/// </summary>
	static int Requests(string url, Action action)
	{
		TextWriter err = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		Globals.Beta = true;
		try {
			action();
		} finally {
			Globals.Beta = false;
			Console.SetError(err);
		}
		return log.ToString().Split(new string[] { "APIManagerLocal: " + url + "," }, StringSplitOptions.None).Length - 1;
	}

	[Fact]
	public void AddFuelStopsAtTheTankAndDrivingBurnsWhatItCounts()
	{
		Enter();
		FuelTank tank = Truck.Drivetrain.fuelTanks[0];
		Truck.AddFuel(tank.tankCapacity);
		Assert.Equal(tank.tankCapacity, Truck.GetFuelLevel());
		Assert.Equal(0f, Truck.GetFuelConsumed());

		// Litres per 100 km.
		Vector3 from = Truck.transform.position;
		At("Container4");
		float burnt = (Truck.transform.position - from).magnitude * Vehicle.Engine.FuelConsumption / 100000f;
		Assert.True(burnt > 0.01f);
		Assert.Equal(burnt, Truck.GetFuelConsumed(), 3);
		Assert.Equal(tank.tankCapacity - burnt, Truck.GetFuelLevel(), 3);
		Truck.AddFuel(20);
		Assert.Equal(tank.tankCapacity, Truck.GetFuelLevel());
		Assert.Equal(burnt, Truck.GetFuelConsumed(), 3);
	}

	[Fact]
	public void TravelCountsButAWorldShiftAndAResetDoNot()
	{
		Enter();
		At("Container3");
		Vector3 from = Truck.transform.position;
		int travel = Truck.TravelDistance;
		At("CarWash");
		float d = (Truck.transform.position - from).magnitude;
		Assert.InRange(Truck.TravelDistance - travel, d - 1, d + 1);

		// The car wash recentres the world on the truck's cell: the truck moves with it.
		travel = Truck.TravelDistance;
		float used = Truck.GetFuelConsumed();
		from = Truck.transform.position;
		Transform cell = IWPlayer.Instance.Cell.transform;
		Vector3 shift = cell.position;
		TestGame.Click("Carwash", 2f);
		shift = cell.position - shift;
		Assert.True(shift.magnitude > 1);
		Assert.True((Truck.transform.position - from - shift).magnitude < 0.01f);
		Assert.Equal(travel, Truck.TravelDistance);
		Assert.Equal(used, Truck.GetFuelConsumed());

		Truck.transform.position = Truck.transform.position + new Vector3(30, 0, 40);
		Truck.ResetDistancePosition();
		Engine.Run(0.5f);
		Assert.Equal(travel, Truck.TravelDistance);
	}

	[Fact]
	public void TheGearButtonsReachTheDrivetrainAndAnotherStartResumesInPoseAndGear()
	{
		Enter();
		At("Container5");
		Drivetrain dt = Truck.Drivetrain;
		TestGame.Click("Reverse");
		Assert.Equal(dt.firstReverse, dt.gear);
		Vector3 offset = Truck.transform.position - IWPlayer.Instance.Cell.transform.position;
		float heading = Truck.transform.eulerAngles.y;
		TestGame.Click("Exit");
		TestGame.Click("Yes", 8f);

		Enter(true);
		dt = Truck.Drivetrain;
		Assert.Equal(dt.firstReverse, dt.gear);
		Vector3 back = Truck.transform.position - IWPlayer.Instance.Cell.transform.position;
		Assert.True((back - offset).magnitude < 0.01f, back + " " + offset);
		Assert.Equal(heading, Truck.transform.eulerAngles.y, 1);
		TestGame.Click("Drive");
		Assert.Equal(dt.first, dt.gear);
	}

	[Fact]
	public void ThePressReportsTheContainerOnceAndTheUnloadOnce()
	{
		Enter();
		int total = LocalPlayer.Instance().Containers;
		At("Container3");
		Assert.Equal(1, Requests("/container/", delegate() { TestGame.Click("Trash", 8f); }));
		Assert.Equal(1, Vehicle.Containers);
		Assert.Equal(total + 1, LocalPlayer.Instance().Containers);
		int garbage = Vehicle.Garbage;
		Assert.InRange(garbage, 200, 600);
		// Only the container at the press waits for its refill.
		Dictionary<int, ContainerState> states = (Dictionary<int, ContainerState>)typeof(GTSGameManager)
			.GetField("_containers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
		foreach (KeyValuePair<int, ContainerState> s in states)
			Assert.Equal(s.Key == 3, s.Value.RefillTime > 0);

		At("Container4");
		At("DepotDoor");
		At("DepotBay");
		int plant = ProcessingPlant.Instance.Amount;
		Assert.Equal(1, Requests("/unload/", delegate() { TestGame.Click("Unload", 8f); }));
		Assert.Equal(0, Vehicle.Garbage);
		Assert.InRange(ProcessingPlant.Instance.Amount - plant, garbage - 20, garbage);
		Assert.Equal(1, Vehicle.Containers);
	}
}
