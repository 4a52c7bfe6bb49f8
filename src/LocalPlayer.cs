using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSONSS;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// The player on this device: settings, the session with the server, the profile, owned items and
/// in-app purchases, and the save that carries them with the game data, the achievements, the
/// offline server and the processing plant.
/// </summary>
public class LocalPlayer
{
    const string SAVE_KEY = "save";
    const string CLOUD_SAVE = "TTS.save";

    static LocalPlayer _instance;

    Profile _profile = new Profile();
    AdsManager _ads = new AdsManager();
    List<int> _items = new List<int>();
    List<string> _iaps = new List<string>();
    List<string> _freeIaps = new List<string>();
    List<Product> _purchases = new List<Product>();

    int _funds;
    int _containers;
    int _vehicleId;
    int _adValue;
    float _fuelPrice;
    float _bonus;
    int _dayLength;
    float _timeOfDay;
    float _timeStart;
    string _token;
    int _driveCam;
    string _spawn;

    Quality _gameQuality = Quality.eHigh;
    GearboxType _gearbox = GearboxType.eNone;
    InputMode _inputMode = InputMode.eSliders;
    float _musicVolume = 1;
    float _soundFxVolume = 1;
    float _ssensitivity = 1;
    int _dayNightType;
    int _rainMode;
    bool _traffic = true;
    bool _rated;

    bool _realGameplay;
    bool _loadAdOnLevelLoad;
    bool _saveGameLoaded;
    bool _serverSaved;
    bool _serviceInitializeCompleted;
    bool _services;

    public static LocalPlayer Instance()
    {
        if (_instance == null)
            _instance = new LocalPlayer();
        return _instance;
    }

    public Profile ActiveProfile
    {
        get { return _profile; }
    }

    public AdsManager Ads
    {
        get { return _ads; }
    }

    #region session

    public int Funds
    {
        get { return _funds; }
        set { _funds = value; }
    }

    /// <summary>
    /// Containers emptied in all, the server's "jobs".
    /// </summary>
    public int Containers
    {
        get { return _containers; }
        set { _containers = value; }
    }

    /// <summary>
    /// The selected vehicle, -1 when none.
    /// </summary>
    public int VehicleID
    {
        get { return _vehicleId; }
        set { _vehicleId = value; }
    }

    /// <summary>
    /// Funds an ad is worth, from the server.
    /// </summary>
    public int AdValue
    {
        get { return _adValue; }
        set { _adValue = value; }
    }

    /// <summary>
    /// Price of a litre, from the server.
    /// </summary>
    public float FuelPrice
    {
        get { return _fuelPrice; }
        set { _fuelPrice = value; }
    }

    /// <summary>
    /// Extra share of every reward, e.g. 0.1 for +10%.
    /// </summary>
    public float Bonus
    {
        get { return _bonus; }
        set { _bonus = value; }
    }

    /// <summary>
    /// Seconds of a game day, from the server.
    /// </summary>
    public int DayLength
    {
        get { return _dayLength; }
        set { _dayLength = value; }
    }

    /// <summary>
    /// Time of day (0 to 1) at TimeStart, from the server.
    /// </summary>
    public float TimeOfDay
    {
        get { return _timeOfDay; }
        set { _timeOfDay = value; }
    }

    public float TimeStart
    {
        get { return _timeStart; }
        set { _timeStart = value; }
    }

    /// <summary>
    /// The session token the server gave; empty when signed out.
    /// </summary>
    public string Token
    {
        get { return _token; }
        set { _token = value; }
    }

    /// <summary>
    /// Online while a session token is held.
    /// </summary>
    public bool Online
    {
        get { return !string.IsNullOrEmpty(_token); }
    }

    public string DeviceID
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    #endregion

    #region settings

    public Quality GameQuality
    {
        get { return _gameQuality; }
        set { _gameQuality = value; }
    }

    public GearboxType Gearbox
    {
        get { return _gearbox; }
        set { _gearbox = value; }
    }

    public InputMode InputMode
    {
        get { return _inputMode; }
        set { _inputMode = value; }
    }

