/*
 * Builds in code the two objects the scenes use as prefabs. The first is a truck with its
 * drivetrain, fuel, cameras, lights, press animator, compactors, accessories and wheel sets. The
 * second is a _GameData_ object listing four vehicles (each with engine, paints, wheels, upgrades
 * and hydraulics) and eight depot mods. Both properties call Build, which builds the truck before
 * the game data because every vehicle's Prefab is that truck. Item ids derive from each vehicle's
 * id, the depot mods form two dependency chains, and free defaults use id 0.
 */
using UnityEngine;

/// <summary>
/// The prefabs the scenes name, as the project's assets would hold them: _GameData_ (the game's
/// data: vehicles with their items, the depot mods, the server and the plant) and the truck.
/// They are built once per engine life as active roots under an inactive holder kept through
/// scene loads, so they get no Awake and GameObject.Find does not see them; Instantiate gives an
/// active copy. Art is blank: empty objects, plain lights and materials.
/// </summary>
public static class Prefabs
{
	// Vehicle ids (VehicleProperties.ID, without gaps from 0).
	public const int CityTruck = 0;		// owned at the start
	public const int HeavyTruck = 1;	// $400, no containers needed
	public const int MegaTruck = 2;		// $20000 and 5 containers
	public const int GoldTruck = 3;		// only through the in-app product below
	/// <summary>
	/// BuildGameData puts this product id on the Gold Truck, whose price there is -1.
	/// </summary>
	public const string GoldTruckIAP = "com.jallerel.gts.100k";

	// Depot mods (ids the offline server knows).
	public const int Furnace = 0;
	public const int SecondFurnace = 542;
	public const int FirstFan = 543;	// 543 to 545 the fans of furnace 1, 546 to 548 of furnace 2

	// Compactors and accessories of the truck.
	public const int RearLoader = 0;
	/// <summary>
	/// The Rear Loader, at id 0 and price 0, is the free compactor; the Side Loader is the one
	/// bought.
	/// </summary>
	public const int SideLoader = 1293;
	/// <summary>
	/// These are the paid seat, mat and console; each accessory type's free default uses id 0.
	/// </summary>
	public const int SportSeat = 1201;
	public const int RubberMat = 1211;
	public const int WoodConsole = 1221;

	/// <summary>
	/// The holder is the only field Build tests, and _truck and _gameData are reassigned together
	/// with it.
	/// </summary>
	static GameObject _holder;
	static GameObject _gameData;
	static GameObject _truck;

	public static GameObject GameData
	{
		get
		{
			// Reading either property builds both objects on first use.
			Build();
			return _gameData;
		}
	}

	public static GameObject Truck
	{
		get
		{
			Build();
			return _truck;
		}
	}

	/// <summary>
	/// Builds both once; again after Engine.Reset has destroyed the holder.
	/// </summary>
	static void Build()
	{
		if (_holder != null)
			return;
		_holder = new GameObject("__prefabs__");
		// The holder is made inactive and kept across loads before any child is added, so the
		// truck and game data are built already under it.
		_holder.SetActive(false);
		Object.DontDestroyOnLoad(_holder);
		// The truck comes first because BuildGameData sets it as every vehicle's Prefab.
		_truck = BuildTruck();
		_gameData = BuildGameData(_truck);
	}

