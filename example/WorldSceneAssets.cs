using UnityEngine;

/// <summary>
/// The prefabs of the world, as the project's assets would hold them: the cells (plain, the depot
/// cell, the fuel-station cell) with their traffic waypoints and ground, the assets the map places
/// by PrefabID, the route arrow, the minimap's trash icon and the traffic car. Built once per
/// engine life as active roots under an inactive holder kept through scene loads. A placed asset
/// keeps its prefab's name, so the player finds it by that name (Depot with its DepotDoor and DepotBay, FuelStation, TollGate,
/// Ferry, CarWash, StreetLight; containers as Container and their number, see Host.Drive).
/// Cells are CellSize 100 wide, centred on their place; north is +z, east +x.
/// </summary>
public static class WorldSceneAssets
{
	public const int ContainerID = 291;
	public const int DepotID = 100;
	public const int FuelStationID = 110;
	public const int TollGateID = 120;
	public const int FerryID = 121;
	public const int CarWashID = 130;
	public const int StreetLightID = 140;

	/// <summary>
	/// The layer IWManager's cells keep their ground on, which the game casts to for terrain.
	/// </summary>
	public const int TerrainLayer = 12;
	/// <summary>
	/// Unity's UI layer: the on-screen controls' colliders are kept off the world's.
	/// </summary>
	public const int UILayer = 5;

	static GameObject _holder;

	public static IWCell Cell;
	public static IWCell[] SubLevels;
	public static IWAsset[] Assets;
	public static GameObject Arrow;
	public static GameObject TrashIcon;
	public static SimpleTraffic Car;

	/// <summary>
	/// Builds them once; again after Engine.Reset has destroyed the holder.
	/// </summary>
	public static void Build()
	{
		if (_holder != null)
			return;
		_holder = new GameObject("__worldprefabs__");
		_holder.SetActive(false);
		Object.DontDestroyOnLoad(_holder);

		Cell = BuildCell<IWCell>("Cell");
		IWDepotCell depotCell = BuildCell<IWDepotCell>("Depot");
		depotCell.TurnRightEntry = IWDirection.IWWest;
		depotCell.TurnRightExit = IWDirection.IWNorth;
		depotCell.EnterTurnRight = Off(Child(depotCell.gameObject, "EnterTurnRight"));
		depotCell.EnterTurnLeft = Off(Child(depotCell.gameObject, "EnterTurnLeft"));
		depotCell.ExitTurnRight = Off(Child(depotCell.gameObject, "ExitTurnRight"));
		depotCell.ExitTurnLeft = Off(Child(depotCell.gameObject, "ExitTurnLeft"));
		IWFuelStationCell fuelCell = BuildCell<IWFuelStationCell>("FuelStation");
		fuelCell.RightTurnEntry = IWDirection.IWNorth;
		fuelCell.EnterRightArrow = Off(Child(fuelCell.gameObject, "EnterRightArrow"));
		fuelCell.EnterLeftArrow = Off(Child(fuelCell.gameObject, "EnterLeftArrow"));
		fuelCell.ExitRightArrow = Off(Child(fuelCell.gameObject, "ExitRightArrow"));
		fuelCell.ExitLeftArrow = Off(Child(fuelCell.gameObject, "ExitLeftArrow"));
		SubLevels = new IWCell[] { depotCell, fuelCell };

		Assets = new IWAsset[] {
			BuildContainer(), BuildDepot(), BuildFuelStation(), BuildGate("TollGate", TollGateID),
			BuildGate("Ferry", FerryID), BuildCarWash(), BuildStreetLight() };

		Arrow = Child(_holder, "Arrow");
		TrashIcon = Child(_holder, "TrashIcon");
		TrashIcon.AddComponent<UILabel>().text = "bin";
		Car = BuildCar();
	}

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

	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static TrafficWaypoint Waypoint(GameObject cell, string name, Vector3 position, float heading)
	{
		GameObject go = Child(cell, name, position);
		go.transform.localRotation = Quaternion.Euler(0f, heading, 0f);
		return go.AddComponent<TrafficWaypoint>();
	}