    public float MusicVolume
    {
        get { return _musicVolume; }
    }

    public float SoundFxVolume
    {
        get { return _soundFxVolume; }
    }

    /// <summary>
    /// Steering sensitivity, 0 to 2; 1 is 100%.
    /// </summary>
    public float SSensitivity
    {
        get { return _ssensitivity; }
        set { _ssensitivity = value; }
    }

    /// <summary>
    /// 0 dynamic, 1 always day, 2 always night.
    /// </summary>
    public int DayNightType
    {
        get { return _dayNightType; }
        set { _dayNightType = value; }
    }

    /// <summary>
    /// 0 dynamic rain and snow, 1 none.
    /// </summary>
    public int RainMode
    {
        get { return _rainMode; }
        set { _rainMode = value; }
    }

    public bool Traffic
    {
        get { return _traffic; }
        set { _traffic = value; }
    }

    public bool Rated
    {
        get { return _rated; }
        set { _rated = value; }
    }

    /// <summary>
    /// The last driving camera.
    /// </summary>
    public int DriveCam
    {
        get { return _driveCam; }
        set { _driveCam = value; }
    }

    /// <summary>
    /// Where a vehicle without a spawn cell of its own starts ("x_y Direction"); none starts it
    /// at the world's first cell.
    /// </summary>
    public string Spawn
    {
        get { return _spawn; }
    }

    #endregion

    #region state of this run

    /// <summary>
    /// Set by the menu: the world is played with the player's vehicle, not a test vehicle.
    /// </summary>
    public bool RealGameplay
    {
        get { return _realGameplay; }
        set { _realGameplay = value; }
    }

    public bool LoadAdOnLevelLoad
    {
        get { return _loadAdOnLevelLoad; }
        set { _loadAdOnLevelLoad = value; }
    }

    /// <summary>
    /// The save is loaded once per run, at the first menu.
    /// </summary>
    public bool SaveGameLoaded
    {
        get { return _saveGameLoaded; }
        set { _saveGameLoaded = value; }
    }

    /// <summary>
    /// True while the server holds the current save.
    /// </summary>
    public bool ServerSaved
    {
        get { return _serverSaved; }
        set { _serverSaved = value; }
    }

    /// <summary>
    /// Set when sign-in and the cloud save are done with; the intro waits for it.
    /// </summary>
    public bool ServiceInitializeCompleted
    {
        get { return _serviceInitializeCompleted; }
        set { _serviceInitializeCompleted = value; }
    }

    /// <summary>
    /// Signed in to the game services.
    /// </summary>
    public bool Services
    {
        get { return _services; }
        set { _services = value; }
    }

    #endregion

    #region items and purchases

    public bool IsItem(int id)
    {
        return _items.Contains(id);
    }

    public void AddItem(int id)
    {
        if (!_items.Contains(id))
            _items.Add(id);
    }

    public void RemoveItem(int id)
    {
        _items.Remove(id);
    }

    public void ClearItems()
    {
        _items.Clear();
    }

    /// <summary>
    /// The in-app products the server has credited.
    /// </summary>
    public void AddIap(string id)
    {
        if (!_iaps.Contains(id))
            _iaps.Add(id);
    }

    public void ClearIap()
    {
        _iaps.Clear();
    }

    /// <summary>
    /// Products the server gives away; they are not completed with the store.
    /// </summary>
    public void AddFreeIap(string id)
    {
        if (!_freeIaps.Contains(id))
            _freeIaps.Add(id);
    }

    public void ClearFreeIap()
    {
        _freeIaps.Clear();
    }

    public bool IsFreeIap(string id)
    {
        return _freeIaps.Contains(id);
    }

    /// <summary>
    /// A purchase the store delivered, waiting for the menu to credit it with the server.
    /// </summary>
    public void AddPurchase(Product p)
    {
        if (!_purchases.Contains(p))
            _purchases.Add(p);
    }