	/// <summary>
	/// Ui.Child parents without keeping world position, so the position given to the overload below
	/// is local to the parent.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		return Ui.Child(parent.transform, name);
	}

	static GameObject Child(GameObject parent, string name, Vector3 position)
	{
		GameObject go = Child(parent, name);
		go.transform.localPosition = position;
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	static TorqueCurveData Point(int rpm, int torque)
	{
		TorqueCurveData d = new TorqueCurveData();
		d.rpm = rpm;
		d.torque = torque;
		return d;
	}

	#region _GameData_

	static GameObject BuildGameData(GameObject truck)
	{
		GameObject root = Child(_holder, "_GameData_");
		GameDataProperties data = root.AddComponent<GameDataProperties>();
		// Refunds starts as an empty array rather than null.
		data.Refunds = new int[0];
		root.AddComponent<APIManager>();
		root.AddComponent<ProcessingPlant>();

		GameObject vehicles = Child(root, "Vehicles");
		// v is reused, and only the Gold Truck's result is kept so its IAPId can be set. The owned
		// City Truck costs 0, while the Gold Truck's price is -1.
		VehicleProperties v;
		v = Vehicle(vehicles, truck, CityTruck, "City Truck", 0, 0, 1f);
		v = Vehicle(vehicles, truck, HeavyTruck, "Heavy Truck", 400, 0, 1.2f);
		v = Vehicle(vehicles, truck, MegaTruck, "Mega Truck", 20000, 5, 1.5f);
		v = Vehicle(vehicles, truck, GoldTruck, "Gold Truck", -1, 0, 1.8f);
		v.IAPId = GoldTruckIAP;

		GameObject depot = Child(root, "Depot");
		// The first furnace is free, and the second costs 450 with half the price modifier;
		// neither depends on anything.
		DepotProperties furnace1 = DepotMod(depot, Furnace, "Furnace", "Furnace1", 0, 1f, 1f, null);
		DepotProperties furnace2 = DepotMod(depot, SecondFurnace, "Second Furnace", "Furnace2", 450, 1f, 0.5f, null);
		DepotProperties dep = furnace1;
		// Each fan depends on the mod before it, starting from its furnace. Fan 1 (543, $200)
		// needs Furnace, Fan 2 (544, $500) needs Fan 1, and Fan 3 (545, $800) needs Fan 2.
		for (int i = 0; i < 3; i++)
			dep = DepotMod(depot, FirstFan + i, "Fan " + (i + 1), "Fan" + (i + 1), 200 + i * 300, 0.25f, 0.1f, dep);
		dep = furnace2;
		// i - 3 restarts the prices: Fan 4 (546) costs $200 again and depends on Second Furnace,
		// up to Fan 6 (548) at $800.
		for (int i = 3; i < 6; i++)
			dep = DepotMod(depot, FirstFan + i, "Fan " + (i + 1), "Fan" + (i + 1), 200 + (i - 3) * 300, 0.25f, 0.1f, dep);
		return root;
	}

	/// <summary>
	/// part names both the single entry of ObjectName and the sprite.
	/// </summary>
	static DepotProperties DepotMod(GameObject parent, int id, string name, string part, int price, float burn, float priceModifier, DepotProperties dependsOn)
	{
		DepotProperties p = Add<DepotProperties>(parent, name);
		p.ID = id;
		p.Name = name;
		p.ObjectName = new string[] { part };
		p.Price = price;
		p.BurnModifier = burn;
		p.PriceModifier = priceModifier;
		p.DependsOn = dependsOn;
		p.SpriteName = part;
		return p;
	}

	/// <summary>
	/// A vehicle and its items; item ids are 100 * (id + 1) plus the item's number, so each
	/// vehicle's are its own. power scales the engine.
	/// </summary>
	static VehicleProperties Vehicle(GameObject parent, GameObject truck, int id, string name, int price, int unlock, float power)
	{
		// Id 0 gives b 100: paints 101 and 102, wheels 111 and 112, upgrades 121 to 124,
		// hydraulics 131 and 132. The Gold Truck (id 3) gets 401 to 432. The free White, Steel and
		// Standard items keep id 0 on every vehicle.
		int b = 100 * (id + 1);
		GameObject go = Child(parent, name);
		VehicleProperties v = go.AddComponent<VehicleProperties>();
		v.ID = id;
		v.Name = name;
		v.Price = price;
		v.UnlockValue = unlock;
		v.Prefab = truck;

		EngineProperties e = Add<EngineProperties>(go, "Engine");
		e.ID = 0;
		// With power 1.2 this gives "D8 Diesel" (8.4 rounded), a peak torque of 1920 at 1500 rpm,
		// and a fuel consumption of 36.
		e.Name = "D" + Mathf.RoundToInt(7 * power) + " Diesel";
		e.TorqueCurve = new TorqueCurveData[] {
			Point(500, Mathf.RoundToInt(700 * power)), Point(1000, Mathf.RoundToInt(1300 * power)),
			Point(1500, Mathf.RoundToInt(1600 * power)), Point(2000, Mathf.RoundToInt(1500 * power)),
			Point(2500, Mathf.RoundToInt(1100 * power)) };
		// Index 0 is reverse and index 1 neutral (0), followed by five forward ratios. BuildTruck
		// gives the Drivetrain the same values.
		e.Gears = new float[] { -4.5f, 0f, 5.0f, 3.2f, 2.2f, 1.5f, 1.0f };
		e.FinalDrive = 4.1f;
		e.ShiftTime = 0.6f;
		e.FuelConsumption = Mathf.RoundToInt(30 * power);
		e.Tank = 200;
		v.Engine = e;

		GameObject paints = Child(go, "Paints");
		Paint(paints, 0, "White", 0, Color.white);
		Paint(paints, b + 1, "Red", 300, Color.red);
		Paint(paints, b + 2, "Green", 800, Color.green);

		GameObject wheels = Child(go, "Wheels");
		Wheel(wheels, 0, "Steel", 0);
		Wheel(wheels, b + 11, "Chrome", 400);
		Wheel(wheels, b + 12, "Offroad", 1200);

		// In the order of UpgradeSheet's slots: the ECU, power, gearbox, eco.
		GameObject upgrades = Child(go, "Upgrades");
		EngineData ecuData = new EngineData();
		ecuData.Name = "ECU";
		ecuData.FuelConsumption = 1;
		// ECU and Turbo each carry a torque curve and a fuel consumption of their own, and Turbo
		// depends on ECU.
		ecuData.TorqueCurve = new TorqueCurveData[] { Point(1000, 100), Point(1500, 150), Point(2000, 150), Point(2500, 100) };
		UpgradeProperties ecu = Upgrade(upgrades, b + 21, "ECU Chip", 300, "ECU", null);
		ecu.Engine = ecuData;
		EngineData turboData = new EngineData();
		turboData.Name = "Turbo";
		turboData.FuelConsumption = 3;
		turboData.TorqueCurve = new TorqueCurveData[] { Point(1000, 200), Point(1500, 300), Point(2000, 300), Point(2500, 200) };
		UpgradeProperties turbo = Upgrade(upgrades, b + 22, "Turbo", 1500, "Turbo", ecu);
		turbo.Engine = turboData;
		GearboxData box = new GearboxData();
		box.Name = "Sport";
		// It keeps the same reverse and neutral but has six forward ratios, and shifts in 0.4 s
		// against the engine's 0.6 s.
		box.Gears = new float[] { -4.5f, 0f, 5.5f, 3.8f, 2.7f, 1.9f, 1.4f, 1.0f };
		box.FinalDrive = 4.3f;
		box.ShiftTime = 0.4f;
		UpgradeProperties gearbox = Upgrade(upgrades, b + 23, "Sport Gearbox", 1000, "Gearbox", null);
		gearbox.Gearbox = box;
		UpgradeProperties tank = Upgrade(upgrades, b + 24, "Eco Tank", 600, "Tank", null);
		// The Eco Tank sets FuelTank to 100, while the engine's Tank is 200.
		tank.FuelTank = 100;

		GameObject hydraulics = Child(go, "Hydraulics");
		// Standard is free with modifier 0, and Extreme depends on Heavy Duty.
		Hydraulic(hydraulics, 0, "Standard", 0, 0f, null);
		HydraulicsProperties heavy = Hydraulic(hydraulics, b + 31, "Heavy Duty", 400, 0.1f, null);
		Hydraulic(hydraulics, b + 32, "Extreme", 1500, 0.25f, heavy);
		return v;
	}

	static void Paint(GameObject parent, int id, string name, int price, Color color)
	{
		PaintProperties p = Add<PaintProperties>(parent, name);
		p.ID = id;
		p.Name = name;
		p.Price = price;
		p.Color = color;
	}

	static void Wheel(GameObject parent, int id, string name, int price)
	{
		WheelProperties p = Add<WheelProperties>(parent, name);
		p.ID = id;
		p.Name = name;
		p.Price = price;
	}

	static UpgradeProperties Upgrade(GameObject parent, int id, string name, int price, string sprite, UpgradeProperties dependsOn)
	{
		UpgradeProperties p = Add<UpgradeProperties>(parent, name);
		p.ID = id;
		p.Name = name;
		p.Price = price;
		p.SpriteName = sprite;
		p.DependsOn = dependsOn;
		return p;
	}

	static HydraulicsProperties Hydraulic(GameObject parent, int id, string name, int price, float modifier, HydraulicsProperties dependsOn)
	{
		HydraulicsProperties p = Add<HydraulicsProperties>(parent, name);
		p.ID = id;
		p.Name = name;
		p.Price = price;
		p.Modifier = modifier;
		p.SpriteName = name;
		p.DependsOn = dependsOn;
		return p;
	}

	#endregion

	#region the truck

	static GameObject BuildTruck()
	{
		GameObject root = Child(_holder, "Truck");
		// The root is built inactive and activated before returning, so the prefab root is active
		// and Instantiate yields an active truck.
		root.SetActive(false);
		// The world's triggers hear the truck by its collider's tag.
		root.tag = "IWTrigger";

		VehicleInputManager vim = root.AddComponent<VehicleInputManager>();
		Drivetrain dt = root.AddComponent<Drivetrain>();
		FuelTank tank = root.AddComponent<FuelTank>();
		tank.tankCapacity = 200;
		tank.currentFuel = 200;
		dt.gearRatios = new float[] { -4.5f, 0f, 5.0f, 3.2f, 2.2f, 1.5f, 1.0f };
		// The truck starts in neutral, and its single fuel tank is the FuelTank component added
		// above.
		dt.gear = dt.neutral;
		dt.fuelTanks = new FuelTank[] { tank };
		root.AddComponent<Axles>();
		root.AddComponent<Rigidbody>();
		BoxCollider box = root.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 1.5f, 0f);
		box.size = new Vector3(2.5f, 3f, 8f);

		// The materials are plain, named only. The Body child is an empty object.
		Material body = new Material();
		body.name = "Body";
		vim.Body = body;
		Child(root, "Body");

		// Cameras: 0 the driver's view on the seat, 1 behind the truck.
		Transform seat = Child(root, "Seat", new Vector3(-0.6f, 1.8f, 2.6f)).transform;
		vim.Seat = seat;
		GameObject driverCam = Child(seat.gameObject, "Camera0");
		// Each camera gets a bare Behaviour: the driver's becomes MainCameraScript and the chase
		// camera's becomes CameraScript.
		vim.MainCameraScript = driverCam.AddComponent<Behaviour>();
		GameObject chaseCam = Child(root, "Camera1", new Vector3(0f, 4f, -10f));
		vim.Cameras = new Transform[] { driverCam.transform, chaseCam.transform };
		vim.CameraScript = chaseCam.AddComponent<Behaviour>();

		vim.ExteriorObjects = new GameObject[] { Child(root, "Mirrors") };
		vim.InteriorObjects = new GameObject[] { Child(root, "Dashboard") };

		vim.Headlights = new Light[] { Lamp(root, "HeadlightL"), Lamp(root, "HeadlightR") };
		vim.HighBeams = new Light[] { Lamp(root, "HighBeamL"), Lamp(root, "HighBeamR") };
		// Off makes the indicator and rain objects start inactive.
		vim.IndicatorsLeft = new GameObject[] { Off(Child(root, "IndicatorL")) };
		vim.IndicatorsRight = new GameObject[] { Off(Child(root, "IndicatorR")) };
		vim.Horn = Add<AudioSource>(root, "Horn");
		Animator wipers = Add<Animator>(root, "Wipers");
		// The wipers have a single Wipe state lasting 1 s.
		wipers.AddState("Wipe", 1f);
		vim.Wipers = wipers;
		vim.RainEffects = new GameObject[] { Off(Child(root, "RainScreen")) };

		// The press: Load fires PressGrabbed then PressDone, Unload fires PressDone.
		GameObject pressObject = Child(root, "Press", new Vector3(0f, 1.5f, -3.5f));
		Animator press = pressObject.AddComponent<Animator>();
		press.AddState("Idle", 1f);
		press.AddState("Load", 4f);
		press.AddState("Unload", 4f);
		// Idle moves to Load or Unload while that bool is true and returns once it is cleared.
		// Both states last 4 s, so the events at 1.5 s and 3.5 s fall within them.
		press.AddTransition("Idle", "Load", a => a.GetBool("Load"));
		press.AddTransition("Load", "Idle", a => !a.GetBool("Load"));
		press.AddTransition("Idle", "Unload", a => a.GetBool("Unload"));
		press.AddTransition("Unload", "Idle", a => !a.GetBool("Unload"));
		press.AddEvent("Load", 1.5f, "PressGrabbed");
		press.AddEvent("Load", 3.5f, "PressDone");
		press.AddEvent("Unload", 3.5f, "PressDone");
		pressObject.AddComponent<PressHelper>();
		vim.Press = press;
		// ContainerHold is a child of the press object, so it moves with the press.
		vim.ContainerHold = Child(pressObject, "ContainerHold").transform;

		GameObject compactors = Child(root, "Compactors");
		// The Rear Loader is free with capacity 2000; the Side Loader costs 450 with capacity
		// 3500.
		vim.Compactors = new CompactorProperties[] {
			Compactor(compactors, RearLoader, "Rear Loader", 0, 2000),
			Compactor(compactors, SideLoader, "Side Loader", 450, 3500) };

		GameObject accessories = Child(root, "Accessories");
		// There is one free and one paid item per type, and the three free ones share id 0.
		vim.Accessories = new AccessoryProperties[] {
			Accessory(accessories, 0, AccessoryType.Chair, "Standard Seat", 0),
			Accessory(accessories, SportSeat, AccessoryType.Chair, "Sport Seat", 250),
			Accessory(accessories, 0, AccessoryType.FloorMat, "No Mat", 0),
			Accessory(accessories, RubberMat, AccessoryType.FloorMat, "Rubber Mat", 150),
			Accessory(accessories, 0, AccessoryType.Console, "Standard Console", 0),
			Accessory(accessories, WoodConsole, AccessoryType.Console, "Wood Console", 200) };

		// One object per wheel set, named as the vehicles' WheelProperties.
		GameObject wheels = Child(root, "Wheels");
		vim.Wheels = new GameObject[] { Child(wheels, "Steel"), Child(wheels, "Chrome"), Child(wheels, "Offroad") };

		// The beacon gets both a material and a disabled light; the reverse lights get only a
		// material, with an initial intensity of 0.01.
		BeaconLight beacon = root.AddComponent<BeaconLight>();
		beacon.BeaconMat = new Material();
		beacon.BeaconMat.name = "Beacon";
		beacon.Beacon = Lamp(root, "Beacon");
		ReverseLights reverse = root.AddComponent<ReverseLights>();
		reverse.ReverseMat = new Material();
		reverse.ReverseMat.name = "Reverse";
		reverse.InitialIntensity = 0.01f;

		root.SetActive(true);
		return root;
	}

	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Only the Light component is disabled; its object stays active.
	/// </summary>
	static Light Lamp(GameObject parent, string name)
	{
		Light l = Add<Light>(parent, name);
		l.enabled = false;
		return l;
	}

	/// <summary>
	/// SpriteName is the same as the display name.
	/// </summary>
	static CompactorProperties Compactor(GameObject parent, int id, string name, int price, int capacity)
	{
		CompactorProperties p = Add<CompactorProperties>(parent, name);
		p.ID = id;
		p.Name = name;
		p.Price = price;
		p.Capacity = capacity;
		p.SpriteName = name;
		return p;
	}

	static AccessoryProperties Accessory(GameObject parent, int id, AccessoryType type, string name, int price)
	{
		AccessoryProperties p = Add<AccessoryProperties>(parent, name);
		p.ID = id;
		p.Type = type;
		p.Name = name;
		p.Price = price;
		return p;
	}

	#endregion
}
