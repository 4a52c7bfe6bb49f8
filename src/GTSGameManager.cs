/*
 * Runs one garbage-truck driving session. Start wires the HUD buttons, world-manager events and
 * climate, restores saved container refill times and starts loading the world map. Update then
 * polls until the world reports ready, prepares minimap container icons, fades in and spawns the
 * local vehicle once. The `_containers` table is shared by the minimap icons, the route filters,
 * trash pickup and a one-second refill timer. Fuel, toll, help, carwash, container and unload
 * actions send a server request whose callback syncs funds, token and vehicle data, mostly inside
 * an overlay fade cycle. Quitting, pausing and leaving write position, climate and refill times
 * back into GameData and save it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GTSGameManager : CarGameManager
{
  public PlayerInput[] PlayerInput;
  public GearboxType TestGearbox;
  /// <summary>
  /// Delay added to the SSTools.Seconds() clock when a container is emptied. A container with a
  /// nonzero refill time stays hidden and is skipped by routing until the clock passes that value.
  /// </summary>
  public int RefillTime = 3600;
  public SSNotification Notification;
  public string TrafficLevel;
  public GameObject TrashIcon;
  /// <summary>
  /// Time.time captured in Start. OnQuit_Yes subtracts it to get the rounded session play time.
  /// </summary>
  protected float _gameStartTime;
  protected Transform _spawnPoint;
  protected vp_Timer _fadeInTimer;
  protected vp_Timer _containerUpdateTimer;
  /// <summary>
  /// Grid cell used as the reference point in IsContainerVisible. Fly probability grows with a
  /// container cell's distance from (DEPOT_X, DEPOT_Y).
  /// </summary>
  private int DEPOT_X = 1;
  private int DEPOT_Y = -2;
  /// <summary>
  /// Pools of inactive objects keyed by name. CreateCacheObject takes from a pool or instantiates,
  /// and ReleaseCacheObject deactivates an object and returns it.
  /// </summary>
  protected Dictionary<string, BetterList<GameObject>> _objectCache = new Dictionary<string, BetterList<GameObject>>();
  protected GameMenuHelper _gmh;
  protected VehicleInputManager _vim;
  protected IWManager _iw;
  /// <summary>
  /// Becomes true once IWManager.IsReady() succeeds. It gates vehicle spawning in Update and the
  /// minimap toggle.
  /// </summary>
  protected bool _iwready = false;
  /// <summary>
  /// Stays true until some navigation is set. The first cell-change event auto-routes to a
  /// container only while it is still true. Any explicit navigation, or a full truck at spawn,
  /// clears it.
  /// </summary>
  protected bool _spawnNavigate = true;
  protected APIManager _api;
  protected Job _job;
  /// <summary>
  /// Cleared after the out-of-fuel prompt so the prompt appears once. The help callbacks read it to
  /// choose between a road reset and a plain refuel, and then set it back to true.
  /// </summary>
  protected bool _checkFuel = true;
  /// <summary>
  /// Side through which the player entered the current cell. It is set by spawn parsing and by
  /// cell-change events, and is used for the auto-route start and for the help reset waypoint.
  /// </summary>
  protected IWDirection _activeCellEntry;
  /// <summary>
  /// Container number mapped to its state. RefillTime 0 means available; a positive value means
  /// emptied until SSTools.Seconds() passes it. Pending values are saved to GameData.Containers on
  /// leaving.
  /// </summary>
  protected Dictionary<int, ContainerState> _containers = new Dictionary<int, ContainerState>();
  protected Stats _stats;
  private IWTollGate _iwTollGate;
  private vp_Timer _enableAdsTimer;
  /// <summary>
  /// HUD objects hidden by OnAdjustSeat. OnAdjustSeatCompleted reactivates exactly these and then
  /// clears the record.
  /// </summary>
  private Dictionary<GameObject, bool> _uistate = new Dictionary<GameObject, bool>();
  public APIManager Api
  {
    // Fetches the APIManager singleton on first use and keeps it for later calls.
    get
    {
      if (_api == null)
        _api = APIManager.Instance;
      return _api;
    }
  }

  public VehicleInputManager VIM
  {
    get { return _vim; }
  }

  public Stats Stats
  {
    // On first access, adds a new stats record to the active profile, tagged with the current
    // vehicle ID. Later accesses reuse it, so one manager instance writes one record.
    get
    {
      if (_stats == null)
      {
        _stats = global::LocalPlayer.Instance().ActiveProfile.AddStats();
        _stats.VehicleId = _local.VehicleID;
      }
      return _stats;
    }
  }

  protected override void Start()
  {
    base.Start();

    AchievementManager.Instance.UnlockCallback = OnAchievementUnlocked;

    GameDataProperties gd = GameData;
    gd = null;
    
    _iw = IWManager.Instance;
    _api = Api;
    _gameStartTime = Time.time;

    // When the first joystick reports a non-empty name, a hidden gamepad input object is created
    // and every on-screen PlayerInput is switched off. Otherwise only the PlayerInput whose index
    // equals the InputMode value stays active; for example, a mode casting to 1 keeps
    // PlayerInput[1].
    string[] jnames = Input.GetJoystickNames();
    if (jnames.Length > 0 && jnames[0].Length > 0)
    {
      GameObject gpo = new GameObject("__gamepad__");
      gpo.hideFlags = HideFlags.HideAndDontSave;
      _gamepadInput = gpo.AddComponent<GamepadPlayerInput>();

      for (int i = 0; i < PlayerInput.Length; i++)
      {
        PlayerInput input = PlayerInput[i];
        input.gameObject.SetActive(false);
      }
    }
    else
    {
      for (int i = 0; i < PlayerInput.Length; i++)
      {
        PlayerInput input = PlayerInput[i];
        input.gameObject.SetActive(_local.InputMode == (InputMode) i);
      }
    }

    // Non-low quality draws out to 260 units. Low quality uses the overridable
    // GetLowQualityCameraFarClip and asks the world for asset quality 1.
    if (_local.GameQuality != Quality.eLow)
      MainCamera.farClipPlane = 260.0f;
    else
    {
      MainCamera.farClipPlane = GetLowQualityCameraFarClip();
      _iw.AssetQuality = 1;
    }

    PerfStats.ShowStats = Globals.ShowFPS;
    PerfStats.StatsLabel.gameObject.SetActive(Globals.ShowFPS);

    // Starts the one-second container refill check. OnContainerUpdate reschedules itself, and
    // OnDestroy cancels it.
    _containerUpdateTimer = vp_Timer.In(1, OnContainerUpdate, 1);

    _gmh = GameMenuHelper.Instance;
    if (_gmh != null)
    {
      // In beta builds the dev complete-mission button is rebound to toggle rain instead.
      if (Globals.Beta)
      {
        _gmh.DevCompleteMission.onClick.Clear();
        _gmh.DevCompleteMission.onClick.Add(new EventDelegate(OnStartRain));
      }
      _gmh.DevCompleteMission.gameObject.SetActive(Globals.Beta);
      _gmh.Debug.gameObject.SetActive(Globals.Beta);

      _gmh.ExitButton.onClick.Add(new EventDelegate(OnExitButton));
      _gmh.QuitYes.onClick.Add(new EventDelegate(OnQuit_Yes));
      _gmh.QuitNo.onClick.Add(new EventDelegate(OnQuit_No));
      _gmh.DriverCamera.onClick.Add(new EventDelegate(ChangeCamera));
      _gmh.FuelBtn.onClick.Add(new EventDelegate(OnFuelStationBtn));
      _gmh.TollBtn.onClick.Add(new EventDelegate(OnTollGateBtn));
      _gmh.GPS.onClick.Add(new EventDelegate(OnOpenGPSBtn));
      _gmh.CruiseControl.onClick.Add(new EventDelegate(OnCruiseControl));
      _gmh.HelpButton.onClick.Add(new EventDelegate(OnHelp));
      _gmh.Wipers.onClick.Add(new EventDelegate(OnWipersButton));
      _gmh.Headlights.onClick.Add(new EventDelegate(ChangeHeadlights));
      _gmh.HeadlightBeam.onClick.Add(new EventDelegate(ChangeBeam));
      _gmh.MinimapBtn.onClick.Add(new EventDelegate(OnMinimap));
      _gmh.TrashBtn.onClick.Add(new EventDelegate(OnTrashBtn));
      _gmh.UnloadBtn.onClick.Add(new EventDelegate(OnUnloadBtn));
      _gmh.CarwashBtn.onClick.Add(new EventDelegate(OnCarwashBtn));
      _gmh.BeaconsBtn.onClick.Add(new EventDelegate(OnBeaconsBtn));
      _gmh.ParkingBrake.onClick.Add(new EventDelegate(OnParkingBrake));
      _gmh.AdjustSeatBtn.onClick.Add(new EventDelegate(OnAdjustSeat));
    }

    // A change of 0 only refreshes the funds label and replays its tween.
    UpdateFunds(0);

    // we can fade-in without loading iw assets
    OverlayManager.Instance.SetBlack();

    // In real gameplay the player's vehicle is queued in LocalTestVehicle. Update spawns whatever
    // is queued once the world is ready, and Awake handles the test-mode direction.
    if (_local.RealGameplay)
    {
      LocalTestVehicle = _local.VehicleID;
    }

    // setup iw event callbacks
    _iw.OnPathUpdated += OnIWPathUpdated;
    _iw.OnTargetReached += OnIWTargetReached;
    _iw.OnCellChanged += OnIWCellChanged;
    _iw.OnNextTarget += OnIWNextTarget;

    IWClimate.Instance.RainCallback += OnRainStateChanged;
    // A day length of 100001 with time 0.5 holds the climate at a fixed time during loading. The
    // climate stays disabled until OnIWReady configures it.
    IWClimate.Instance.DayLength = 100001;
    IWClimate.Instance.SetTime(0.5f);
    IWClimate.Instance.enabled = false;

    // Saved refill times are restored only for numeric keys whose value is still in the future.
    // Expired entries are dropped, so those containers count as available. Example: with Seconds()
    // at 4000, a saved 5000 becomes a state with RefillTime 5000, while a saved 3000 is ignored.
    if (GameData.Containers != null)
    {
      IDictionary dict = GameData.Containers;
      int seconds = SSTools.Seconds();
      foreach (var key in dict.Keys)
      {
        int num = 0;
        var snum = key.ToString();
        if (int.TryParse(snum, out num))
        {
          var v = dict[key];
          var value = Convert.ToInt32(v);
          if (value > seconds)
          {
            ContainerState cs = new ContainerState();
            cs.RefillTime = value;
            _containers.Add(num, cs);
          }
        }
      }
    }
  
    VehicleProperties vp = GameData.GetVehicle(LocalTestVehicle);
    if (vp)
    {
      UpdateGarbageAmount(vp);
      IWClimate.Instance.SetState(vp.Snow, vp.Outside);

      // Uses the vehicle's own map under Assets/Maps/ when it names one, and the world manager's
      // SavePath otherwise. Update then polls IsReady for the load result.
      var map = _iw.SavePath;
      if (!string.IsNullOrEmpty(vp.WorldMap))
        map = "Assets/Maps/"+vp.WorldMap;

      _iw.LoadWorld(map);
    }
  }

  protected override void Awake()
  {
    base.Awake();
    UIHelper.Instance.Clear();

    // truck mode?
    if (!_local.RealGameplay)
    {
      _local.VehicleID = LocalTestVehicle;
    }
  }

  protected override void Update()
  {
    base.Update();

    // check if is spawned
    if (_iwready && LocalTestVehicle != -1)
    {
      // LocalTestVehicle is reset to -1 before spawning, so this branch runs only once per queued
      // vehicle.
      int vehid = LocalTestVehicle;
      LocalTestVehicle = -1;
      SpawnLocalVehicle(vehid);
    }

    // Escape toggles the quit dialog. Closing it through OnQuit_No also restores time scale and
    // audio.
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      if (_gmh.QuitConfirm.activeSelf)
      {
        OnQuit_No();
      }
      else
      {
        ShowQuitConfirm();
      }
    }

    if (!_iwready)
    {
      // On the frame readiness first turns true, OnIWReady runs. Until then the overlay shows the
      // minimap loading progress.
      _iwready = IWManager.Instance.IsReady();
      if (_iwready)
        OnIWReady();
      else if (IWMinimap.Instance != null)
        OverlayManager.Instance.SetText("Preparing..."+IWMinimap.Instance.Progress+"%");
    }

    // The prompt fires when the tank is at exactly 0, the speed is under 0.1 and no overlay
    // animation is playing. Clearing _checkFuel keeps it from repeating until a help callback
    // re-arms it.
    if (_checkFuel && _vim && (_vim.GetFuelLevel() == 0f) && (Mathf.Abs(_vim.Velocity) < 0.1f) && !OverlayManager.Instance.IsPlaying())
    {
      _checkFuel = false;
      MessageManager.Instance.AddMessage("You have no fuel, call for help!", "Info", delegate() {
        OnHelp();
      });
    }

    // The network indicator shows while the API has waited more than one second, or while N is
    // held.
    _gmh.Network.SetActive(_api.WaitTime > 1.0f || Input.GetKey(KeyCode.N));
  }

  void OnIWReady()
  {
    // Spawn and minimap icons are prepared before traffic loads and before the fade-in, so they
    // exist when the screen appears.
    PrepareGameplay();

    if (_local.Traffic && !string.IsNullOrEmpty(TrafficLevel))
    {
      UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(TrafficLevel, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    OverlayManager.Instance.SetText(string.Empty);

    // Continues the day cycle from the saved time: the saved fraction plus real elapsed seconds
    // divided by the day length, wrapped into [0,1). Example: 0.7 + 120/300 = 1.1, which wraps to
    // 0.1.
    float time = _local.TimeOfDay + (Time.realtimeSinceStartup - _local.TimeStart) / _local.DayLength;
    time -= Mathf.FloorToInt(time);

    // Rain is allowed only for RainMode 0. DayNightType 0 runs the cycle at the configured length,
    // 1 pins time at 0.5 and 2 pins it at 0.0. Any other value starts at the computed time but
    // keeps the frozen 100001 length.
    IWClimate.Instance.CanRain = (_local.RainMode == 0);
    IWClimate.Instance.DayLength = _local.DayNightType == 0 ? _local.DayLength : 100001;
    if (_local.DayNightType == 0)
      IWClimate.Instance.SetTime(time);
    else if (_local.DayNightType == 1)
      IWClimate.Instance.SetTime(0.5f);
    else if (_local.DayNightType == 2)
      IWClimate.Instance.SetTime(0.0f);
    else
      IWClimate.Instance.SetTime(time);

    IWClimate.Instance.enabled = true;

    // Waits one timer second, then fades in. OnInitialFadeIn runs only once the fade finishes.
    _fadeInTimer = vp_Timer.In(1, delegate()
    {
      OverlayManager.Instance.DoFadeIn(delegate()
      {
        OnInitialFadeIn();
      });
    }, 1);
  }

  public GameObject CreateCacheObject(string key, GameObject prefab, Vector3 pos, Quaternion rot)
  {
    // Creates the pool for a new key, and instantiates the prefab only when that pool is empty.
    // The returned object is then positioned, rotated and activated.
    if (!_objectCache.ContainsKey(key))
      _objectCache.Add(key, new BetterList<GameObject>());

    var cache = _objectCache[key];
    if (cache.Count == 0)
      cache.Add((GameObject)Instantiate(prefab, pos, rot));

    var go = cache.Pop();
    go.transform.position = pos;
    go.transform.rotation = rot;
    go.SetActive(true);
    return go;
  }

  public void ReleaseCacheObject(string key, GameObject obj)
  {
    // A null object is ignored. Otherwise the object is deactivated, detached from its parent and
    // returned to the key's pool, which is created if missing.
    if (obj == null)
      return;

    obj.SetActive(false);
    obj.transform.parent = null;

    if (!_objectCache.ContainsKey(key))
      _objectCache.Add(key, new BetterList<GameObject>());

    _objectCache[key].Add(obj);
  }

  private void OnIWCellChanged(object arg)
  {
    // update current cell and direction
    object[] arr = arg as object[];
    IWCell cell = arr[0] as IWCell;
    TrafficWaypoint wp = arr[1] as TrafficWaypoint;
    string sz = cell.GetKey();

    VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
    // Sides are tested in the order east, west, north, south. The first side that is an exit and
    // whose entry list holds the waypoint is recorded as the entry and saved as "cellkey
    // IWEast"-style text in SpawnCell. When no side matches, both values stay unchanged.
    // ParseSpawn later reads the direction by substring, so "IWEast" still parses as east.
    if (cell.IsExit(IWDirection.IWEast) && cell.IsEastEntry(wp))
    {
      _activeCellEntry = IWDirection.IWEast;
      vp.SpawnCell = sz + " " + IWDirection.IWEast.ToString();
    }
    else if (cell.IsExit(IWDirection.IWWest) && cell.IsWestEntry(wp))
    {
      _activeCellEntry = IWDirection.IWWest;
      vp.SpawnCell = sz + " " + IWDirection.IWWest.ToString();
    }
    else if (cell.IsExit(IWDirection.IWNorth) && cell.IsNorthEntry(wp))
    {
      _activeCellEntry = IWDirection.IWNorth;
      vp.SpawnCell = sz + " " + IWDirection.IWNorth.ToString();
    }
    else if (cell.IsExit(IWDirection.IWSouth) && cell.IsSouthEntry(wp))
    {
      _activeCellEntry = IWDirection.IWSouth;
      vp.SpawnCell = sz + " " + IWDirection.IWSouth.ToString();
    }

    // debugging
    if (_iw.Cells[cell.GetKey()].sublevel != null)
    {
      sz = sz + " - " + _iw.Cells[cell.GetKey()].sublevel.Name;
    }
    GameMenuHelper.Instance.Debug.text = sz;

    // Runs on the first cell change after spawn only. It routes from the first traffic entry on
    // the recorded side of the spawn cell toward a container accepted by IsContainerAvailable.
    if (_spawnNavigate)
    {
      _spawnNavigate = false;
      if (!string.IsNullOrEmpty(vp.SpawnCell))
      {
        string[] parts = vp.SpawnCell.Split(new char[] {' '});
        IWDirection entry = _activeCellEntry;
        if (_iw.Cells.ContainsKey(parts[0]))
        {
          IWCell cspawn = _iw.Cells[parts[0]].cell;
          // An entry equal to default(IWDirection) means no side is known, which is the 0 that
          // ParseSpawn leaves when no direction matched, so no route is attempted.
          if (cspawn != null && entry != default(IWDirection))
          {
            wp = null;
            if (entry == IWDirection.IWNorth)
              wp = cspawn.TrafficNorthEntries[0];
            else if (entry == IWDirection.IWSouth)
              wp = cspawn.TrafficSouthEntries[0];
            else if (entry == IWDirection.IWWest)
              wp = cspawn.TrafficWestEntries[0];
            else if (entry == IWDirection.IWEast)
              wp = cspawn.TrafficEastEntries[0];
            IWManager.IWRouteData[] routes = _iw.FindDestinationRoute(cspawn, wp, IWDestinationType.IWDestination2, 1, IsContainerAvailable);
            if (routes.Length > 0)
            {
              OnNavigateToContainer(routes[0]);
            }
          }
        }
      }
    }
  }

  private void OnIWPathUpdated(object arg)
  {
    IWManager.IWRouteData r = arg as IWManager.IWRouteData;
    if (r != null)
    {
      // Remaining cells are the path length minus the current index minus one. Example: 5 steps at
      // index 1 leave 3 cells, shown as 18km.
      SetTravelingDistance(r.path.Count-r.pathidx-1);
    }
  }

  private void OnIWTargetReached(object arg)
  {
    // The argument array holds the destination, the route, and the current and last path indices.
    object[] arr = arg as object[];
    IWDestination dest = arr[0] as IWDestination;
    IWManager.IWRouteData rd = arr[1] as IWManager.IWRouteData;
    int pathidx = (int)arr[2];
    int pathmax = (int)arr[3];
    IWFuelStation fs = dest.Asset as IWFuelStation;
    if (fs != null)
    {
      IWFuelStationCell fc = fs.GetComponentInParent<IWFuelStationCell>();
      if (fc && rd != null && rd.path.Count > 0)
      {
        // Arrows at a fuel station or depot cell point at the entry side of the route's final
        // step.
        IWDirection exit = rd.path[rd.path.Count-1].entry;
        fc.ResetDirectionArrows();
        fc.ShowFuelEntryDirection(exit);
      }
    }
    else
    {
      IWTrashContainer tc = dest.Asset as IWTrashContainer;
      if (tc != null)
      {
        // A container with no recorded state is initialized when reached. Known containers are
        // left as they are.
        if (!_containers.ContainsKey(tc.Number))
          tc.Initialize();
      }
      IWDepot dc = dest.Asset as IWDepot;
      if (dc != null)
      {
        IWDepotCell dcc = dc.GetComponentInParent<IWDepotCell>();
        if (dcc != null && rd != null && rd.path.Count > 0)
        {
          IWDirection exit = rd.path[rd.path.Count-1].entry;
          dcc.ResetDirectionArrows();
          dcc.ShowDepotEntryDirection(exit);
        }
      }
    }
    // Arrival hides the route distance label.
    _gmh.RouteDistance.gameObject.SetActive(false);
  }

  private void OnIWNextTarget(object arg)
  {
    object[] arr = arg as object[];
    IWDestination dest = arr[0] as IWDestination;
    IWManager.IWRouteData rd = arr[1] as IWManager.IWRouteData;
    // set target info
    IWTrashContainer tc = dest.Asset as IWTrashContainer;
    // Does the same container, depot and fuel-station preparation as OnIWTargetReached for the
    // route's next destination, but keeps the distance label visible.
    if (tc != null)
    {
      if (!_containers.ContainsKey(tc.Number))
        tc.Initialize();
    }
    IWDepot dc = dest.Asset as IWDepot;
    if (dc != null)
    {
      IWDepotCell dcc = dc.GetComponentInParent<IWDepotCell>();
      if (dcc != null && rd != null && rd.path.Count > 0)
      {
        IWDirection exit = rd.path[rd.path.Count-1].entry;
        dcc.ResetDirectionArrows();
        dcc.ShowDepotEntryDirection(exit);
      }
    }
    IWFuelStation fs = dest.Asset as IWFuelStation;
    if (fs != null)
    {
      IWFuelStationCell fc = fs.GetComponentInParent<IWFuelStationCell>();
      if (fc && rd != null && rd.path.Count > 0)
      {
        IWDirection exit = rd.path[rd.path.Count-1].entry;
        fc.ResetDirectionArrows();
        fc.ShowFuelEntryDirection(exit);
      }
    }
  }

  protected void PrepareGameplay()
  {
    // GetSpawnPoint also initializes the world spawn and minimap shift, so it runs before the
    // icons are placed.
    _spawnPoint = GetSpawnPoint(LocalTestVehicle);

    foreach (string key in _iw.Cells.Keys)
    {
      IWCellData cd = _iw.Cells[key];
      // Cell keys have the form "x_y". Example: "3_-2" splits at index 1 into gridx 3 and gridy
      // -2.
      int idx = key.IndexOf("_");
      int gridx = int.Parse(key.Substring(0, idx));
      int gridy = int.Parse(key.Substring(idx+1));
      if (cd.destinations)
      {

        foreach (IWAssetData ad in cd.assets)
        {
          // For assets with prefab id 291, the first custom value is the container number. A state
          // is registered if missing, and a pooled trash icon is placed on the minimap at the
          // asset position.
          if(ad.prefabid == 291)
          {
            // create drop box assets
            IList custloc = ad.custom as IList;
            // The double cast requires custom[0] to be a boxed long. Any other boxed type throws
            // InvalidCastException.
            int num = (int) (long) custloc[0];
            if(!_containers.ContainsKey(num))
            {
              _containers.Add(num, new ContainerState());
            }
            ContainerState cs = _containers[num];

            GameObject go = CreateCacheObject("trashicon", TrashIcon, Vector3.zero, Quaternion.identity);
            IWMinimap.Instance.AddMinimapElement(gridx, gridy, ad.pos1, ad.pos0, go);
            cs.UIIcon = go;
            // The icon is visible only while the container is available, meaning RefillTime is 0.
            go.SetActive(cs.RefillTime == 0);
          }
        }
      }
    }
  }

  /// <summary>
  /// Virtual hook for the low-quality camera distance. This class returns 125 units.
  /// </summary>
  protected virtual float GetLowQualityCameraFarClip()
  {
    return 125f;
  }

  public void UpdateFunds(int change)
  {
    // Adds a delta to local funds. Server callbacks pass the server total minus the local funds,
    // so the local value becomes the server's; for example, 900 from the server against a local
    // 1000 passes -100.
    _local.Funds += change;
    _gmh.Funds.text = _local.Funds.ToString();
    TweenScale tp = _gmh.Funds.GetComponent<TweenScale>();
    tp.ResetToBeginning();
    tp.PlayForward();
  }

  void OnInitialFadeIn()
  {
    // Restores the ad banner, initializes the active input scheme and registers the HUD buttons
    // with UIHelper, which Awake cleared.
    if (_local.IsAds())
    {
      _local.Ads.ShowBanner(true);
    }

    PlayerInput[(int)_local.InputMode].Initialize();

    // add in-game buttons
    UIHelper.Instance.Add(_gmh.ExitButton);
    UIHelper.Instance.Add(_gmh.QuitYes);
    UIHelper.Instance.Add(_gmh.QuitNo);
    UIHelper.Instance.Add(_gmh.AdjustSeatBtn);
    UIHelper.Instance.Add(_gmh.DriverCamera);
    UIHelper.Instance.Add(_gmh.FuelBtn);
    UIHelper.Instance.Add(_gmh.TollBtn);
    UIHelper.Instance.Add(_gmh.GPS);
    UIHelper.Instance.Add(_gmh.CruiseControl);
    UIHelper.Instance.Add(_gmh.HelpButton);
    UIHelper.Instance.Add(_gmh.Wipers);
    UIHelper.Instance.Add(_gmh.Headlights);
    UIHelper.Instance.Add(_gmh.HeadlightBeam);
    UIHelper.Instance.Add(_gmh.MinimapBtn);
    UIHelper.Instance.Add(_gmh.ParkingBrake);
    UIHelper.Instance.Add(_gmh.TrashBtn);
    UIHelper.Instance.Add(_gmh.UnloadBtn);
  }

  public void OnExitButton()
  {
    ShowQuitConfirm();
  }

  protected void ShowQuitConfirm()
  {
    // Setting time scale to 0 and pausing audio freezes the game behind the dialog. OnQuit_No,
    // OnQuit_Yes and OnAdjustSeat undo both.
    _gmh.QuitConfirm.SetActive(true);

    Time.timeScale = 0;
    AudioListener.pause = true;
  }

  public void OnQuit_Yes()
  {
    if (_local.IsAds())
    {
      _local.Ads.ShowBanner(false);
    }
    // PlayTime is overwritten with this session's rounded seconds, while distance and fuel are
    // added to the existing totals.
    Stats.PlayTime = Mathf.RoundToInt(Time.time - _gameStartTime);
    Stats.Distance += _vim.TravelDistance;
    Stats.Fuel += _vim.GetFuelConsumed();
    _local.LoadAdOnLevelLoad = true;
    _gmh.QuitConfirm.SetActive(false);
    // Time scale and audio are restored before the fade-out, which then calls StartLevelLoad to
    // save and leave.
    Time.timeScale = 1;
    AudioListener.pause = false;
    OverlayManager.Instance.DoFadeOut(StartLevelLoad);
  }

  public void OnQuit_No()
  {
    _gmh.QuitConfirm.SetActive(false);

    Time.timeScale = 1;
    AudioListener.pause = false;
  }

  public void OnQuitApp()
  {
    if (_local.IsAds())
    {
      _local.Ads.ShowBanner(false);
    }
    _gmh.QuitConfirm.SetActive(false);

    // Before quitting the app, stores the active camera and fuel level when a vehicle exists, then
    // saves and quits after an overlay cycle.
    VehicleInputManager vim = _vim;
    if (vim != null) {

      // this should be GameQuality
      _local.DriveCam = vim.ActiveCamera;

      VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
      vp.Fuel = vim.GetFuelLevel();
    }

    _local.Save(GameData);
    
    OverlayManager.Instance.DoCycle(delegate() {
      Application.Quit();
    });
  }

  void StartLevelLoad()
  {
    if (_vim != null)
    {
      VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);

      // save terrain restored position
      RaycastHit rh;
      // Casts up to 20 units down against layer 12 only (mask 1<<12). On a hit, the world origin
      // is moved to that cell before the vehicle state is serialized, so the saved state matches
      // the recentered world.
      if (Physics.Raycast(_vim.transform.position, Vector3.down, out rh, 20.0f, (1<<12)))
      {
        IWCell c = rh.collider.GetComponentInParent<IWCell>();
        UpdateWorldOrigin(c);

        vp.State = _vim.SerializeState();

        // make sure the spawn cell is where the game stopped
        if (c != null && !string.IsNullOrEmpty(vp.SpawnCell) && !vp.SpawnCell.StartsWith(c.GetKey()))
        {
          vp.SpawnCell = c.GetKey();
        }
      }
      else
        vp.State = new Dictionary<string, object>();

      _local.DriveCam = _vim.ActiveCamera;
      vp.SetClimate(IWClimate.Instance.Snow, IWClimate.Instance.Outside);
      vp.WorldMap = _iw.MapName;
      vp.Fuel = _vim.GetFuelLevel();
      vp.Mileage += Stats.Distance;
      vp.Dirt = _vim.Dirt;
    }

    // save container render state
    Dictionary<int, int> containers = new Dictionary<int, int>();
    // Only containers still refilling are saved. When none are, GameData.Containers is left as it
    // was rather than cleared.
    foreach (int num in _containers.Keys)
    {
      ContainerState cs = _containers[num];
      if (cs.RefillTime > 0)
        containers.Add(num, cs.RefillTime);
    }
    if (containers.Count > 0)
      GameData.Containers = containers;

    _local.Save(GameData);

    // Goes through the LevelLoader scene, with NextLevelName telling it to continue to "menu".
    Globals.NextLevelName = "menu";
    UnityEngine.SceneManagement.SceneManager.LoadScene("LevelLoader");
  }

  protected override Transform GetSpawnPoint(int vehicleid)
  {
    string spawn = null;
    VehicleProperties vp = GameData.GetVehicle(vehicleid);
    if (vp != null)
    {
      spawn = vp.SpawnCell;
    }

    // An empty SpawnCell falls back to the profile's Spawn value, which is also written back onto
    // the vehicle.
    if (string.IsNullOrEmpty(spawn))
    {
      vp.SpawnCell = _local.Spawn;
      spawn = vp.SpawnCell;
    }

    Vector3 shift = Vector3.zero;
    string cell;
    IWDirection entry;
    // A parsable spawn records its entry side and initializes the world there. Otherwise the world
    // starts at cell "0_0" with direction 0. A non-zero world shift is passed on to the minimap.
    if (ParseSpawn(spawn, out cell, out entry))
    {
      _activeCellEntry = entry;
      shift = IWManager.Instance.InitializeSpawn(cell, entry);
    }
    else
    {
      shift = IWManager.Instance.InitializeSpawn("0_0", 0);
    }

    if (shift != Vector3.zero) {
      IWMinimap.Instance.SetMapShift(shift);
    }
    return IWManager.Instance.SpawnPoint;
  }
  protected bool ParseSpawn(string spawn, out string cell, out IWDirection entry)
  {
    // Splits on spaces and takes the first token as the cell. The second token is searched for
    // East, West, North and South in that order, and the first match wins. Example: "4_2 IWNorth"
    // gives cell "4_2" and IWNorth, while "4_2" alone gives entry 0. Any non-empty string returns
    // true.
    cell = null;
    entry = 0;
    if (!string.IsNullOrEmpty(spawn))
    {
      string[] parts = spawn.Split(new char[] {' '});
      cell = parts[0];

      if (parts.Length > 1)
      {
        if (parts[1].IndexOf("East") >= 0)
          entry = IWDirection.IWEast;
        else if (parts[1].IndexOf("West") >= 0)
          entry = IWDirection.IWWest;
        else if (parts[1].IndexOf("North") >= 0)
          entry = IWDirection.IWNorth;
        else if (parts[1].IndexOf("South") >= 0)
          entry = IWDirection.IWSouth;
      }
      return true;
    }
    return false;
  }

  protected override void SpawnLocalVehicle(int vehicleID)
  {
    base.SpawnLocalVehicle(vehicleID);

    // Adds the world-player component if it is missing, then takes the input manager that the rest
    // of this class drives.
    IWPlayer pc = NGUITools.AddMissingComponent<IWPlayer>(_localVehicle);
    Drivetrain dt = _localVehicle.GetComponent<Drivetrain>();
    Axles ax = _localVehicle.GetComponent<Axles>();

    _vim = _localVehicle.GetComponent<VehicleInputManager>();

    // set camera name
    GameMenuHelper gmh = GameMenuHelper.Instance;
    // Camera indices are shown 1-based, so index 0 appears as "1".
    gmh.CameraName.text = string.Format("{0}", _local.DriveCam+1);

    // setup player input
    PlayerInput pi = PlayerInput[(int)_local.InputMode];

    // Test mode uses the inspector's TestGearbox instead of the profile's gearbox.
    GearboxType gt = _local.Gearbox;
    if (!_local.RealGameplay)
      gt = TestGearbox;

    VehicleProperties vp = GameData.GetVehicle(vehicleID);

    // The saved state is applied before Initialize and before the player is registered with the
    // world. The vehicle's waypoint is then shared with the player component.
    _vim.DeserializeState(vp.State);
    _vim.Initialize(vp, pi, _local.DriveCam, (int)gt);
    _iw.InitializePlayer(pc);
    _vim.Waypoint = pc.Waypoint;

    // A truck that spawns full routes to the depot at once, and the first-cell container
    // auto-route is turned off.
    if (vp.Garbage >= vp.GarbageCapacity)
    {
      OnNavigateToDepot();
      _spawnNavigate = false;
    }

    // ChangeHeadlights toggles, so at night this flips the headlights from their spawned state.
    if (IWClimate.Instance.Night)
    {
      ChangeHeadlights();
    }
  }

  bool FilterLightCargoCenters(object arg)
  {
    // Returns true only when the custom dictionary has a "CargoCenter" list with at least three
    // items whose third converts to 1. Every other shape returns false.
    IWAssetData ad = arg as IWAssetData;
    if (ad != null)
    {
      IDictionary custcheck = ad.custom as IDictionary;
      if (custcheck != null && custcheck.Contains("CargoCenter"))
      {
        IList custloc = custcheck["CargoCenter"] as IList;
        // The Count > 2 check guards reading index 2.
        if (custloc.Count > 2)
          return Convert.ToInt32(custloc[2]) == 1;
      }
    }
    return false;
  }

  public void ChangeCamera()
  {
    if (_vim)
    {
      // Cycles the vehicle camera and shows the new index 1-based.
      int c = _vim.ChangeCamera();
      GameMenuHelper gmh = GameMenuHelper.Instance;
      gmh.CameraName.text = string.Format("{0}", c+1);
    }
  }

  public void UpdateUICamera()
  {
    GameMenuHelper gmh = GameMenuHelper.Instance;
    gmh.CameraName.text = string.Format("{0}", _vim.GetActiveCamera()+1);
  }

  public void ChangeHeadlights()
  {
    if (_localVehicle)
    {
      // The button turns green and the beam selector appears when the headlights are on. Both
      // revert when they are off.
      bool state = _vim.ChangeHeadlights();

      // update headlights button color
      if (state)
      {
        GameMenuHelper.Instance.Headlights.defaultColor = Color.green;
        _gmh.HeadlightBeam.gameObject.SetActive(true);
      }
      else
      {
        GameMenuHelper.Instance.Headlights.defaultColor = Color.white;
        _gmh.HeadlightBeam.gameObject.SetActive(false);
      }
    }
  }

  public void ChangeBeam()
  {
    if (!_vim)
      return;

    // The first widget's label reads LOW for beam state 0 and HIGH for any other value.
    int bs = _vim.ChangeBeam();
    var wh = _gmh.HeadlightBeam.GetComponent<WidgetHelper>();
    var label = wh.Widgets[0] as UILabel;
    label.text = bs == 0 ? "LOW" : "HIGH";
  }

  public void ShowDriverCamera(bool show)
  {
    // Toggles the object two levels above the camera label, which hides or shows the label
    // together with its container.
    GameMenuHelper.Instance.CameraName.cachedTransform.parent.parent.gameObject.SetActive(show);
  }

  // --- ILevelManager Members ---
  public override TrafficWaypoint GetPlayerVehicleWaypoint()
  {
    if (_vim)
      return _vim.Waypoint;
    return null;
  }
  // --- ILevelManager Members ---

  private void UpdateWorldOrigin(IWCell c = null)
  {
    // Defaults to the player's current cell, and does nothing if there is none.
    if (c == null)
      c = IWPlayer.Instance.Cell;
    if (c == null)
      return;

    // Recenters the world on the cell. On a non-zero shift, traffic is cleared and the vehicle is
    // moved by the same offset, and distance tracking is reset so the jump is not counted as
    // travel.
    Vector3 shift = _iw.SetWorldOrigin(c.X, c.Y);
    if (shift != Vector3.zero)
    {
      TrafficSystem ts = TrafficSystem.Instance();
      if (ts != null)
        ts.Clear();

      Vector3 pos = _vim.transform.position;
      _vim.transform.position = pos+shift;
      _vim.ResetDistancePosition();


      // The camera is moved only when it has no parent. A parented camera moves with its parent.
      if (MainCamera.transform.parent == null)
      {
        pos = MainCamera.transform.position;
        MainCamera.transform.position = pos+shift;
      }

      IWMinimap.Instance.SetMapShift(shift);
      _vim.OnMapShift(shift);
    }
  }

  private void NavigateToJobDestination(string destination)
  {

    // split destination into coords x_y
    int idx = destination.IndexOf("_");
    int destX = Convert.ToInt32(destination.Substring(0, idx));
    int destY = Convert.ToInt32(destination.Substring(idx+1));

    IWManager.IWRouteData rd = _iw.FindRouteToCell(destX, destY, IWDirection.IWNorth | IWDirection.IWSouth | IWDirection.IWWest | IWDirection.IWEast,
        IWPlayer.Instance.Waypoint, IWDestinationType.IWDestination3);
    // The arrows and distance are shown and the auto-route is cancelled only when a non-empty
    // route was found.
    if (rd != null && rd.path.Count > 0)
    {
      _iw.HideDirectionArrows();
      ShowStartDirectionArrows(rd);
      SetTravelingDistance(rd.path.Count-1);
      _spawnNavigate = false;
    }
  }

  private void SetTravelingDistance(int cells)
  {
    // Each cell counts as 6 km. Example: 3 cells shows "18km". A negative count hides the label.
    if (cells>=0)
    {
      _gmh.RouteDistance.text = (cells * 6).ToString() +"km";
      TweenScale tp = _gmh.RouteDistance.GetComponent<TweenScale>();
      if (tp != null)
      {
        tp.ResetToBeginning();
        tp.PlayForward();
      }
    }
    _gmh.RouteDistance.gameObject.SetActive(cells>=0);
  }

  public void BuyFuel(bool funds, int amount)
  {
    // With funds true the server charges money. With false, called after a rewarded video, the
    // fuel is granted without charge.
    Dictionary<string, object> payload = new Dictionary<string, object>();
    payload.Add("id", _local.ActiveProfile.ID);
    payload.Add("vehicleid", _local.VehicleID);
    payload.Add("funds", funds);
    payload.Add("amount", amount);
    Api.SendRequest("/buyfuel/", payload, OnBuyFuelComplete);
  }
  private void OnBuyFuelComplete(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      int funds = SSTools.GetDictInt("funds", r.Dict);
      int amount = SSTools.GetDictInt("amount", r.Dict);

      // Funds are synced to the server's total. The granted amount is divided by 1000 before it is
      // added; for example, 25000 adds 25.0.
      UpdateFunds(funds - _local.Funds);
      _vim.AddFuel(amount/1000.0f);

      Notification.Add("Fuel added!", true);
    }
    else
    {
      if (r.Error == "errNoFunds")
        Notification.Add("Not enough money!", true);
      else
        HandleResponseError(r);
    }
  }

  private void HandleResponseError(APIResponse r)
  {
    // Session errors clear the token and leave to the menu through RestartGameCallback. An "HTTP
    // Error" offers a Retry that resends the same URL, data, callback and context. Any other error
    // is shown as raw text.
    if (r.Error == "errNoProfile" ||
        r.Error == "errNoProfileLoaded" ||
        r.Error == "errToken")
    {
      MessageManager.Instance.AddMessage("Your session has expired!\nLet's restart the game.",
        "Error", RestartGameCallback);
    }
    else if (r.Error == "HTTP Error")
    {
      APIRequest req = r.Request;
      MessageManager.Instance.AddMessage("Please check your Internet connection!",
        "Error", delegate() {
          _api.SendRequest(req.Url, req.Data, r.Callback, r.Context);
        }, "Retry");
    }
    else
      Notification.Add(r.Error, true);
  }

  private void RestartGameCallback()
  {
    _local.Token = string.Empty;
    OnQuit_Yes();
  }

  private void OnOpenGPSBtn()
  {
    _gmh.SimpleGPS.Show();
  }

  public void OnNavigateToFuel()
  {
    IWPlayer player = IWPlayer.Instance;
    // Routes to the nearest destination of the fuel type from the player's cell and waypoint. The
    // route is applied only when it has a non-null path.
    IWManager.IWRouteData[] routes = _iw.FindDestinationRoute(player.Cell, player.Waypoint, IWDestinationType.IWDestination4);
    if (routes != null && routes.Length > 0 && routes[0].path != null)
    {
      _spawnNavigate = false;
      _iw.SetRoute(routes[0]);
      ShowStartDirectionArrows(routes[0]);
      SetTravelingDistance(routes[0].path.Count-1);
    }
    else
      Notification.Add("Unable to find path to fuel station!", true);
  }

  public void OnNavigateToDepot()
  {
    IWPlayer player = IWPlayer.Instance;
    // Clears old arrows before searching for a depot route, so a failed search leaves none shown.
    _iw.HideDirectionArrows();
    IWManager.IWRouteData[] routes = _iw.FindDestinationRoute(player.Cell, player.Waypoint, IWDestinationType.IWDestination3);
    if (routes != null && routes.Length > 0 && routes[0].path != null)
    {
      _spawnNavigate = false;
      _iw.SetRoute(routes[0]);
      ShowStartDirectionArrows(routes[0]);
      SetTravelingDistance(routes[0].path.Count-1);
    }
    else
      Notification.Add("Unable to find path to garbage depot!", true);
  }


  public void OnNavigateToContainer(IWManager.IWRouteData rd)
  {
    IWPlayer player = IWPlayer.Instance;
    _iw.HideDirectionArrows();
    _iw.SetRoute(rd);
    ShowStartDirectionArrows(rd);
    SetTravelingDistance(rd.path.Count-1);
    _spawnNavigate = false;
  }

  private void ShowStartDirectionArrows(IWManager.IWRouteData rd)
  {
    // Acts only when the player stands in a fuel-station cell. A route leaving the cell points at
    // its first exit, and a one-cell route points back at the side the player entered by.
    if (rd.path.Count == 0)
      return;

    IWCell cur = IWPlayer.Instance.Cell;
    IWFuelStationCell fc = cur as IWFuelStationCell;
    IWDirection exit = rd.path[0].exit;
    if (fc)
    {
      // we have 2 entries so we cannot start in the middle if our route does not go to the same entry
      fc.ResetDirectionArrows();
      if (rd.path.Count > 1)
        fc.ShowFuelExitDirection(exit);
      else
        fc.ShowFuelEntryDirection(_activeCellEntry);
    }
  }

  private void OnMinimap()
  {
    // Ignored until the world is ready. The button turns blue while the minimap is visible.
    if (!_iwready)
      return;
    bool visible = IWMinimap.Instance.IsVisible();
    IWMinimap.Instance.Show(!visible);
    _gmh.MinimapBtn.defaultColor = IWMinimap.Instance.IsVisible() ? Color.blue : Color.white;
  }

  public void SuspendNPCs()
  {
    if (IWPlayer.Instance)
    {
      IWPlayer player = IWPlayer.Instance;
      if (player.Cell != null)
      {
        player.Cell.SuspendNPCs();
      }
    }
  }

  public void ResumeNPCs()
  {
    if (IWPlayer.Instance)
    {
      IWPlayer player = IWPlayer.Instance;
      if (player.Cell != null)
      {
        player.Cell.ResumeNPCs();
      }
    }
  }

  public override void OnFuelStation(bool entered)
  {
    // The fuel button is offered only to vehicles with at least one fuel tank.
    Drivetrain dt = _localVehicle.GetComponent<Drivetrain>();
    if (dt.fuelTanks.Length > 0)
      _gmh.FuelBtn.gameObject.SetActive(entered);
  }

  public override void OnTollGate(bool entered, IWTollGate tg)
  {
    // Keeps the gate so the button handler and the payment callbacks can open it later.
    _gmh.TollBtn.gameObject.SetActive(entered);
    _iwTollGate = tg;
  }

  public void OnTollGateBtn()
  {
    Drivetrain dt = _localVehicle.GetComponent<Drivetrain>();
    // Refuses above speed 1. Otherwise it disables the camera script and, inside an overlay cycle,
    // recenters the world and shows the toll dialog. Each of the three callbacks re-enables the
    // camera.
    if (dt.velo > 1.0f)
    {
      Notification.Add("You have to Stop!", true);
      return;
    }

    _vim.CameraScript.enabled = false;
    OverlayManager.Instance.DoCycle(delegate() {
      UpdateWorldOrigin();
      _gmh.Toll.Show(_local.AdValue, _iwTollGate, _local.Ads.IsRewardedVideoReady(), OnBuyTollCallback, OnAdsTollCallback, OnCancelTollCallback);
    });
  }

  private void OnBuyTollCallback()
  {
    _vim.CameraScript.enabled = true;
    Dictionary<string, object> payload = new Dictionary<string, object>();
    payload.Add("id", _local.ActiveProfile.ID);
    payload.Add("token", _local.Token);
    // The price is AdValue times the gate's price multiplier. Example: AdValue 50 with
    // PriceInAdValue 2 charges 100.
    payload.Add("amount", _local.AdValue * _iwTollGate.PriceInAdValue);
    _api.SendRequest("/pay/", payload, OnPayTollCompleted);
  }

  private void OnAdsTollCallback()
  {
    _vim.CameraScript.enabled = true;
    _local.Ads.ShowRewardedVideo(delegate() {
      Dictionary<string, object> payload = new Dictionary<string, object>();
      payload.Add("id", _local.ActiveProfile.ID);
      payload.Add("token", _local.Token);
      payload.Add("consume", true);
      _api.SendRequest("/ad/", payload, OnAdTollCompleted);
    });
  }

  private void OnAdTollCompleted(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      // The server returns a fresh token, which replaces the stored one. The gate opens and its
      // button hides, and a ferry gate also marks the vehicle's ticket.
      _local.Token = SSTools.GetDictString("token", r.Dict);
      if (_iwTollGate)
      {
        _iwTollGate.Open();
        _gmh.TollBtn.gameObject.SetActive(false);
        if (_iwTollGate.Ferry)
        {
          ActivateFerry();
        }
      }
    }
    else
      HandleResponseError(r);
  }

  private void OnCancelTollCallback()
  {
    _vim.CameraScript.enabled = true;
  }

  private void OnPayTollCompleted(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      _local.Token = SSTools.GetDictString("token", r.Dict);
      // Funds are synced to the server total before the gate opens. A lack of funds only shows a
      // notice.
      UpdateFunds(SSTools.GetDictInt("funds", r.Dict) - _local.Funds);
      if (_iwTollGate)
      {
        _iwTollGate.Open();
        _gmh.TollBtn.gameObject.SetActive(false);
        if (_iwTollGate.Ferry)
        {
          ActivateFerry();
        }
      }
    }
    else if (r.Error == "errNoFunds")
      Notification.Add("Not enough money!", true);
    else
      HandleResponseError(r);
  }

  private void ActivateFerry()
  {
    IWCell ferryCell = IWPlayer.Instance.Cell;
    if (ferryCell != null)
    {
      foreach (var asset in ferryCell.Assets)
      {
      }
    }
    // Marks the current vehicle's saved properties as holding a ticket.
    VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
    vp.Ticket = true;
  }

  public void OnFuelStationBtn()
  {
    Drivetrain dt = _localVehicle.GetComponent<Drivetrain>();
    // Refuses above speed 1. The dialog receives the first tank's capacity and current fuel,
    // together with the fuel price and ad value.
    if (dt.velo > 1.0)
    {
      Notification.Add("You have to Stop!", true);
      return;
    }

    if (dt.fuelTanks.Length > 0)
    {
      _vim.CameraScript.enabled = false;

      FuelTank ft = dt.fuelTanks[0];
      OverlayManager.Instance.DoCycle(delegate() {
        UpdateWorldOrigin();
        VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
        _gmh.BuyFuel.Show(ft.tankCapacity, ft.currentFuel, _local.FuelPrice, _local.AdValue,
          _local.Ads.IsRewardedVideoReady(), OnBuyFuelCallback, OnAdsFuelCallback, OnCancelFuelCallback);
        });
    }
  }

  private void OnBuyFuelCallback(object args)
  {
    _vim.CameraScript.enabled = true;
    // The dialog passes the chosen amount as a boxed int, and the cast throws for any other type.
    BuyFuel(true, (int) args);
  }

  private void OnAdsFuelCallback(object args)
  {
    _vim.CameraScript.enabled = true;
    // Fuel is requested only after the rewarded video's completion callback, with funds false.
    _local.Ads.ShowRewardedVideo(delegate() {
      BuyFuel(false, (int) args);
    });
  }

  private void OnCancelFuelCallback()
  {
    _vim.CameraScript.enabled = true;
  }

  private void CruiseCallaback(object arg)
  {
    // Receives the cruise-control state as a boxed bool. The button turns blue while it is on.
    bool toggled = (bool)arg;
    _gmh.CruiseControl.defaultColor = toggled ? Color.blue : Color.white;
  }

  public void OnCruiseControl()
  {
    if (_localVehicle == null)
      return;

    _vim.SetCruiseControl(CruiseCallaback);
  }

  public void OnHelp()
  {
    // Inside the cycle, the vehicle is checked for terrain within 20 units on layer 12 before the
    // world is recentered. Its state is serialized on terrain or cleared otherwise, and then the
    // help dialog appears.
    OverlayManager.Instance.DoCycle(delegate() {
      _gmh.QuitConfirm.SetActive(false);
      VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
      bool isterrain = (Physics.Raycast(_vim.transform.position, Vector3.down, 20.0f, (1<<12)));
      UpdateWorldOrigin();
      if (isterrain)
      {
        // save terrain restored position
        vp.State = _vim.SerializeState();
      }
      else
        vp.State = new Dictionary<string, object>();
      _gmh.Help.Show(_local.AdValue, _local.Ads.IsRewardedVideoReady(), OnHelpPay, OnHelpAd, OnHelpCancel);
    });
  }

  private void OnHelpPay()
  {
    _vim.CameraScript.enabled = true;
    Dictionary<string, object> payload = new Dictionary<string, object>();
    payload.Add("id", _local.ActiveProfile.ID);
    payload.Add("token", _local.Token);
    payload.Add("amount", _local.AdValue);
    _api.SendRequest("/pay/", payload, OnHelpPayCompleted);
  }

  private void OnHelpPayCompleted(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      _local.Token = SSTools.GetDictString("token", r.Dict);
      OverlayManager.Instance.DoCycle(delegate() {
        // When _checkFuel is still true, the vehicle is moved back to a road entry and given 20
        // fuel. After the out-of-fuel prompt it is only refueled and the prompt is re-armed.
        // OnQuit_No restores time scale and audio.
        if (_checkFuel)
        {
          HelpResetVehicle();
          _vim.AddFuel(20.0f);
        }
        else
        {
          // recover stuck
          _vim.AddFuel(20.0f);
          _checkFuel = true;
        }

        OnQuit_No();
      }, delegate() {        
        // Funds are synced to the server total in the DoCycle second delegate.
        UpdateFunds(SSTools.GetDictInt("funds", r.Dict) - _local.Funds);
      });
    }
    else if (r.Error == "errNoFunds")
      Notification.Add("Not enough money!", true);
    else
      HandleResponseError(r);
  }

  private void OnHelpAd()
  {
    _vim.CameraScript.enabled = true;
    _local.Ads.ShowRewardedVideo(delegate() {
      Dictionary<string, object> payload = new Dictionary<string, object>();
      payload.Add("id", _local.ActiveProfile.ID);
      payload.Add("token", _local.Token);
      payload.Add("consume", true);
      _api.SendRequest("/ad/", payload, OnHelpAdCompleted);
    });
  }

  private void OnHelpAdCompleted(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      _local.Token = SSTools.GetDictString("token", r.Dict);
      // Same as the paid help without a funds change. Its out-of-fuel branch also recenters the
      // world origin before refueling.
      OverlayManager.Instance.DoCycle(delegate() {
        if (_checkFuel)
        {
          HelpResetVehicle();
          _vim.AddFuel(20.0f);
        }
        else
        {
          // recover stuck
          UpdateWorldOrigin();
          _checkFuel = true;
          _vim.AddFuel(20.0f);
        }

        OnQuit_No();
      });
    }
    else
      HandleResponseError(r);
  }

  private void OnHelpCancel()
  {
    _vim.CameraScript.enabled = true;
  }

  private void HelpResetVehicle()
  {
    // reset forces and position
    TrafficSystem ts = TrafficSystem.Instance();
    if (ts)
      ts.Clear();

    IWCell c = IWPlayer.Instance.Cell;

    // find nearest direction
    BetterList<IWRoadData> entries = new BetterList<IWRoadData>();
    BetterList<IWRoadData> exits = new BetterList<IWRoadData>();
    c.GetAllTrafficEntries(entries, exits);

    IWRoadData rd = null;
    foreach (IWRoadData dr in entries)
    {
      if (dr.direction == _activeCellEntry)
      {
        rd = dr;
        break;
      }
    }
    if (rd == null)
      rd = entries[0];

    TrafficWaypoint wp = rd.waypoint;
    // Follows the first destination of each waypoint past any tagged NoTruckSpawn, so the truck
    // lands on a waypoint without that tag.
    while (wp.tag == "NoTruckSpawn")
    {
      wp = wp.Destinations[0];
    }

    ResetVehiclePosition(wp.Transf);
  }

  private void ResetVehiclePosition(Transform location)
  {
    VehicleInputManager vim = _vim;
    vim.transform.rotation = location.rotation;

    // cast to terrain
    GameObject child = new GameObject("helpspawnpoint");
    Vector3 check = location.position;
    RaycastHit rh;
    // Casts up to 10 units down on layer 12 and places the vehicle 0.8 units above the hit point,
    // using the waypoint's rotation.
    if (Physics.Raycast(check, Vector3.down, out rh, 10.0f, (1<<12)))
    {
      child.transform.position = rh.point;
      child.transform.Translate(0.8f * Vector3.up);
    }
    vim.transform.position = child.transform.position;
    DestroyImmediate(child);
  }

  void OnRewardOk(object arg)
  {
    _vim.CameraScript.enabled = true;
    _vim.enabled = true;
    // The reward arrives as a boxed int and is added to funds. Input and camera are re-enabled.
    UpdateFunds((int) arg);
  }

  void OnRewardBonus()
  {
    if (_local.Ads.IsRewardedVideoReady())
    {
      _local.Ads.ShowRewardedVideo(delegate() {
        Dictionary<string, object> payload = new Dictionary<string, object>();
        payload.Add("id", _local.ActiveProfile.ID);
        payload.Add("token", _local.Token);
        // Unlike the toll, help and carwash ads, this request sends consume false. Without a ready
        // video, the reward dialog just refreshes its ad status.
        payload.Add("consume", false);
        _api.SendRequest("/ad/", payload, OnRewardAdCompleted);
      });
    }
    else
    {
      _gmh.Reward.UpdateAdStatus(_local.Ads.IsRewardedVideoReady(), _local.AdValue, false);
    }
  }

  private void OnRewardAdCompleted(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      _local.Token = SSTools.GetDictString("token", r.Dict);
      _gmh.Reward.UpdateAdStatus(_local.Ads.IsRewardedVideoReady(), _local.AdValue, true);
    }
    else
      HandleResponseError(r);
  }

  public void OnTrash(IWTrashContainer trash, bool enter)
  {
    // While a known container is still refilling, entering or leaving it does not change the trash
    // button.
    if (_containers.ContainsKey(trash.Number))
    {
      if (_containers[trash.Number].RefillTime > 0)
        return;
    }

    _gmh.TrashBtn.gameObject.SetActive(enter);
  }

  private void OnTrashBtn()
  {
    Drivetrain dt = _vim.Drivetrain;
    // Refuses above speed 1, or when the truck is full; the full case also refreshes the garbage
    // display.
    if (dt.velo > 1.0f)
    {
      Notification.Add("Please slow down!", true);
      return;
    }

    VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
    if (vp.Garbage >= vp.GarbageCapacity)
    {
      Notification.Add("Your truck is full - return to the depot!", true);
      UpdateGarbageAmount(vp);
      return;
    }

    _gmh.TrashBtn.gameObject.SetActive(false);

    // Inside the cycle, the world is recentered, input is disabled, the current container is
    // attached and traffic is suspended. Loading starts in the cycle's second delegate.
    OverlayManager.Instance.DoCycle(delegate() {
      UpdateWorldOrigin();
      _vim.enabled = false;
      _vim.AttachContainer(IWTrashContainer.current);
      if (TrafficSystem.Instance() != null)
        TrafficSystem.Instance().Suspend();
    }, delegate() {
      _vim.StartLoad();
    });
  }

  public void OnTrashCompleted(IWTrashContainer tc)
  {
    // The flies flag is sent as 1 or 0. The container travels as the request context so the
    // response can reset it.
    Dictionary<string, object> payload = new Dictionary<string, object>();
    payload.Add("id", _local.ActiveProfile.ID);
    payload.Add("vid", _local.VehicleID);
    payload.Add("nr", tc.Number);
    payload.Add("fly", tc.Flies ? 1 : 0);
    _api.SendRequest("/container/", payload, OnContainerResponse, tc);
  }

  private void OnContainerResponse(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      IWTrashContainer tc = r.Context as IWTrashContainer;
      VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
      // Counters come from the server. Garbage is set to the server amount through a delta; for
      // example, 40 held with 55 returned adds 15.
      vp.Containers = SSTools.GetDictInt("containers", r.Dict);
      _local.Containers = SSTools.GetDictInt("total_containers", r.Dict);
      AchievementManager.Instance.SetProgress("containers", _local.Containers);
      vp.AddGarbage(SSTools.GetDictInt("amount", r.Dict) - vp.Garbage);
      // Starts the refill timer and hides the icon. The number must already be a key in
      // _containers.
      SetContainerEmpty(tc.Number);

      {
        OverlayManager.Instance.DoCycle(delegate() {
          _vim.enabled = true;
          // Input is re-enabled in first gear and the container is reset. After the cycle, traffic
          // resumes, and a full truck navigates to the depot.
          _vim.Drivetrain.gear = _vim.Drivetrain.first;
          tc.ResetContainer();
          _vim.OnCompactorEndTransition();
        }, delegate() {
          UpdateGarbageAmount(vp);
          // resume AI
          if (TrafficSystem.Instance() != null)
            TrafficSystem.Instance().Resume();

          if (vp.Garbage >= vp.GarbageCapacity)
          {
            Notification.Add("Your truck is full!", true);
            Notification.Add("Navigating to depot!", true);
            OnNavigateToDepot();
          }
        });
      }
    }
    else
    {
      // A refused load gives the truck back with the container in its place.
      IWTrashContainer tc = r.Context as IWTrashContainer;
      OverlayManager.Instance.DoCycle(delegate() {
        _vim.enabled = true;
        tc.ResetContainer();
        _vim.OnCompactorEndTransition();
      }, delegate() {
        if (TrafficSystem.Instance() != null)
          TrafficSystem.Instance().Resume();
        HandleResponseError(r);
      });
    }
  }

  public void EnableUnloadControls(bool enable)
  {
    _gmh.UnloadBtn.gameObject.SetActive(enable);
  }

  private void OnUnloadBtn()
  {
    // Disables input and hides the button before the unload animation starts inside the cycle.
    _vim.enabled = false;
    _gmh.UnloadBtn.gameObject.SetActive(false);
    OverlayManager.Instance.DoCycle(delegate() {
      _vim.StartUnload();
    });
  }

  public void OnUnloadDone()
  {
    Dictionary<string, object> payload = new Dictionary<string, object>();
    payload.Add("id", _local.ActiveProfile.ID);
    payload.Add("vid", _local.VehicleID);
    _api.SendRequest("/unload/", payload, OnUnloadResponse);
  }

  private void OnUnloadResponse(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      // empty truck
      VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
      // A successful unload empties the truck locally. The deliveries achievement advances only
      // when the server reports a positive amount.
      vp.Garbage = 0;
      int amount = SSTools.GetDictInt("amount", r.Dict);
      if (amount > 0)
        AchievementManager.Instance.AddProgress("deliveries", 1);

      {
        OverlayManager.Instance.DoCycle(delegate() {
          _vim.enabled = true;
          _vim.OnUnloadEndTransition();
        }, delegate() {
          UpdateGarbageAmount(vp);
        });
      }
    }
    else
    {
      // A failed unload still re-enables input and ends the unload transition before the error is
      // handled.
      OverlayManager.Instance.DoCycle(delegate() {
        _vim.enabled = true;
        _vim.OnUnloadEndTransition();
      }, delegate() {
        HandleResponseError(r);
      });
    }
  }

  public void ProcessDepot(IWDepot dep)
  {
    Dictionary<string, object> payload = new Dictionary<string, object>();
    payload.Add("id", _local.ActiveProfile.ID);
    // The depot travels as the request context for OnProcessResponse.
    Api.SendRequest("/process/", payload, OnProcessResponse, dep);
  }

  private void OnProcessResponse(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      // Only a successful response changes anything. Funds sync to the server total, the depot
      // displays show amount and funds, and the grapples animate only when the amount is positive.
      IWDepot dep = r.Context as IWDepot;
      int amount = SSTools.GetDictInt("amount", r.Dict);
      int funds = SSTools.GetDictInt("funds", r.Dict);
      UpdateFunds(funds - _local.Funds);
      dep.AmountDisplay.Number = amount;
      dep.FundsDisplay.Number = funds;
      dep.DepConf.AnimateGrapples(amount > 0);
    }
  }

  public void UpdateGarbageAmount(VehicleProperties vp)
  {
    _gmh.GarbageAmount.text = vp.Garbage.ToString();
    TweenScale tp = _gmh.GarbageAmount.GetComponent<TweenScale>();
    if (tp)
    {
      tp.ResetToBeginning();
      tp.PlayForward();
    }

    // update garbage amount indicator
    UISlider ts = _gmh.GarbageAmount.GetComponentInParent<UISlider>();
    if (ts)
      ts.value = (float)vp.Garbage / vp.GarbageCapacity;
  }

  private bool IsContainerAvailable(object args)
  {
    // Route filter. It rejects assets without a non-empty custom list, accepts container numbers
    // with no recorded state, and accepts recorded ones only when RefillTime is 0.
    IWAssetData cd = args as IWAssetData;
    if (cd.custom != null)
    {
      IList custloc = cd.custom as IList;
      if (custloc != null && custloc.Count>0)
      {
        int containerNr = (int) (long) custloc[0];
        if (_containers.ContainsKey(containerNr))
        {
          return _containers[containerNr].RefillTime == 0;
        }
        return true;
      }
      else
      {
        return false;
      }
    }
    return false;
  }

  public bool IsContainerVisible(IWTrashContainer c)
  {
    // Unknown containers are visible. For an available one, fly probability is recomputed from the
    // Euclidean grid distance to the depot cell, mapped from 0.1 at distance 0 to 0.5 at 14 cells
    // or more, because Mathf.Lerp clamps. Example: cell (4,2) is 3 by 4 cells from (1,-2), so
    // distance 5 gives about 0.243.
    if (!_containers.ContainsKey(c.Number))
      return true;

    ContainerState cs = _containers[c.Number];
    if (cs.RefillTime == 0)
    {
      // re-calculate fly probability relative to current map pos
      IWCell cell = c.GetComponentInParent<IWCell>(); 
      float dx = Mathf.Abs(DEPOT_X - cell.X);
      float dy = Mathf.Abs(DEPOT_Y - cell.Y);
      float dist = Mathf.Sqrt((dx*dx) + (dy*dy));

      c.FlyProbability = Mathf.Lerp(0.1f, 0.5f, dist/14.0f);
    }
    return cs.RefillTime == 0;
  } 

  public void SetContainerEmpty(int num)
  {
    // Sets the refill deadline to the current seconds plus RefillTime. The number must exist in
    // _containers.
    ContainerState cs = _containers[num];
    cs.RefillTime = SSTools.Seconds() + RefillTime;
    cs.UIIcon.SetActive(false);
  }

  private void OnContainerUpdate()
  {
    // Reschedules before doing any work, so the one-second chain continues until OnDestroy cancels
    // it.
    _containerUpdateTimer = vp_Timer.In(1, OnContainerUpdate, 1);

    int seconds = SSTools.Seconds();
    foreach (ContainerState cs in _containers.Values)
    {
      // A deadline strictly earlier than the current seconds resets the container to available and
      // shows its icon. A deadline equal to the current value waits one more tick.
      if (cs.RefillTime > 0 && cs.RefillTime < seconds)
      {
        cs.RefillTime = 0;
        cs.UIIcon.SetActive(true);
      }
    }
  }

  public void OnCarwash(bool enable)
  {
    _gmh.CarwashBtn.gameObject.SetActive(enable);
  }

  void OnCarwashBtn()
  {
    // Inside the cycle, hides the button, recenters the world and shows the carwash dialog with
    // its pay, ad and cancel callbacks.
    OverlayManager.Instance.DoCycle(delegate(){
      _gmh.CarwashBtn.gameObject.SetActive(false);
      UpdateWorldOrigin();
      _gmh.Carwash.Show(_local.AdValue, _local.Ads.IsRewardedVideoReady(),OnCarwashPay, OnCarwashAd, OnCarwashCancel);
      });
  }

  void OnCarwashPay()
  {
    _vim.CameraScript.enabled = true;
    Dictionary<string, object> payload = new Dictionary<string, object>();
    payload.Add("id", _local.ActiveProfile.ID);
    payload.Add("token", _local.Token);
    payload.Add("amount", _local.AdValue);
    _api.SendRequest("/pay/", payload, OnCarwashPayCompleted);
  }

  private void OnCarwashPayCompleted(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      _local.Token = SSTools.GetDictString("token", r.Dict);
      OverlayManager.Instance.DoCycle(delegate() {
        VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
        // Dirt is set to 1.0 on both the saved properties and the live vehicle. Funds, the notice
        // and the achievement follow in the second delegate.
        vp.Dirt = 1.0f;
        _vim.Dirt = 1.0f;
      }, delegate() {        
        UpdateFunds(SSTools.GetDictInt("funds", r.Dict) - _local.Funds);
        Notification.Add("Your vehicle is clean!", true);
        AchievementManager.Instance.SetProgress("washed", true);
      });
    }
    else if (r.Error == "errNoFunds")
      Notification.Add("Not enough money!", true);
    else
      HandleResponseError(r);
  }

  private void OnCarwashAd()
  {
    _vim.CameraScript.enabled = true;
    _local.Ads.ShowRewardedVideo(delegate() {
      Dictionary<string, object> payload = new Dictionary<string, object>();
      payload.Add("id", _local.ActiveProfile.ID);
      payload.Add("token", _local.Token);
      payload.Add("consume", true);
      _api.SendRequest("/ad/", payload, OnCarwashAdCompleted);
    });
  }

  private void OnCarwashAdCompleted(APIResponse r)
  {
    if (r.IsResponseSuccess())
    {
      _local.Token = SSTools.GetDictString("token", r.Dict);
      // The ad path sets the same dirt value and achievement without any funds change.
      OverlayManager.Instance.DoCycle(delegate() {
        VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
        vp.Dirt = 1.0f;
        _vim.Dirt = 1.0f;
        AchievementManager.Instance.SetProgress("washed", true);
      });
    }
    else
      HandleResponseError(r);
  }

  private void OnCarwashCancel()
  {
    _vim.CameraScript.enabled = true;
  }

  void OnDestroy()
  {
    // Cancels both timers and clears the achievement callback, so nothing calls back into this
    // destroyed manager.
    if (_containerUpdateTimer != null)
    {
      _containerUpdateTimer.Cancel();
      _containerUpdateTimer = null;
    }

    if (_enableAdsTimer != null)
    {
      _enableAdsTimer.Cancel();
      _enableAdsTimer = null;
    }
    AchievementManager.Instance.UnlockCallback = null;
  }

  public void OnBeaconsBtn()
  {
    if (!_vim)
      return;

    BeaconLight beacon = _vim.GetComponent<BeaconLight>();
    // Toggles the beacon. UIButton.current is the button that was clicked, and it turns dark green
    // while the beacon is active.
    bool active = !beacon.IsActive;
    beacon.Activate(active);
    UIButton b = UIButton.current;
    b.defaultColor = active ? SSTools.darkgreen : Color.white;
  }

  public void OnParkingBrake()
  {
    if (_vim != null)
    {
      // The label turns red while the handbrake is engaged.
      bool toggled = _vim.ToggleHandBrake();
      GameMenuHelper gmh = GameMenuHelper.Instance;
      UILabel l = gmh.ParkingBrake.GetComponentInChildren<UILabel>();
      l.color = toggled ? Color.red : Color.white;
    }
  }

  private void DisableUIState(GameObject go)
  {
    // Only active objects are hidden and recorded. Adding the same object twice throws, which the
    // Clear in OnAdjustSeat and the single listing of each button prevent.
    if (go.activeSelf)
    {
      go.SetActive(false);
      _uistate.Add(go, true);
    }
  }

  public void OnAdjustSeat()
  {
    // Hides touch input and the quit dialog and resumes time. It resets the record, hides the
    // banner and each active HUD element, closes the minimap, and shows the seat dialog.
    PlayerInput[(int)_local.InputMode].gameObject.SetActive(false);
    _gmh.QuitConfirm.SetActive(false);
    Time.timeScale = 1;
    AudioListener.pause = false;
    _uistate.Clear();

    if (_local.IsAds())
    {
      _local.Ads.ShowBanner(false);
    }

    DisableUIState(_gmh.ExitButton.gameObject);
    DisableUIState(_gmh.DriverCamera.gameObject);
    DisableUIState(_gmh.TrashBtn.gameObject);
    DisableUIState(_gmh.FuelBtn.gameObject);
    DisableUIState(_gmh.FuelParent.gameObject);
    DisableUIState(_gmh.TollBtn.gameObject);
    DisableUIState(_gmh.GPS.gameObject);
    DisableUIState(_gmh.CruiseControl.gameObject);
    DisableUIState(_gmh.Wipers.gameObject);
    DisableUIState(_gmh.Headlights.gameObject);
    DisableUIState(_gmh.HeadlightBeam.gameObject);
    DisableUIState(_gmh.HandBrakeParent.gameObject);
    DisableUIState(_gmh.Speed.gameObject);
    DisableUIState(_gmh.MinimapBtn.gameObject);
    DisableUIState(_gmh.RouteDistance.gameObject);
    DisableUIState(_gmh.UnloadBtn.gameObject);
    DisableUIState(_gmh.BeaconsBtn.gameObject);

    IWMinimap im = IWMinimap.Instance;
    if (im != null && im.IsVisible())
    {
      im.Show(false);
      _gmh.MinimapBtn.defaultColor = im.IsVisible() ? Color.blue : Color.white;
    }

    _gmh.AdjustSeat.Show(_vim, OnAdjustSeatCompleted);
  }

  private void OnAdjustSeatCompleted()
  {
    // Re-enables input, reactivates only the recorded HUD objects and restores the banner.
    PlayerInput[(int)_local.InputMode].gameObject.SetActive(true);
    foreach (GameObject go in _uistate.Keys)
    {
      go.SetActive(true);
    }
    _uistate.Clear();
    if (_local.IsAds())
    {
      _local.Ads.ShowBanner(true);
    }
  }

  public void OnWipersButton()
  {
    if (!_vim)
      return;
    // Wiper state 2 colors the clicked button blue, 1 colors it green, and any other value colors
    // it white.
    int wc = _vim.OnWipers();
    UIButton b = UIButton.current;
    if (wc==2)
      b.defaultColor = Color.blue;
    else if (wc==1)
      b.defaultColor = Color.green;
    else
      b.defaultColor = Color.white;
  }

  public void OnStartRain()
  {
    if (!_vim)
      return;
    // Does nothing until a vehicle exists, then switches the climate's rain state.
    IWClimate.Instance.SwitchRain();
  }

  private void OnRainStateChanged(object arg)
  {
    if (_vim == null)
      return;

    // The argument array holds whether it rains and whether the rain reaches the ground. Airborne
    // rain starts the effect but pauses it.
    object[] state = (object[]) arg;
    bool isRain = (bool)state[0];
    bool ground = (bool)state[1];

    if (isRain)
    {
      _vim.StartRain(true);
      if (!ground)
      {
        _vim.PauseRain();
      }
      else
      {
        _vim.ResumeRain();
      }
    }
    else
    {
      _vim.StartRain(false);
    }
  }

  void OnApplicationPause(bool pauseStatus)
  {
    if (pauseStatus)
    {
      // Unless an ad is on screen, pausing opens the quit dialog, which freezes time. It then
      // saves position, spawn cell, climate and map as StartLevelLoad does, but without fuel,
      // mileage or dirt.
      if (!_local.Ads.IsAdVisible())
      {
        OnExitButton();
        if (_vim)
        {
          VehicleProperties vp = GameData.GetVehicle(_local.VehicleID);
          // save terrain restored position
          RaycastHit rh;
          if (Physics.Raycast(_vim.transform.position, Vector3.down, out rh, 20.0f, (1<<12)))
          {
            IWCell c = rh.collider.GetComponentInParent<IWCell>();
            UpdateWorldOrigin(c);
            vp.State = _vim.SerializeState();

            // make sure the spawn cell is where the game stopped
            if (c != null && !string.IsNullOrEmpty(vp.SpawnCell) && !vp.SpawnCell.StartsWith(c.GetKey()))
            {
              vp.SpawnCell = c.GetKey();
            }
          }
          else
            vp.State = new Dictionary<string, object>();
          vp.SetClimate(IWClimate.Instance.Snow, IWClimate.Instance.Outside);
          vp.WorldMap = _iw.MapName;
          _local.Save(GameData);
        }
      }
    }

    // The ads system is told about every pause and resume, even when an ad is showing.
    _local.Ads.OnPause(pauseStatus);
  }

  private void OnAchievementUnlocked(object arg)
  {
    // Hides the banner during an unlock and restores it through EnableAds after 10 timer seconds.
    // A new unlock restarts that wait.
    if (_local.IsAds())
    {
      _local.Ads.ShowBanner(false);
      if (_enableAdsTimer != null)
        _enableAdsTimer.Cancel();
      _enableAdsTimer = vp_Timer.In(10, EnableAds, 1);
    }
  }

  void EnableAds()
  {
    // Shows the banner again only if ads still apply.
    if (_local.IsAds())
      _local.Ads.ShowBanner(true);
  }

}