    /// <summary>
    /// The oldest waiting purchase, or null.
    /// </summary>
    public Product GetPurchase()
    {
        if (_purchases.Count == 0)
            return null;
        return _purchases[0];
    }

    public void RemovePurchase(Product p)
    {
        _purchases.Remove(p);
    }

    /// <summary>
    /// A credited product the store no longer holds a receipt for: only a non-consumable keeps its
    /// receipt, so only those can show a refund. The product is taken off the list as it is
    /// returned, so it is handled once.
    /// </summary>
    public Product GetRefund()
    {
        foreach (string id in _iaps)
        {
            Product p = IAPManager.Instance.GetProduct(id);
            if (p != null && p.definition.type != ProductType.Consumable && !p.hasReceipt)
            {
                _iaps.Remove(id);
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Ads are shown until the player has bought something.
    /// </summary>
    public bool IsAds()
    {
        return _iaps.Count == 0;
    }

    #endregion

    #region save

    /// <summary>
    /// Writes the save to PlayerPrefs under "save", and to the cloud save when signed in to the
    /// game services.
    /// </summary>
    public void Save(GameDataProperties data)
    {
        IDictionary d = GetGameState(data);
        d.Add("funds", _funds);
        d.Add("containers", _containers);
        d.Add("items", new List<int>(_items));
        d.Add("iap", new List<string>(_iaps));
        d.Add("profile", _profile.Serialize());
        d.Add("settings", GetSettings());
        d.Add("freeiap", new List<string>(_freeIaps));
        d.Add("serversaved", _serverSaved);
        d.Add("server", APIManager.Instance.Serialize());
        d.Add("plant", ProcessingPlant.Instance.Serialize());

        string save = Json.Serialize(d);
        PlayerPrefs.SetString(SAVE_KEY, save);
        PlayerPrefs.Save();

        if (_services)
            SaveCloud(save);
    }

    /// <summary>
    /// Restores everything Save wrote, the achievements first, before any achievement is built.
    /// False when there is no save or it cannot be read.
    /// </summary>
    public bool Load(GameDataProperties data)
    {
        if (!PlayerPrefs.HasKey(SAVE_KEY))
            return false;

        IDictionary d = Json.Deserialize(PlayerPrefs.GetString(SAVE_KEY)) as IDictionary;
        if (d == null)
            return false;

        LoadGameState(d, data);
        _funds = SSTools.GetDictInt("funds", d);
        _containers = SSTools.GetDictInt("containers", d);
        _items.Clear();
        foreach (object o in d["items"] as IList)
            _items.Add(System.Convert.ToInt32(o));
        _iaps.Clear();
        foreach (object o in d["iap"] as IList)
            _iaps.Add(o as string);
        _profile.Deserialize(d["profile"] as IDictionary);
        LoadSettings(d["settings"] as IDictionary);
        _freeIaps.Clear();
        foreach (object o in d["freeiap"] as IList)
            _freeIaps.Add(o as string);
        _serverSaved = SSTools.GetDictBool("serversaved", d);
        APIManager.Instance.Deserialize(d["server"] as IDictionary);
        ProcessingPlant.Instance.Deserialize(d["plant"] as IDictionary);
        return true;
    }

    /// <summary>
    /// The part of the save the server keeps for the profile (see GetGameState): without this
    /// device's settings and without what the server itself holds.
    /// </summary>
    public string GetSaveForServer(GameDataProperties data)
    {
        return Json.Serialize(GetGameState(data));
    }

    /// <summary>
    /// Signs a server save with the profile's save key and the API's signing offset.
    /// </summary>
    public static string GetSaveSerial(string save, string savekey, string offset)
    {
        return SSTools.GetBase64(SSTools.GetMD5(offset + save + savekey + offset));
    }

    /// <summary>
    /// Loads the server's save ("save", signed by "ss" with the profile's save key); a save whose
    /// serial does not match is refused. The achievements are built again from it.
    /// </summary>
    public bool LoadServerSave(IDictionary dict, GameDataProperties data, string offset)
    {
        string save = SSTools.GetDictString("save", dict);
        if (SSTools.GetDictString("ss", dict) != GetSaveSerial(save, _profile.SaveKey, offset))
            return false;

        IDictionary d = Json.Deserialize(save) as IDictionary;
        if (d == null)
            return false;

        LoadGameState(d, data);
        AchievementManager.Instance.Initialize(_services);
        return true;
    }

    /// <summary>
    /// Reads the cloud save and, when there is one, makes it the save the menu loads; then the
    /// services are done with.
    /// </summary>
    public void LoadCloudSaveGame()
    {
        ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
        client.OpenWithAutomaticConflictResolution(CLOUD_SAVE, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata meta) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                _serviceInitializeCompleted = true;
                return;
            }

            client.ReadBinaryData(meta, (SavedGameRequestStatus readStatus, byte[] bytes) =>
            {
                if (readStatus == SavedGameRequestStatus.Success && bytes != null && bytes.Length > 0)
                {
                    string save = Encoding.UTF8.GetString(bytes);
                    if (Json.Deserialize(save) is IDictionary)
                    {
                        PlayerPrefs.SetString(SAVE_KEY, save);
                        PlayerPrefs.Save();
                    }
                }
                _serviceInitializeCompleted = true;
            });
        });
    }

