/*
 * Checks the truck the world spawns: fuel use and refilling, the brakes, cruise control and an
 * empty tank, travel distance across a world recentring, pose and gear carried into a later start,
 * and the press and depot each sending one request. Every test enters the world through TestGame
 * and drives with At and Click. Requests counts the log lines for one address by splitting the
 * captured log on the line's prefix.
 */
using System;
using System.Collections.Generic;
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
	/// <summary>
	/// How many requests for the address the game sends its server while the action runs, as
	/// APIManager logs them in beta builds.
	/// </summary>
	static int Requests(string url, Action action)
	{
		// Splitting on the prefix gives one piece more than the number of matches: two logged
		// /container/ requests give three pieces, so the count is 2.
		return TestGame.Requests(action).Split(new string[] { "APIManagerLocal: " + url + "," }, StringSplitOptions.None).Length - 1;
	}

	[Fact]
	public void AddFuelStopsAtTheTankAndDrivingBurnsWhatItCounts()
	{
		TestGame.Enter();
		FuelTank tank = TestGame.Truck.Drivetrain.fuelTanks[0];
		// The truck starts out full, and nothing has been consumed yet.
		TestGame.Truck.AddFuel(tank.tankCapacity);
		Assert.Equal(tank.tankCapacity, TestGame.Truck.GetFuelLevel());
		Assert.Equal(0f, TestGame.Truck.GetFuelConsumed());

		// Litres per 100 km.
		Vector3 from = TestGame.Truck.transform.position;
		TestGame.At("Container4");
		// Metres times litres per 100 km over 100000 gives litres: 500 m at 30 l/100 km is 0.15 l.
		float burnt = (TestGame.Truck.transform.position - from).magnitude * TestGame.Vehicle.Engine.FuelConsumption / 100000f;
		Assert.True(burnt > 0.01f);
		Assert.Equal(burnt, TestGame.Truck.GetFuelConsumed(), 3);
		Assert.Equal(tank.tankCapacity - burnt, TestGame.Truck.GetFuelLevel(), 3);
		// The 20 l refill stops at the capacity, and refuelling leaves the consumed count as it
		// was.
		TestGame.Truck.AddFuel(20);
		Assert.Equal(tank.tankCapacity, TestGame.Truck.GetFuelLevel());
		Assert.Equal(burnt, TestGame.Truck.GetFuelConsumed(), 3);
	}

	[Fact]
	public void TheParkingBrakeHoldsCruiseKeepsItsSpeedUntilTheBrakeAndAnEmptyTankDoesNotPull()
	{
		// The automatic gearbox lets the accelerator alone move the truck once Drive is chosen.
		TestGame.Enter(false, "Automatic");
		TestGame.Click("Drive");
		Drivetrain dt = TestGame.Truck.Drivetrain;
		Transform truck = TestGame.Truck.transform;
		Vector3 from = truck.position;
		TestGame.Click("ParkingBrake");
		Host.Slide("Accelerator", 1f);
		Engine.Run(2f);
		// With the parking brake on, full accelerator for 2 s moves nothing.
		Assert.Equal(from, truck.position);

		// Released for 2 s at full accelerator, the truck gets above 2.
		TestGame.Click("ParkingBrake", 2f);
		float speed = dt.velo;
		Assert.True(speed > 2f);
		TestGame.Click("Cruise");
		Host.Slide("Accelerator", 0.5f);
		Engine.Run(5f);
		// Under cruise, half accelerator keeps the speed within 0.5 of what was set for 5 s.
		Assert.InRange(dt.velo, speed - 0.5f, speed + 0.5f);
		Host.Slide("Accelerator", 0f);
		Engine.Run(2f);
		Host.Slide("Accelerator", 0.5f);
		Engine.Run(2f);
		// After the pedal goes to zero and back to half, the truck ends at rest, so cruise no
		// longer holds the speed.
		Assert.Equal(0f, dt.velo);

		// With the tank at zero, full accelerator for 2 s does not move the truck.
		dt.fuelTanks[0].currentFuel = 0;
		from = truck.position;
		Host.Slide("Accelerator", 1f);
		Engine.Run(2f);
		Assert.Equal(from, truck.position);
	}

	[Fact]
	public void TravelCountsButAWorldShiftAndAResetDoNot()
	{
		TestGame.Enter();
		TestGame.At("Container3");
		Vector3 from = TestGame.Truck.transform.position;
		int travel = TestGame.Truck.TravelDistance;
		TestGame.At("CarWash");
		float d = (TestGame.Truck.transform.position - from).magnitude;
		// The travel count stays within 1 of the straight-line distance between the two stops.
		Assert.InRange(TestGame.Truck.TravelDistance - travel, d - 1, d + 1);

		// The car wash recentres the world on the truck's cell: the truck moves with it.
		travel = TestGame.Truck.TravelDistance;
		float used = TestGame.Truck.GetFuelConsumed();
		from = TestGame.Truck.transform.position;
		Transform cell = IWPlayer.Instance.Cell.transform;
		Vector3 shift = cell.position;
		TestGame.Click("Carwash", 2f);
		shift = cell.position - shift;
		Assert.True(shift.magnitude > 1);
		// The truck moved by the same offset as the cell, within 0.01.
		Assert.True((TestGame.Truck.transform.position - from - shift).magnitude < 0.01f);
		Assert.Equal(travel, TestGame.Truck.TravelDistance);
		Assert.Equal(used, TestGame.Truck.GetFuelConsumed());

		// A jump of 30 by 40 is 50 units, but ResetDistancePosition keeps it out of the travel
		// count.
		TestGame.Truck.transform.position = TestGame.Truck.transform.position + new Vector3(30, 0, 40);
		TestGame.Truck.ResetDistancePosition();
		Engine.Run(0.5f);
		Assert.Equal(travel, TestGame.Truck.TravelDistance);
	}

	[Fact]
	public void TheGearButtonsReachTheDrivetrainAndAnotherStartResumesInPoseAndGear()
	{
		TestGame.Enter();
		TestGame.At("Container5");
		Drivetrain dt = TestGame.Truck.Drivetrain;
		TestGame.Click("Reverse");
		Assert.Equal(dt.firstReverse, dt.gear);
		// The pose is taken relative to the cell, since the world can be recentred between starts.
		Vector3 offset = TestGame.Truck.transform.position - IWPlayer.Instance.Cell.transform.position;
		float heading = TestGame.Truck.transform.eulerAngles.y;
		TestGame.Click("Exit");
		// The exit is confirmed with Yes, and 8 s are run before the next start.
		TestGame.Click("Yes", 8f);

		// The next start keeps the save, so the truck must come back where it left, in reverse.
		TestGame.Enter(true);
		dt = TestGame.Truck.Drivetrain;
		Assert.Equal(dt.firstReverse, dt.gear);
		Vector3 back = TestGame.Truck.transform.position - IWPlayer.Instance.Cell.transform.position;
		Assert.True((back - offset).magnitude < 0.01f, back + " " + offset);
		Assert.Equal(heading, TestGame.Truck.transform.eulerAngles.y, 1);
		TestGame.Click("Drive");
		// Drive puts the drivetrain back in first.
		Assert.Equal(dt.first, dt.gear);
	}

	[Fact]
	public void ThePressReportsTheContainerOnceAndTheUnloadOnce()
	{
		TestGame.Enter();
		int total = LocalPlayer.Instance().Containers;
		TestGame.At("Container3");
		// One Trash click sends the container report exactly once.
		Assert.Equal(1, Requests("/container/", delegate() { TestGame.Click("Trash", 8f); }));
		Assert.Equal(1, TestGame.Vehicle.Containers);
		Assert.Equal(total + 1, LocalPlayer.Instance().Containers);
		int garbage = TestGame.Vehicle.Garbage;
		Assert.InRange(garbage, 200, 600);
		// Only the container at the press waits for its refill.
		Dictionary<int, ContainerState> states = (Dictionary<int, ContainerState>)typeof(GTSGameManager)
			.GetField("_containers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TestGame.Game);
		// The container state is read from the private _containers field; key 3 is the only one
		// with a RefillTime above zero.
		foreach (KeyValuePair<int, ContainerState> s in states)
			Assert.Equal(s.Key == 3, s.Value.RefillTime > 0);

		// The route into the depot passes Container4, then the door, then the bay.
		TestGame.At("Container4");
		TestGame.At("DepotDoor");
		TestGame.At("DepotBay");
		int plant = ProcessingPlant.Instance.Amount;
		Assert.Equal(1, Requests("/unload/", delegate() { TestGame.Click("Unload", 8f); }));
		Assert.Equal(0, TestGame.Vehicle.Garbage);
		// The plant gains all of the unloaded garbage, or up to 20 less.
		Assert.InRange(ProcessingPlant.Instance.Amount - plant, garbage - 20, garbage);
		// The unload empties the garbage but keeps the truck's container count at 1.
		Assert.Equal(1, TestGame.Vehicle.Containers);
	}
}
