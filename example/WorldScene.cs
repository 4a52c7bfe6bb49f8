using UnityEngine;

/// <summary>
/// Builds the IW_World scene: the camera, the world (IWManager with the cell and asset prefabs,
/// the climate, the minimap, a character), the game manager with its driving controls, the overlay, messages
/// and notifications, and the HUD (GameMenuHelper) with its dialogs; and the traffic scene the
/// game manager loads on top of it. The HUD's controls are named for the player: Exit, Help,
/// Camera, Headlights, Beam, GPS, Minimap, Fuel, Toll, Cruise, Wipers, Trash, Unload, Carwash,
/// Beacons, ParkingBrake, AdjustSeat; the dialogs' Pay, Ad, Cancel (GPS: ToDepot, ToFuel; the
/// quit dialog: Yes, No; the seat: Continue, Reset); the controls' Steering and Accelerator
/// sliders, Drive/Reverse or Gear1..Gear5/GearR, IndicatorLeft, IndicatorRight.
/// </summary>
public static class WorldScene
{
	public const string TrafficLevel = "Traffic";

	public static void Build()
	{
		WorldSceneAssets.Build();

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();

		IWManager iw = new GameObject("IWManager").AddComponent<IWManager>();
		iw.CellPrefab = WorldSceneAssets.Cell;
		iw.SubLevelPrefabs = WorldSceneAssets.SubLevels;
		iw.AssetPrefabs = WorldSceneAssets.Assets;
		iw.ArrowPrefab = WorldSceneAssets.Arrow;

		IWClimate climate = new GameObject("Climate").AddComponent<IWClimate>();
		climate.Sun = Ui.Add<Light>(climate.transform, "Sun");
		climate.RainEffect = Effect(climate.transform, "Rain", "rain falls");
		climate.SnowEffect = Effect(climate.transform, "Snow", "snow falls");

		GameObject ui = new GameObject("UI Root");
		ui.AddComponent<UIWidget>();

		IWMinimap minimap = Ui.Add<IWMinimap>(ui.transform, "MinimapView");
		minimap.Panel = Ui.Child(minimap.transform, "Minimap");
		minimap.Panel.AddComponent<UISprite>();
		minimap.PlayerIcon = Ui.Label(minimap.Panel.transform, "PlayerIcon", "you").transform;
		minimap.Panel.SetActive(false);

		GameObject gmObj = new GameObject("GameManager");
		PerformanceStats perf = gmObj.AddComponent<PerformanceStats>();
		perf.StatsLabel = Ui.Label(ui.transform, "FPS");
		GTSGameManager gm = gmObj.AddComponent<GTSGameManager>();
		gm.GameDataPrefab = Prefabs.GameData;
		gm.MainCamera = camera;
		gm.LocalTestVehicle = Prefabs.CityTruck;
		gm.TestGearbox = GearboxType.eAutomatic;
		gm.TrafficLevel = TrafficLevel;
		gm.TrashIcon = WorldSceneAssets.TrashIcon;
		gm.PlayerInput = new PlayerInput[] { Controls(ui.transform) };
		gm.Notification = Ui.Add<SSNotification>(ui.transform, "Notifications");
		gm.Notification.Label = Ui.Label(gm.Notification.transform, "Notification");

		WorldSceneHud.Build(ui.transform);

		OverlayManager overlay = Ui.Add<OverlayManager>(ui.transform, "Overlay");
		overlay.Black = Ui.Add<UISprite>(overlay.transform, "Black");
		overlay.Text = Ui.Label(overlay.transform, "OverlayText");

		MessageManager mm = Ui.Add<MessageManager>(ui.transform, "Messages");
		GameObject box = Ui.Child(mm.transform, "MessageBox");
		box.SetActive(false);
		MessageUI message = box.AddComponent<MessageUI>();
		message.Title = Ui.Label(box.transform, "MessageTitle");
		message.Text = Ui.Label(box.transform, "MessageText");
		message.OkBtn = Ui.Button(box.transform, "OK", null, "OK");
		message.CancelBtn = Ui.Button(box.transform, "Cancel", null, "Cancel");
		mm.Message = message;

		Character();
	}

	/// <summary>
	/// A character standing in the world (RagdollHelper): animated, its body parts tagged
	/// "Skeleton" with rigidbodies that take over when it falls.
	/// </summary>
	static void Character()
	{
		GameObject go = new GameObject("Character");
		go.AddComponent<Animator>().AddState("Idle", 1f);
		go.AddComponent<RagdollHelper>();
		Bone(Bone(go.transform, "Hips"), "Head");
	}

	static Transform Bone(Transform parent, string name)
	{
		GameObject go = Ui.Child(parent, name);
		go.tag = "Skeleton";
		go.AddComponent<Rigidbody>();
		return go.transform;
	}

	/// <summary>
	/// The traffic scene: the manager of the traffic cars.
	/// </summary>
	public static void BuildTraffic()
	{
		WorldSceneAssets.Build();
		TrafficSystem ts = new GameObject("TrafficSystem").AddComponent<TrafficSystem>();
		ts.CarPrefab = WorldSceneAssets.Car;
	}

	static GameObject Effect(Transform parent, string name, string text)
	{
		GameObject go = Ui.Label(parent, name, text).gameObject;
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The on-screen controls (InputMode.eSliders): steering and accelerator sliders resting in
	/// the middle, the indicators and the horn, and the gearboxes by GearboxType: none, the
	/// semi-automatic D/R, the manual gear buttons (five forward, the last one reverse).
	/// </summary>
	static AxisPlayerInput Controls(Transform parent)
	{
		GameObject go = Ui.Child(parent, "Controls");
		AxisPlayerInput input = go.AddComponent<AxisPlayerInput>();
		input.Steering = Ui.Slider(go.transform, "Steering");
		input.Steering.value = 0.5f;
		input.SteerObject = input.Steering.gameObject;
		input.Accelerator = Ui.Slider(go.transform, "Accelerator");
		input.Accelerator.value = 0.5f;
		input.AccelObject = input.Accelerator.gameObject;

		input.DirLeft = Ui.Button(go.transform, "IndicatorLeft", input.OnDirLeft).gameObject;
		input.DirRight = Ui.Button(go.transform, "IndicatorRight", input.OnDirRight).gameObject;
		input.Horn = Ui.Child(go.transform, "Horn");
		input.Horn.AddComponent<UISprite>();

		GameObject semi = Ui.Child(go.transform, "SemiAutomatic");
		input.SemiautoDrive = Ui.Button(semi.transform, "Drive", input.OnDrive, "D").gameObject;
		input.SemiautoReverse = Ui.Button(semi.transform, "Reverse", input.OnReverse, "R").gameObject;
		GameObject manual = Ui.Child(go.transform, "Manual");
		input.Gears = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			bool reverse = i == 5;
			UIButton b = Ui.Button(manual.transform, reverse ? "GearR" : "Gear" + (i + 1), input.OnGear, reverse ? "R" : (i + 1).ToString());
			b.gameObject.layer = WorldSceneAssets.UILayer;
			b.gameObject.AddComponent<BoxCollider>();
			b.gameObject.AddComponent<Tag>().IntValue = reverse ? -1 : i;
			input.Gears[i] = b.gameObject;
		}
		input.Gearboxes = new GameObject[] { null, semi, manual };
		return input;
	}
}
