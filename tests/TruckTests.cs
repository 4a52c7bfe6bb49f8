using System.Collections;
using System.Collections.Generic;
using MiniJSONSS;
using UnityEngine;
using Xunit;

/// <summary>
/// The truck's rules: fuel, travel, its saved state, the press, the gear controls.
/// </summary>
[Collection("engine")]
public class TruckTests
{
	/// <summary>
	/// A truck whose press reports to the test instead of the game manager.
	/// </summary>
	class TestTruck : VehicleInputManager
	{
		public List<IWTrashContainer> Loaded = new List<IWTrashContainer>();
		public List<bool> LidShutWhenLoaded = new List<bool>();
		public int Unloads;

		protected override void LoadDone(IWTrashContainer container)
		{
			Loaded.Add(container);
			LidShutWhenLoaded.Add(container.ContainerLid.isKinematic);
		}

		protected override void UnloadDone()
		{
			Unloads++;
		}
	}

	/// <summary>
	/// On-screen controls held at rest.
	/// </summary>
	class TestInput : PlayerInput
	{
		public override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput)
		{
			throttleInput = 0;
			brakeInput = 0;
			steerInput = 0;
			handbrakeInput = 0;
		}
	}

	VehicleProperties _vp;

	public TruckTests()
	{
		System.Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", System.IO.Path.GetTempFileName());
		Engine.Reset();

		GameObject go = new GameObject("Vehicle");
		_vp = go.AddComponent<VehicleProperties>();
		_vp.Engine = go.AddComponent<EngineProperties>();
		_vp.Engine.Tank = 100;
		_vp.Engine.FuelConsumption = 40;
		_vp.Engine.Gears = new float[] { -5f, 0f, 6f, 4f, 3f, 2f };
		_vp.Engine.TorqueCurve = new TorqueCurveData[0];
	}

	/// <summary>
	/// The truck prefab as the scene builder makes it: drivetrain and tank, one camera mount, a seat,
	/// and the press with the states and events of its clips.
	/// </summary>
	static TestTruck BuildTruck(Vector3 spawn)
	{
		GameObject go = new GameObject("Truck");
		go.SetActive(false);
		go.transform.position = spawn;
		Drivetrain dt = go.AddComponent<Drivetrain>();
		dt.fuelTanks = new FuelTank[] { go.AddComponent<FuelTank>() };
		TestTruck truck = go.AddComponent<TestTruck>();

		Transform seat = new GameObject("Seat").transform;
		seat.parent = go.transform;
		truck.Seat = seat;
		truck.Cameras = new Transform[] { seat };
		truck.CameraScript = go.AddComponent<Axles>();
		truck.MainCameraScript = go.AddComponent<Axles>();

		GameObject press = new GameObject("Press");
		press.transform.parent = go.transform;
		Animator a = press.AddComponent<Animator>();
		a.AddState("Idle", 1f);
		a.AddState("Load", 3f);
		a.AddState("Unload", 3f);
		a.AddTransition("Idle", "Load", x => x.GetBool("Load"));
		a.AddTransition("Load", "Idle", x => !x.GetBool("Load"));
		a.AddTransition("Idle", "Unload", x => x.GetBool("Unload"));
		a.AddTransition("Unload", "Idle", x => !x.GetBool("Unload"));
		a.AddEvent("Load", 1f, "PressGrabbed");
		a.AddEvent("Load", 2.5f, "PressDone");
		a.AddEvent("Unload", 2.5f, "PressDone");
		press.AddComponent<PressHelper>();
		truck.Press = a;

		Transform hold = new GameObject("Hold").transform;
		hold.parent = go.transform;
		truck.ContainerHold = hold;

		go.SetActive(true);
		return truck;
	}

	static TestInput BuildInput()
	{
		return new GameObject("Input").AddComponent<TestInput>();
	}

	static IWTrashContainer BuildContainer()
	{
		GameObject go = new GameObject("Container");
		go.SetActive(false);
		IWTrashContainer tc = go.AddComponent<IWTrashContainer>();
		tc.Container = new GameObject("Bin").transform;
		tc.Container.parent = go.transform;
		tc.ContainerLid = tc.Container.gameObject.AddComponent<Rigidbody>();
		tc.ContainerLid.isKinematic = true;
		tc.TrashLocation = new GameObject("Place").transform;
		tc.TrashLocation.parent = go.transform;
		tc.TrashParent = go.transform;
		tc.Flys = new GameObject("Flies");
		Rigidbody bag = new GameObject("Bag").AddComponent<Rigidbody>();
		bag.gameObject.AddComponent<BoxCollider>();
		bag.transform.parent = go.transform;
		bag.isKinematic = true;
		tc.TrashBags = new Rigidbody[] { bag };
		go.SetActive(true);
		return tc;
	}

	static void Move(VehicleInputManager truck, Vector3 by)
	{
		truck.transform.position = truck.transform.position + by;
		Engine.Frame(1f / 30);
	}

	[Fact]
	public void AddFuelStopsAtTheTankAndConsumptionIsCounted()
	{
		_vp.Fuel = 90;
		TestTruck truck = BuildTruck(Vector3.zero);
		truck.Initialize(_vp, BuildInput(), 0, 2);
		Engine.Frame(1f / 30);
		Assert.Equal(90f, truck.GetFuelLevel());

		truck.AddFuel(50);
		Assert.Equal(100f, truck.GetFuelLevel());
		Assert.Equal(0f, truck.GetFuelConsumed());

		// 40 l per 100 km: 1 km burns 0.4 l.
		Move(truck, new Vector3(0, 0, 1000));
		Assert.Equal(0.4f, truck.GetFuelConsumed(), 3);
		Assert.Equal(99.6f, truck.GetFuelLevel(), 3);

		truck.AddFuel(20);
		Assert.Equal(100f, truck.GetFuelLevel());
		Assert.Equal(0.4f, truck.GetFuelConsumed(), 3);

		// The tank runs dry and stays at zero.
		Move(truck, new Vector3(0, 0, 1000000));
		Assert.Equal(0f, truck.GetFuelLevel());
		Assert.Equal(100.4f, truck.GetFuelConsumed(), 3);
	}

	[Fact]
	public void TravelCountsButWorldShiftAndResetDoNot()
	{
		TestTruck truck = BuildTruck(new Vector3(10, 0, 10));
		truck.Initialize(_vp, BuildInput(), 0, 2);
		Engine.Frame(1f / 30);

		Move(truck, new Vector3(0, 0, 100));
		Assert.Equal(100, truck.TravelDistance);
		Assert.True(truck.Velocity > 0);

		Vector3 shift = new Vector3(-600, 0, 600);
		truck.transform.position = truck.transform.position + shift;
		truck.ResetDistancePosition();
		truck.OnMapShift(shift);
		Engine.Frame(1f / 30);
		Assert.Equal(100, truck.TravelDistance);

		truck.transform.position = truck.transform.position + shift;
		truck.OnMapShift(shift);
		Engine.Frame(1f / 30);
		Assert.Equal(100, truck.TravelDistance);

		truck.transform.position = new Vector3(0, 0, -5000);
		truck.ResetDistancePosition();
		Engine.Frame(1f / 30);
		Assert.Equal(100, truck.TravelDistance);

		Move(truck, new Vector3(30, 0, 40));
		Assert.Equal(150, truck.TravelDistance);
	}

	[Fact]
	public void SavedStateGivesBackPoseAndGear()
	{
		TestTruck truck = BuildTruck(Vector3.zero);
		TestInput input = BuildInput();
		truck.Initialize(_vp, input, 0, 1);
		Engine.Frame(1f / 30);
		truck.transform.position = new Vector3(12.5f, 2f, -30f);
		truck.transform.rotation = Quaternion.Euler(0, 90, 0);
		input.OnReverse();
		Assert.Equal(truck.Drivetrain.firstReverse, truck.Drivetrain.gear);

		// Through the save, as JSON.
		IDictionary state = Json.Deserialize(Json.Serialize(truck.SerializeState())) as IDictionary;

		TestTruck restored = BuildTruck(new Vector3(500, 0, 500));
		restored.DeserializeState(state);
		restored.Initialize(_vp, BuildInput(), 0, 1);
		Assert.Equal(12.5f, restored.transform.position.x, 3);
		Assert.Equal(2f, restored.transform.position.y, 3);
		Assert.Equal(-30f, restored.transform.position.z, 3);
		Assert.Equal(90f, restored.transform.eulerAngles.y, 1);
		Assert.Equal(restored.Drivetrain.firstReverse, restored.Drivetrain.gear);

		// An empty state leaves the truck at the spawn point, in first.
		TestTruck fresh = BuildTruck(new Vector3(500, 0, 500));
		fresh.DeserializeState(new Dictionary<string, object>());
		fresh.Initialize(_vp, BuildInput(), 0, 1);
		Assert.Equal(new Vector3(500, 0, 500), fresh.transform.position);
		Assert.Equal(fresh.Drivetrain.first, fresh.Drivetrain.gear);
	}

	[Fact]
	public void PressEventsEndInOneTrashCompletedAndUnloadInOneUnloadDone()
	{
		TestTruck truck = BuildTruck(Vector3.zero);
		truck.Initialize(_vp, BuildInput(), 0, 2);
		IWTrashContainer tc = BuildContainer();
		Engine.Frame(1f / 30);

		truck.enabled = false;
		truck.AttachContainer(tc);
		truck.StartLoad();
		Engine.Run(2f);
		Assert.Empty(truck.Loaded);
		Engine.Run(3f);
		Assert.Equal(new IWTrashContainer[] { tc }, truck.Loaded);
		// The press grabbed (lid open) before it was done.
		Assert.Equal(new bool[] { false }, truck.LidShutWhenLoaded);
		// A repeated event does not report the container again.
		truck.OnPressDone();
		Assert.Single(truck.Loaded);

		truck.enabled = true;
		tc.ResetContainer();
		truck.OnCompactorEndTransition();
		Engine.Run(2f);
		Assert.Single(truck.Loaded);
		Assert.True(truck.Press.GetCurrentAnimatorStateInfo(0).IsName("Idle"));

		truck.enabled = false;
		truck.StartUnload();
		Engine.Run(5f);
		Assert.Equal(1, truck.Unloads);
		truck.enabled = true;
		truck.OnUnloadEndTransition();
		Engine.Run(2f);
		Assert.Equal(1, truck.Unloads);
		Assert.Single(truck.Loaded);
	}

	[Fact]
	public void GearButtonReachesTheDrivetrain()
	{
		TestTruck truck = BuildTruck(Vector3.zero);
		TestInput input = BuildInput();
		truck.Initialize(_vp, input, 0, 2);
		Engine.Frame(1f / 30);
		Drivetrain dt = truck.Drivetrain;
		Assert.Equal(dt.first, dt.gear);

		GameObject go = new GameObject("Gear3");
		UIButton button = go.AddComponent<UIButton>();
		go.AddComponent<Tag>().IntValue = 2;
		button.onClick.Add(new EventDelegate(input.OnGear));
		button.Click();
		Assert.Equal(dt.first + 2, dt.gear);

		go.GetComponent<Tag>().IntValue = -1;
		button.Click();
		Assert.Equal(dt.firstReverse, dt.gear);

		input.OnDrive();
		Assert.Equal(dt.first, dt.gear);
	}
}
