using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The truck: shows the parts the player fitted, takes the player's controls, keeps fuel and
/// distance, the lights, wipers, cameras and seat, and runs the press that loads a container and
/// unloads at the depot. The menu shows it disabled; the game initialises it and drives it.
/// </summary>
public class VehicleInputManager : MonoBehaviour {

	/// <summary>
	/// Every accessory the truck can carry; one of each type shows at a time.
	/// </summary>
	public AccessoryProperties[] Accessories = new AccessoryProperties[0];
	/// <summary>
	/// Every compactor the truck can carry; one shows at a time.
	/// </summary>
	public CompactorProperties[] Compactors = new CompactorProperties[0];
	/// <summary>
	/// Parts outside and inside the cab; the garage hides both, the game shows them.
	/// </summary>
	public GameObject[] ExteriorObjects = new GameObject[0];
	public GameObject[] InteriorObjects = new GameObject[0];
	/// <summary>
	/// One object per wheel set, named as the WheelProperties it shows; one shows at a time.
	/// </summary>
	public GameObject[] Wheels = new GameObject[0];

	/// <summary>
	/// Camera mounts; the main camera is parented to the active one. Camera 0 is the driver's view
	/// and sits on the seat, so adjusting the seat moves it.
	/// </summary>
	public Transform[] Cameras = new Transform[0];
	/// <summary>
	/// The script that moves the camera around the truck; switched off while a dialog is up.
	/// </summary>
	public Behaviour CameraScript;
	/// <summary>
	/// The look-around script of the main camera; switched off while the seat is adjusted.
	/// </summary>
	public Behaviour MainCameraScript;

	public Light[] Headlights = new Light[0];
	public Light[] HighBeams = new Light[0];
	public GameObject[] IndicatorsLeft = new GameObject[0];
	public GameObject[] IndicatorsRight = new GameObject[0];
	public AudioSource Horn;
	/// <summary>
	/// Wiper animation; its float "Speed" is the wiper mode (0 off, 1 slow, 2 fast).
	/// </summary>
	public Animator Wipers;
	/// <summary>
	/// Rain running down the windscreen; shown while it rains on the truck.
	/// </summary>
	public GameObject[] RainEffects = new GameObject[0];

	/// <summary>
	/// Body material: its colour is the paint, its "_Dirt" the dirt (1 clean).
	/// </summary>
	public Material Body;

	public Transform Seat;
	/// <summary>
	/// How far the seat travels from its middle position to either end, per axis (left/right,
	/// up/down, forward/back).
	/// </summary>
	public Vector3 SeatTravel = new Vector3(0.1f, 0.1f, 0.15f);

	/// <summary>
	/// The press: bool "Load" runs the loading and bool "Unload" the unloading; the animation events
	/// PressGrabbed and PressDone come back through PressHelper on the same object.
	/// </summary>
	public Animator Press;
	/// <summary>
	/// Where the press holds a container while it empties it.
	/// </summary>
	public Transform ContainerHold;

	/// <summary>
	/// Metres driven for dirt to go from clean (1) to dirty (0).
	/// </summary>
	public float DirtDistance = 100000f;

	const float BLINK_TIME = 0.4f;

	enum PressState { Idle, Loading, Loaded, Unloading, Unloaded };

	Drivetrain _drivetrain;
	FuelTank _tank;
	PlayerInput _input;
	GamepadPlayerInput _gamepad;
	TrafficWaypoint _waypoint;
	bool _initialized;

	/// <summary>
	/// Litres per metre, from the engine and the enabled upgrades.
	/// </summary>
	float _fuelRate;
	float _fuelConsumed;
	float _distance;
	Vector3 _lastPosition;
	float _velocity;
	float _dirt = 1f;

	int _activeCamera;
	bool _headlights;
	int _beam;
	int _wipers;
	bool _raining;
	bool _rainPaused;
	bool _handbrake;
	bool _cruise;
	float _cruiseSpeed;
	SSTools.CallbackArg _cruiseCallback;
	bool _dirLeft;
	bool _dirRight;
	bool _blinkOn;
	float _blinkTime;

	Vector3 _seatOrigin;
	float _seatUpDown = 0.5f;
	float _seatFwdBck = 0.5f;
	float _seatLeftRight = 0.5f;

	/// <summary>
	/// Gear read from a saved state, -1 when none; Initialize puts it in the drivetrain.
	/// </summary>
	int _stateGear = -1;

	GameMenuHelper _hud;

	PressState _press = PressState.Idle;
	IWTrashContainer _container;

	void Awake() {
		if (Seat) {
			_seatOrigin = Seat.localPosition;
		}
	}