    void SaveCloud(string save)
    {
        ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
        client.OpenWithAutomaticConflictResolution(CLOUD_SAVE, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata meta) =>
        {
            if (status != SavedGameRequestStatus.Success)
                return;

            SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder().Build();
            client.CommitUpdate(meta, update, Encoding.UTF8.GetBytes(save), (SavedGameRequestStatus commitStatus, ISavedGameMetadata saved) =>
            {
                if (commitStatus != SavedGameRequestStatus.Success)
                    Debug.Log("Cloud save failed: " + commitStatus);
            });
        });
    }

    /// <summary>
    /// The player's progress that only this device holds: the selected vehicle, the game data and
    /// the achievements. Funds, containers, items and in-app products are the server's, and it
    /// answers them at every introduction.
    /// </summary>
    IDictionary GetGameState(GameDataProperties data)
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("vehicleid", _vehicleId);
        d.Add("data", data.Data);
        d.Add("achievements", AchievementManager.Instance.Serialize());
        return d;
    }

    void LoadGameState(IDictionary d, GameDataProperties data)
    {
        AchievementManager.Instance.DeSerialize(d["achievements"] as IDictionary);
        _vehicleId = SSTools.GetDictInt("vehicleid", d);
        data.Data = d["data"];
    }

    IDictionary GetSettings()
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("quality", (int)_gameQuality);
        d.Add("gearbox", (int)_gearbox);
        d.Add("input", (int)_inputMode);
        d.Add("music", _musicVolume);
        d.Add("sound", _soundFxVolume);
        d.Add("sensitivity", _ssensitivity);
        d.Add("daynight", _dayNightType);
        d.Add("rain", _rainMode);
        d.Add("traffic", _traffic);
        d.Add("rated", _rated);
        d.Add("drivecam", _driveCam);
        if (!string.IsNullOrEmpty(_spawn))
            d.Add("spawn", _spawn);
        return d;
    }

    void LoadSettings(IDictionary d)
    {
        _gameQuality = (Quality)SSTools.GetDictInt("quality", d);
        _gearbox = (GearboxType)SSTools.GetDictInt("gearbox", d);
        _inputMode = (InputMode)SSTools.GetDictInt("input", d);
        _musicVolume = SSTools.GetDictFloat("music", d);
        _soundFxVolume = SSTools.GetDictFloat("sound", d);
        _ssensitivity = SSTools.GetDictFloat("sensitivity", d);
        _dayNightType = SSTools.GetDictInt("daynight", d);
        _rainMode = SSTools.GetDictInt("rain", d);
        _traffic = SSTools.GetDictBool("traffic", d);
        _rated = SSTools.GetDictBool("rated", d);
        _driveCam = SSTools.GetDictInt("drivecam", d);
        _spawn = SSTools.GetDictString("spawn", d);
    }

    #endregion
}