	/// <summary>
	/// A cell: on each side an entry (driving in, on the right of the road) and an exit, a
	/// crossing in the middle that leads to every exit, and the ground (layer 12).
	/// </summary>
	static T BuildCell<T>(string name) where T : IWCell
	{
		GameObject go = Child(_holder, name);
		T cell = go.AddComponent<T>();
		TrafficWaypoint center = Waypoint(go, "Crossing", new Vector3(0f, 0.5f, 0f), 0f);
		cell.TrafficNorthEntries = new TrafficWaypoint[] { Waypoint(go, "NorthEntry", new Vector3(-3f, 0.5f, 45f), 180f) };
		cell.TrafficEastEntries = new TrafficWaypoint[] { Waypoint(go, "EastEntry", new Vector3(45f, 0.5f, 3f), 270f) };
		cell.TrafficSouthEntries = new TrafficWaypoint[] { Waypoint(go, "SouthEntry", new Vector3(3f, 0.5f, -45f), 0f) };
		cell.TrafficWestEntries = new TrafficWaypoint[] { Waypoint(go, "WestEntry", new Vector3(-45f, 0.5f, -3f), 90f) };
		cell.TrafficNorthExits = new TrafficWaypoint[] { Waypoint(go, "NorthExit", new Vector3(3f, 0.5f, 45f), 0f) };
		cell.TrafficEastExits = new TrafficWaypoint[] { Waypoint(go, "EastExit", new Vector3(45f, 0.5f, -3f), 90f) };
		cell.TrafficSouthExits = new TrafficWaypoint[] { Waypoint(go, "SouthExit", new Vector3(-3f, 0.5f, -45f), 180f) };
		cell.TrafficWestExits = new TrafficWaypoint[] { Waypoint(go, "WestExit", new Vector3(-45f, 0.5f, 3f), 270f) };
		center.Destinations = new TrafficWaypoint[] {
			cell.TrafficNorthExits[0], cell.TrafficEastExits[0], cell.TrafficSouthExits[0], cell.TrafficWestExits[0] };
		foreach (IWDirection dir in IWManager.Directions)
			cell.GetEntries(dir)[0].Destinations = new TrafficWaypoint[] { center };

		GameObject ground = Child(go, "Ground");
		ground.layer = TerrainLayer;
		Box(ground, new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f), false);
		return cell;
	}

	static T Asset<T>(string name, int id) where T : IWAsset
	{
		T asset = Child(_holder, name).AddComponent<T>();
		asset.PrefabID = id;
		return asset;
	}

	/// <summary>
	/// A container: the bin (with its lid and two bags) standing at its place, the smell effect,
	/// the flies, and the trigger the truck stops in.
	/// </summary>
	static IWAsset BuildContainer()
	{
		IWTrashContainer c = Asset<IWTrashContainer>("Container", ContainerID);
		GameObject go = c.gameObject;
		Box(go, new Vector3(0f, 1.5f, 0f), new Vector3(8f, 3f, 8f), true);
		c.TrashLocation = Child(go, "BinPlace", new Vector3(0f, 0f, 2f)).transform;
		c.Container = Child(go, "Bin", new Vector3(0f, 0f, 2f)).transform;
		c.ContainerLid = Child(c.Container.gameObject, "Lid").AddComponent<Rigidbody>();
		c.ContainerLid.isKinematic = true;
		c.TrashParent = Child(c.Container.gameObject, "Bags").transform;
		c.TrashBags = new Rigidbody[] { Bag(c.TrashParent, "Bag1", -0.3f), Bag(c.TrashParent, "Bag2", 0.3f) };
		c.Effect = Child(go, "Smell");
		c.Flys = Off(Child(go, "Flies"));
		return c;
	}

	static Rigidbody Bag(Transform parent, string name, float x)
	{
		GameObject go = Child(parent.gameObject, name, new Vector3(x, 0.5f, 0f));
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.isKinematic = true;
		Box(go, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), false);
		return rb;
	}

	/// <summary>
	/// The depot: its door (DepotDoor, the trigger that opens it), the bay inside (DepotBay,
	/// where the truck unloads facing north), the floor tagged DepotGround, the plant with its
	/// furnaces and grapples (the menu's depot), and the displays of the plant's amount and funds.
	/// </summary>
	static IWAsset BuildDepot()
	{
		IWDepot d = Asset<IWDepot>("Depot", DepotID);
		GameObject go = d.gameObject;

		GameObject door = Child(go, "Door", new Vector3(0f, 0f, -12f));
		Animator anim = door.AddComponent<Animator>();
		anim.AddState("Closed", 1f);
		anim.AddState("Opening", 1f);
		anim.AddState("Open", 1f);
		anim.AddState("Closing", 1f);
		anim.AddTransition("Closed", "Opening", a => a.GetBool("Open"));
		anim.AddTransition("Opening", "Open", null);
		anim.AddTransition("Open", "Closing", a => !a.GetBool("Open"));
		anim.AddTransition("Closing", "Closed", null);
		anim.AddEvent("Opening", 0.99f, "OnDoorOpen");
		anim.AddEvent("Closing", 0.99f, "OnDoorClosed");
		door.AddComponent<DepotDoorHelper>();
		d.Door = anim;
		d.DoorAudio = door.AddComponent<AudioSource>();

		GameObject doorTrigger = Child(go, "DepotDoor", new Vector3(0f, 1f, -16f));
		Box(doorTrigger, Vector3.zero, new Vector3(8f, 3f, 4f), true);
		doorTrigger.AddComponent<ProcessingPlantHelper>();
		GameObject bay = Child(go, "DepotBay", new Vector3(0f, 1f, 8f));
		Box(bay, Vector3.zero, new Vector3(6f, 3f, 8f), true);
		bay.AddComponent<ProcessingPlantHelper>().BayTrigger = true;
		GameObject floor = Child(go, "Floor", new Vector3(0f, -0.25f, 5f));
		floor.tag = "DepotGround";
		Box(floor, Vector3.zero, new Vector3(20f, 0.5f, 28f), false);

		GameObject inside = Child(go, "Inside");
		DepotConfigurator conf = MenuSceneDepot.Build();
		conf.gameObject.name = "Plant";
		conf.transform.parent = inside.transform;
		conf.transform.localPosition = new Vector3(0f, 0f, 12f);
		d.DepConf = conf;
		d.InternalObjects = new GameObject[] { inside };
		d.OutsideObjects = new GameObject[] { Child(go, "Roof") };
		d.AmountDisplay = MenuSceneDepot.Display(go.transform, "DepotAmount");
		d.FundsDisplay = MenuSceneDepot.Display(go.transform, "DepotFunds");
		d.GroundLayer = new LayerMask();
		return d;
	}

	static IWAsset BuildFuelStation()
	{
		IWFuelStation f = Asset<IWFuelStation>("FuelStation", FuelStationID);
		Box(f.gameObject, new Vector3(0f, 1.5f, 0f), new Vector3(10f, 3f, 10f), true);
		Child(f.gameObject, "Pumps");
		return f;
	}

	/// <summary>
	/// A toll gate or ferry gate: the trigger before it, the barrier that turns up to open.
	/// </summary>
	static IWAsset BuildGate(string name, int id)
	{
		IWTollGate g = Asset<IWTollGate>(name, id);
		Box(g.gameObject, new Vector3(0f, 1.5f, 0f), new Vector3(8f, 3f, 8f), true);
		GameObject bar = Child(g.gameObject, "Barrier", new Vector3(0f, 1f, 4f));
		TweenRotation tw = bar.AddComponent<TweenRotation>();
		tw.from = Vector3.zero;
		tw.to = new Vector3(0f, 0f, 85f);
		tw.duration = 1f;
		tw.enabled = false;
		g.Gate = bar.transform;
		g.GateCollider = Box(bar, Vector3.zero, new Vector3(8f, 0.3f, 0.3f), false);
		return g;
	}

	static IWAsset BuildCarWash()
	{
		IWCarWash w = Asset<IWCarWash>("CarWash", CarWashID);
		Box(w.gameObject, new Vector3(0f, 1.5f, 0f), new Vector3(8f, 3f, 12f), true);
		Child(w.gameObject, "Brushes");
		return w;
	}

	static IWAsset BuildStreetLight()
	{
		IWStreetLight s = Asset<IWStreetLight>("StreetLight", StreetLightID);
		Child(s.gameObject, "Lamp", new Vector3(0f, 6f, 0f)).AddComponent<Light>();
		return s;
	}

	/// <summary>
	/// A traffic car: a kinematic body (so gates open for it) and its box.
	/// </summary>
	static SimpleTraffic BuildCar()
	{
		GameObject go = Child(_holder, "TrafficCar");
		go.AddComponent<Rigidbody>().isKinematic = true;
		Box(go, new Vector3(0f, 0.75f, 0f), new Vector3(2f, 1.5f, 4f), false);
		return go.AddComponent<SimpleTraffic>();
	}
}