	void OnEnable() {
		// Moves made while switched off (loading, the menu) are not travel.
		_lastPosition = transform.position;
	}

	public Drivetrain Drivetrain {
		get {
			if (_drivetrain == null) {
				_drivetrain = GetComponent<Drivetrain>();
			}
			return _drivetrain;
		}
	}

	/// <summary>
	/// Metres per second along the truck's heading, negative when reversing.
	/// </summary>
	public float Velocity {
		get { return _velocity; }
	}

	/// <summary>
	/// Metres driven since Initialize.
	/// </summary>
	public int TravelDistance {
		get { return Mathf.FloorToInt(_distance); }
	}

	public TrafficWaypoint Waypoint {
		get { return _waypoint; }
		set { _waypoint = value; }
	}

	/// <summary>
	/// 1 is clean, 0 filthy.
	/// </summary>
	public float Dirt {
		get { return _dirt; }
		set {
			_dirt = Mathf.Clamp01(value);
			if (Body) {
				Body.SetFloat("_Dirt", _dirt);
			}
		}
	}

	public int ActiveCamera {
		get { return _activeCamera; }
	}

	#region properties

	/// <summary>
	/// Shows the truck as the player has it: wheel, paint, the fitted accessory of each type, the
	/// compactor, and the gears and tank with the enabled upgrades.
	/// </summary>
	public void SetProperties(VehicleProperties vp, bool ingame) {
		SetWheels(vp.GetWheel());

		foreach (PaintProperties pp in vp.Paints) {
			if (pp.ID == vp.ActivePaint && Body) {
				Body.color = pp.Color;
			}
		}

		foreach (AccessoryProperties ap in Accessories) {
			ap.Show(ap.ID == vp.GetAccessory(ap.Type));
		}

		SetCompactor(GetCompactor(vp.ActiveCompactor), ingame);

		Drivetrain dt = Drivetrain;
		dt.gearRatios = vp.GetGears();
		if (dt.fuelTanks.Length > 0) {
			_tank = dt.fuelTanks[0];
			_tank.tankCapacity = vp.GetTankCapacity();
			_tank.currentFuel = Mathf.Min(_tank.currentFuel, _tank.tankCapacity);
		}

		// Consumption is litres per 100 km: the engine's plus what the enabled upgrades change.
		float consumption = vp.Engine.FuelConsumption;
		foreach (UpgradeProperties up in vp.Upgrades) {
			if (up.Engine != null && vp.IsUpgradeEnabled(up)) {
				consumption += up.Engine.FuelConsumption;
			}
		}
		_fuelRate = consumption / 100000f;

		Dirt = vp.Dirt;

		if (ingame) {
			foreach (GameObject g in ExteriorObjects) {
				g.SetActive(true);
			}
			foreach (GameObject g in InteriorObjects) {
				g.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Shows the given wheel and hides the others.
	/// </summary>
	public void SetWheels(WheelProperties p) {
		foreach (GameObject g in Wheels) {
			g.SetActive(p != null && g.name == p.Name);
		}
	}

	public CompactorProperties GetCompactor(int id) {
		foreach (CompactorProperties cp in Compactors) {
			if (cp.ID == id) {
				return cp;
			}
		}
		return null;
	}

	/// <summary>
	/// Shows the given compactor and hides the others.
	/// </summary>
	public void SetCompactor(CompactorProperties p, bool ingame) {
		foreach (CompactorProperties cp in Compactors) {
			cp.gameObject.SetActive(cp == p);
		}
	}

	#endregion

	#region driving

	/// <summary>
	/// Sets the truck off: applies the properties, fills the tank from vp.Fuel, binds the
	/// controls and puts the camera on the given view. A gear read by DeserializeState is kept,
	/// otherwise the truck starts in first.
	/// </summary>
	public void Initialize(VehicleProperties vp, PlayerInput input, int camera, int gearbox) {
		SetProperties(vp, true);

		Drivetrain dt = Drivetrain;
		if (_tank != null) {
			_tank.currentFuel = Mathf.Min(vp.Fuel, _tank.tankCapacity);
		}
		_fuelConsumed = 0;
		_distance = 0;

		if (_stateGear >= 0 && _stateGear < dt.gearRatios.Length) {
			dt.gear = _stateGear;
		} else {
			dt.gear = dt.first;
		}

		_input = input;
		_hud = GameMenuHelper.Instance;

		// A connected gamepad drives the truck; GTSGameManager makes it on its own object and
		// switches the on-screen controls off, so only the gamepad is bound then.
		GameObject gpo = GameObject.Find("__gamepad__");
		if (gpo != null) {
			_gamepad = gpo.GetComponent<GamepadPlayerInput>();
			BindInput(_gamepad, gearbox);
		} else {
			BindInput(_input, gearbox);
		}

		SetCamera(camera);

		_lastPosition = transform.position;
		_initialized = true;
	}

	void BindInput(PlayerInput input, int gearbox) {
		input.BindCallbacks(OnDirLeft, OnDirRight, OnHorn);
		input.GearboxAction = OnGearbox;
		input.SetGearbox(gearbox, Drivetrain);
		input.SetGear(Drivetrain.gear);
	}

	void Update() {
		if (!_initialized) {
			return;
		}

		Drivetrain dt = Drivetrain;
		UpdateTravel();

		PlayerInput input = _gamepad != null ? _gamepad : _input;
		float throttle, brake, steer, handbrake;
		input.GetInput(out throttle, out brake, out steer, out handbrake);
		// The sliders send braking as a negative throttle too.
		throttle = Mathf.Max(throttle, 0);

		// Braking ends the cruise control; until then it pulls whenever below its speed.
		if (_cruise && brake > 0) {
			_cruise = false;
			_cruiseCallback(_cruise);
		}
		if (_cruise && dt.velo < _cruiseSpeed) {
			throttle = 1;
		}
		// An empty tank gives no pull.
		if (GetFuelLevel() <= 0) {
			throttle = 0;
		}

		dt.throttle = throttle;
		dt.brake = brake;
		dt.steer = steer;
		dt.handbrake = _handbrake ? 1 : handbrake;

		// Pulling away in a gear above first slips the clutch.
		dt.burnClutch = throttle > 0 && dt.gear > dt.first && Mathf.Abs(_velocity) < 1f;

		if (_gamepad != null) {
			if (Input.GetButtonDown("GearUp") && dt.gear < dt.gearRatios.Length - 1) {
				OnGearbox(new object[] { true, dt.gear + 1 });
			}
			if (Input.GetButtonDown("GearDown") && dt.gear > 0) {
				OnGearbox(new object[] { true, dt.gear - 1 });
			}
		}

		// A gear set from outside (after loading) shows on the controls too.
		if (input.Gear != dt.gear) {
			input.SetGear(dt.gear);
		}

		_hud.Speed.text = Mathf.RoundToInt(dt.velo * 3.6f) + " km/h";
		if (_tank != null) {
			_hud.Fuel.fillAmount = _tank.currentFuel / _tank.tankCapacity;
		}

		if ((_dirLeft || _dirRight) && _blinkTime < Time.time) {
			_blinkTime = Time.time + BLINK_TIME;
			_blinkOn = !_blinkOn;
			SetIndicators(_blinkOn);
		}
	}

	/// <summary>
	/// Counts the distance moved since the last frame as travel and burns fuel for it.
	/// </summary>
	void UpdateTravel() {
		Vector3 pos = transform.position;
		Vector3 delta = pos - _lastPosition;
		_lastPosition = pos;

		float d = delta.magnitude;
		_distance += d;
		if (Time.deltaTime > 0) {
			_velocity = Vector3.Dot(delta, transform.forward) / Time.deltaTime;
		}

		if (_tank != null && d > 0) {
			float burn = Mathf.Min(d * _fuelRate, _tank.currentFuel);
			_tank.currentFuel -= burn;
			_fuelConsumed += burn;
		}

		if (d > 0) {
			Dirt = _dirt - d / DirtDistance;
		}
	}

	/// <summary>
	/// The truck was moved by other means than driving (a reset, a teleport): not travel.
	/// </summary>
	public void ResetDistancePosition() {
		_lastPosition = transform.position;
	}

	/// <summary>
	/// The world, the truck with it, moved by shift to keep coordinates near the origin: not
	/// travel.
	/// </summary>
	public void OnMapShift(Vector3 shift) {
		_lastPosition = transform.position;
	}

	public float GetFuelLevel() {
		if (_tank == null) {
			return 0;
		}
		return _tank.currentFuel;
	}

	/// <summary>
	/// Adds fuel up to the tank's capacity.
	/// </summary>
	public void AddFuel(float amount) {
		_tank.currentFuel = Mathf.Min(_tank.currentFuel + amount, _tank.tankCapacity);
	}

	/// <summary>
	/// Litres burnt since Initialize.
	/// </summary>
	public float GetFuelConsumed() {
		return _fuelConsumed;
	}

	/// <summary>
	/// The gear controls send { manual, gear }: a manual box sends the drivetrain gear, the
	/// semi-automatic box 1 for drive and -1 for reverse.
	/// </summary>
	void OnGearbox(object arg) {
		object[] args = (object[])arg;
		bool manual = (bool)args[0];
		int gear = (int)args[1];

		Drivetrain dt = Drivetrain;
		if (!manual) {
			if (gear < 0) {
				gear = dt.firstReverse;
			} else if (dt.gear >= dt.first) {
				// Already in drive: keep the gear.
				gear = dt.gear;
			} else {
				gear = dt.first;
			}
		}

		dt.gear = gear;
		(_gamepad != null ? _gamepad : _input).SetGear(gear);
	}

	/// <summary>
	/// Toggles the parking brake; returns true when it is now on.
	/// </summary>
	public bool ToggleHandBrake() {
		_handbrake = !_handbrake;
		return _handbrake;
	}

	/// <summary>
	/// Toggles the cruise control, which holds the speed it has now; the callback gets the new state
	/// now and when braking ends it.
	/// </summary>
	public void SetCruiseControl(SSTools.CallbackArg callback) {
		_cruiseCallback = callback;
		_cruise = !_cruise;
		_cruiseSpeed = Drivetrain.velo;
		_cruiseCallback(_cruise);
	}

	#endregion

	#region indicators and horn

	void OnDirLeft() {
		_dirLeft = !_dirLeft;
		_dirRight = false;
		StartIndicators();
	}

	void OnDirRight() {
		_dirRight = !_dirRight;
		_dirLeft = false;
		StartIndicators();
	}

	void StartIndicators() {
		_blinkOn = _dirLeft || _dirRight;
		_blinkTime = Time.time + BLINK_TIME;
		SetIndicators(_blinkOn);
	}

	void SetIndicators(bool on) {
		foreach (GameObject g in IndicatorsLeft) {
			g.SetActive(_dirLeft && on);
		}
		foreach (GameObject g in IndicatorsRight) {
			g.SetActive(_dirRight && on);
		}
		_input.SetDirLights(_dirLeft, _dirRight, on);
	}

	/// <summary>
	/// true while the horn is held.
	/// </summary>
	void OnHorn(object arg) {
		if (!Horn) {
			return;
		}
		if ((bool)arg) {
			Horn.Play();
		} else {
			Horn.Stop();
		}
	}

	#endregion

	#region cameras, lights, weather, seat

	/// <summary>
	/// Moves to the next camera view; returns its index.
	/// </summary>
	public int ChangeCamera() {
		SetCamera((_activeCamera + 1) % Cameras.Length);
		return _activeCamera;
	}

	public int GetActiveCamera() {
		return _activeCamera;
	}

	public void SetCamera(int camera) {
		_activeCamera = camera;

		Camera main = Camera.main;
		if (main != null) {
			main.transform.parent = Cameras[camera];
			main.transform.localPosition = Vector3.zero;
			main.transform.localRotation = Quaternion.identity;
		}

		BeaconLight bl = GetComponent<BeaconLight>();
		if (bl) {
			bl.SetFirstPersonCamera(camera == 0);
		}
	}

	/// <summary>
	/// Switches the headlights on or off; returns true when on.
	/// </summary>
	public bool ChangeHeadlights() {
		_headlights = !_headlights;
		UpdateLights();
		return _headlights;
	}

	/// <summary>
	/// Switches between low (0) and high (1) beam; returns the new beam.
	/// </summary>
	public int ChangeBeam() {
		_beam = 1 - _beam;
		UpdateLights();
		return _beam;
	}

	void UpdateLights() {
		foreach (Light l in Headlights) {
			l.enabled = _headlights;
		}
		foreach (Light l in HighBeams) {
			l.enabled = _headlights && _beam == 1;
		}
	}

	/// <summary>
	/// Steps the wipers off, slow, fast, off; returns the new mode.
	/// </summary>
	public int OnWipers() {
		_wipers = (_wipers + 1) % 3;
		if (Wipers) {
			Wipers.SetFloat("Speed", _wipers);
		}
		return _wipers;
	}

	/// <summary>
	/// Rain starts or stops falling on the truck.
	/// </summary>
	public void StartRain(bool rain) {
		_raining = rain;
		_rainPaused = false;
		UpdateRain();
	}

	/// <summary>
	/// It still rains, but not on the truck (under a roof).
	/// </summary>
	public void PauseRain() {
		_rainPaused = true;
		UpdateRain();
	}

	public void ResumeRain() {
		_rainPaused = false;
		UpdateRain();
	}

	void UpdateRain() {
		foreach (GameObject g in RainEffects) {
			g.SetActive(_raining && !_rainPaused);
		}
	}

	/// <summary>
	/// Places the seat: each value 0 to 1, 0.5 the middle. The values are kept for
	/// GetSeatAdjustments and in the saved state.
	/// </summary>
	public void AdjustSeat(float updown, float fwdbck, float leftright) {
		_seatUpDown = updown;
		_seatFwdBck = fwdbck;
		_seatLeftRight = leftright;
		if (Seat) {
			Seat.localPosition = _seatOrigin + new Vector3((leftright - 0.5f) * 2 * SeatTravel.x,
				(updown - 0.5f) * 2 * SeatTravel.y, (fwdbck - 0.5f) * 2 * SeatTravel.z);
		}
	}

	public void GetSeatAdjustments(out float updown, out float fwdbck, out float leftright) {
		updown = _seatUpDown;
		fwdbck = _seatFwdBck;
		leftright = _seatLeftRight;
	}

	#endregion

	#region state

	/// <summary>
	/// The pose and drive state, so a restart resumes in place.
	/// </summary>
	public Dictionary<string, object> SerializeState() {
		Dictionary<string, object> state = new Dictionary<string, object>();
		Vector3 p = transform.position;
		Quaternion r = transform.rotation;
		state.Add("px", p.x);
		state.Add("py", p.y);
		state.Add("pz", p.z);
		state.Add("rx", r.x);
		state.Add("ry", r.y);
		state.Add("rz", r.z);
		state.Add("rw", r.w);
		state.Add("gear", Drivetrain.gear);
		state.Add("seatud", _seatUpDown);
		state.Add("seatfb", _seatFwdBck);
		state.Add("seatlr", _seatLeftRight);
		return state;
	}

	/// <summary>
	/// Puts the truck back as SerializeState left it; an empty state leaves it where it is (the
	/// spawn point).
	/// </summary>
	public void DeserializeState(object state) {
		IDictionary dict = state as IDictionary;
		if (dict == null || !dict.Contains("px")) {
			return;
		}

		transform.position = new Vector3(SSTools.GetDictFloat("px", dict), SSTools.GetDictFloat("py", dict),
			SSTools.GetDictFloat("pz", dict));
		transform.rotation = new Quaternion(SSTools.GetDictFloat("rx", dict), SSTools.GetDictFloat("ry", dict),
			SSTools.GetDictFloat("rz", dict), SSTools.GetDictFloat("rw", dict));
		_lastPosition = transform.position;

		_stateGear = SSTools.GetDictInt("gear", dict);
		Drivetrain.gear = _stateGear;
		AdjustSeat(SSTools.GetDictFloat("seatud", dict), SSTools.GetDictFloat("seatfb", dict),
			SSTools.GetDictFloat("seatlr", dict));
	}

	#endregion

	#region loading and unloading

	/// <summary>
	/// The press takes hold of the container; StartLoad empties it.
	/// </summary>
	public void AttachContainer(IWTrashContainer container) {
		_container = container;
		if (ContainerHold) {
			_container.Container.parent = ContainerHold;
			_container.Container.localPosition = Vector3.zero;
			_container.Container.localRotation = Quaternion.identity;
		}
	}

	public void StartLoad() {
		_press = PressState.Loading;
		Press.SetBool("Load", true);
	}

	/// <summary>
	/// Animation event: the press has the container up; the lid opens and the bags fall in.
	/// </summary>
	public void OnPressGrabbed() {
		if (_press != PressState.Loading) {
			return;
		}
		_container.ContainerLid.isKinematic = false;
		foreach (Rigidbody bag in _container.TrashBags) {
			bag.isKinematic = false;
		}
	}

	/// <summary>
	/// Animation event: the press finished; a load reports the container, an unload the
	/// unloading, once each.
	/// </summary>
	public void OnPressDone() {
		if (_press == PressState.Loading) {
			_press = PressState.Loaded;
			(GameManager.Instance() as GTSGameManager).OnTrashCompleted(_container);
		} else if (_press == PressState.Unloading) {
			_press = PressState.Unloaded;
			(GameManager.Instance() as GTSGameManager).OnUnloadDone();
		}
	}

	/// <summary>
	/// After the load: the container is handed back (ResetContainer has put it in its place) and
	/// the press returns, ready to drive.
	/// </summary>
	public void OnCompactorEndTransition() {
		_container = null;
		_press = PressState.Idle;
		Press.SetBool("Load", false);
	}

	public void StartUnload() {
		_press = PressState.Unloading;
		Press.SetBool("Unload", true);
	}

	public void OnUnloadEndTransition() {
		_press = PressState.Idle;
		Press.SetBool("Unload", false);
	}

	#endregion
}
