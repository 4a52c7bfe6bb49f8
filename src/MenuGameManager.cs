/*
 * Runs the main menu scene. Awake finds or creates the shared game-data object and widens the
 * camera on screens close to square. Start loads the save once per session, initializes every menu
 * sheet and starts three self-rescheduling timers: depot processing, stats upload and rewarded-ad
 * offers. Update shows the first sheet a few frames in, maps Escape to going back, and passes
 * pending store purchases and refunds to the server. Server replies write funds, items, vehicles
 * and IAP ids back into LocalPlayer and save it; OnDestroy cancels all three timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class MenuGameManager : MonoBehaviour
{
    public GameObject           GameDataPrefab;
    public MenuSheetManager     SheetManager;
    public GameObject           Sheets;
    public WelcomeSheet         WelcomeSheet;
    public GarageSheet          GarageSheet;

    public Light                MainLight;
    public NumberDisplay        AmountDisplay;
    public NumberDisplay        FundsDisplay;
    public DepotConfigurator    DepConf;
    public OfferUI              Offer;
    public UIButton[]           OfferBtns;
    public UIWidget             UIBase;

    /// <summary>
    /// The timer handles are kept so that OnDestroy can cancel them, and so OnOfferOk can cancel
    /// the offer timer.
    /// </summary>
    private vp_Timer            _syncStatsTimer;
    private vp_Timer            _procDepotTimer;
    private vp_Timer            _offerTimer;
    private MenuSheet           _firstSheet;
    private bool                _initialized;
    
    private APIManager          _api;
    private GameDataProperties  _data;
    private LocalPlayer         _local;
    /// <summary>
    /// The offer button now on screen, or null when none is shown.
    /// </summary>
    private UIButton            _currentOffer;
    /// <summary>
    /// The last amount reported by /process/, used to weight which offer appears.
    /// </summary>
    private int                 _garbageAmount;

    /// <summary>
    /// Stays -1 until the first Update, then holds the frame on which the first sheet is activated.
    /// </summary>
    private int                 _initFrame = -1;

    private static MenuGameManager _instance;
    /// <summary>
    /// Set in Awake, so it is null before any MenuGameManager has woken.
    /// </summary>
    public  static MenuGameManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        UIHelper.Instance.Clear();

        // The object is looked up by name so that one made in an earlier scene is reused instead
        // of duplicated.
        GameObject GameDataInst = GameObject.Find("_GameData_");
        if (GameDataInst == null)
        {
            GameDataInst = Instantiate(GameDataPrefab);
            GameDataInst.name = "_GameData_";
        }

        _data = GameDataInst.GetComponent<GameDataProperties>();

        // Compares the long side to the short side. Below 1.5, for example 1024x768 at 1.33, the
        // field of view is set to 75; otherwise the camera keeps its own value.
        if (Screen.width > Screen.height)
        {
            if (((float)Screen.width / Screen.height) < 1.5f)
            {
                Camera.main.fieldOfView = 75f;
            }
        }
        else
        {
            if (((float)Screen.height / Screen.width) < 1.5f)
            {
                Camera.main.fieldOfView = 75f;
            }
        }
        _instance = this;
    }

    private void Start()
    {        
        bool firstEntry = false;
        bool noSave = false;
        _local = LocalPlayer.Instance();
        _api = APIManager.Instance;
 
        // Passing true includes inactive sheets, which matters because every sheet deactivates its
        // objects in Awake.
        MenuSheet[] sheets = Sheets.GetComponentsInChildren<MenuSheet>(true);

        // The save is loaded only once per session; firstEntry is true only on that first menu
        // entry.
        if (!_local.SaveGameLoaded)
        {
            // When loading fails, this picks a quality level, marks the starting vehicle as owned,
            // and sets noSave so the identifier notice is shown.
            if (!_local.Load(_data))
            {
                Debug.Log("Unable to load saved data!");
                if (Globals.IsLowMemory())
                {
                    _local.GameQuality = Quality.eLow;
                    _local.Traffic = false;
                    QualitySettings.SetQualityLevel(0, true);
                }
                else
                {
                    QualitySettings.SetQualityLevel(1, true);
                }
                VehicleProperties vp = _data.GetVehicle(_local.VehicleID);
                if (vp != null)
                {
                    vp.Owned = true;
                }

                noSave = true;
            }
            
            firstEntry = true;
            _local.SaveGameLoaded = true;
        }

        NGUITools.soundVolume = 1.0f;
        DepConf.SetSoundVolume(_local.SoundFxVolume / 4);
        DepConf.PlayAudio(true);
        _local.RealGameplay = true;

        // Sets the menu TweenVolume's target to the player's music volume.
        GetComponent<TweenVolume>().to = _local.MusicVolume;

        foreach (MenuSheet ms in sheets)
        {
            ms.Initialize(SheetManager, _api, _local, _data);
        }

        _firstSheet = WelcomeSheet;

        // Spawn vehicle
        GarageSheet.SpawnVehicle(_local.VehicleID);

        // Interstitial video ads are shown only when returning to the menu, never on the session's
        // first entry.
        if (!firstEntry)
        {
            if (_local.IsAds() && _local.Ads.IsVideoReady())
            {
                _local.Ads.ShowVideo();
            }
        }

        // On the first entry no stats sync is scheduled here, so uploading starts only on a later
        // menu entry.
        if (!firstEntry)
        {
            _syncStatsTimer = vp_Timer.In(1f, SyncronizeStats);
        }

        if (noSave)
        {
            MessageManager.Instance.AddMessage("We use device identifiers to personalise your profile and ads.", "Info");
        }

        _procDepotTimer = vp_Timer.In(1f, OnProcessDepot);

        // The first offer check runs 5 to 10 seconds after Start.
        _offerTimer = vp_Timer.In(Random.Range(5f, 10f), OnOfferTimer);
    }

    private void Update()
    {
        // The first Update sets the target five frames ahead. The first sheet is then activated
        // exactly once, on that frame, with the black transition.
        if (_initFrame == -1)
            _initFrame = Time.frameCount + 5;

        if (!_initialized && _initFrame == Time.frameCount)
        {
            _initialized = true;
            SheetManager.ActivateSheet(_firstSheet, true);
        }

        // GetKey is true on every frame the key is held. Repeated back requests are refused by
        // ActivateSheet while a transition's finish handler is still attached.
        if (Input.GetKey(KeyCode.Escape))
        {
            if (SheetManager.ActiveSheet == WelcomeSheet)
            {
                WelcomeSheet.OnExitGame();
            }
            else
            {
                GTSMenuSheet sheet = SheetManager.ActiveSheet as GTSMenuSheet;
                if (sheet != null)
                {
                    if (sheet.PrevSheet != null)
                    {
                        sheet.OnPrevButton();
                    }
                }
            }            
        }

        // Purchases and refunds are handled only while online, at most one of each per frame.
        if (_local.Online)
        {
            Product purchase = _local.GetPurchase();
            if (purchase != null)
            {
                // The purchase is removed and the save written before the request is sent, so it
                // is not picked up again on the next frame.
                _local.RemovePurchase(purchase);
                _local.Save(_data);
                SendIAPServer(purchase, purchase.receipt);
            }

            Product refund = _local.GetRefund();
            if (refund != null)
            {
                MessageManager.Instance.AddMessage("'" + refund.metadata.localizedTitle + "' has been refunded!", "Info");
                // The refunded product is locked locally first. The /refundiap/ reply then
                // supplies the server's lists of items, vehicles and IAP ids.
                _data.LockLocalIap(refund.definition.id, _local);
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("id", _local.ActiveProfile.ID);
                dict.Add("iapid", refund.definition.id);
                _api.SendRequest("/refundiap/", dict, OnIAPRefundedCompleted, refund.definition.id);
            }
        }
    }

    private void SendIAPServer(Product item, string receipt)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("id", _local.ActiveProfile.ID);
        dict.Add("iapid", item.definition.id);
        dict.Add("store", 0);
        dict.Add("receipt", receipt);
        _api.SendRequest("/iap/", dict, OnIAPServerCompleted, item);
    }

    /// <summary>
    /// Applies the server's state after a refund. Items are replaced wholesale. Each listed vehicle
    /// is marked owned and gets its containers and mileage. The IAP list is cleared, then refilled
    /// from "iap" when that key is present. Vehicles not in the list are left as they are.
    /// </summary>
    private void OnIAPRefundedCompleted(APIResponse r)
    {
        if (r.IsResponseSuccess())
        {
            GTSMenuSheet sheet = SheetManager.ActiveSheet as GTSMenuSheet;
            bool itemsChanged = false;
            if (r.Dict.Contains("items"))
            {
                _local.ClearItems();
                IList iitems = r.Dict["items"] as IList;
                // Numeric values in the reply arrive as long and are narrowed to int.
                foreach (long itemID in iitems)
                {
                    _local.AddItem((int)itemID);
                }

                itemsChanged = _data.UpdateActiveItems();
            }
            if (r.Dict.Contains("vehicles"))
            {
                bool useCurrent = false;
                IList ivehicles = r.Dict["vehicles"] as IList;
                VehicleProperties refVP = null;
                // Each vehicle entry is read as [id, containers, mileage].
                foreach (IList iv in ivehicles)
                {
                    int vid =           (int)((long)iv[0]);
                    int containers =    (int)((long)iv[1]);
                    int mileage =       (int)((long)iv[2]);
                    VehicleProperties vp = _data.GetVehicle(vid);
                    if (vid == _local.VehicleID)
                    {
                        useCurrent = true;
                    }
                    vp.Owned = true;
                    vp.Containers = containers;
                    vp.Mileage = mileage;

                    if (refVP == null)
                    {
                        refVP = vp;
                    }
                }
                // If the current vehicle is not in the reply, the player switches to the first
                // listed vehicle and it is respawned. Otherwise, or when the list is empty, only
                // the properties are reset, and only if the active items changed.
                if (!useCurrent && refVP != null)
                {
                    _local.VehicleID = refVP.ID;
                    _local.Containers = refVP.Containers;
                    GarageSheet.SpawnVehicle(_local.VehicleID);
                }
                else
                {
                    if (itemsChanged)
                    {
                        GarageSheet.ResetProperties();
                    }
                }
            }

            _local.ClearIap();
            if (r.Dict.Contains("iap"))
            {
                IList iiap = r.Dict["iap"] as IList;
                foreach (string iapid in iiap)
                {
                    _local.AddIap(iapid);
                }
            }

            if (sheet)
            {
                sheet.OnBuyIAPCompleted(r);
            }
        }
        else
        {
            SheetManager.Notification.Add(r.Error);
        }
    }

    /// <summary>
    /// Confirms a purchase with the server. On success it unlocks the product locally, records the
    /// IAP id, takes funds from the reply, saves, and adds any granted items and vehicles. Unlike
    /// the refund path, items here are added on top of the existing ones rather than replaced.
    /// </summary>
    private void OnIAPServerCompleted(APIResponse r)
    {
        if (r.IsResponseSuccess())
        {
            Product item = r.Context as Product;
            string iapid = SSTools.GetDictString("iapid", r.Dict);
            if (item != null)
            {
                _data.UnlockLocalIap(item.definition.id, _local);
            }
            _local.AddIap(iapid);
            _local.Funds = SSTools.GetDictInt("funds", r.Dict);
            _local.Save(_data);
            // The store purchase is completed only for IAP ids that are not free.
            if (!_local.IsFreeIap(iapid))
            {
                IAPManager.Instance.CompletePurchase(item);
            }

            GTSMenuSheet sheet = SheetManager.ActiveSheet as GTSMenuSheet;
            if (r.Dict.Contains("items"))
            {
                IList iitems = r.Dict["items"] as IList;
                foreach (long itemID in iitems)
                {
                    _local.AddItem((int)itemID);
                }
            }
            if (r.Dict.Contains("vehicles"))
            {
                IList ivehicles = r.Dict["vehicles"] as IList;
                foreach (IList iv in ivehicles)
                {
                    int vid = (int)((long)iv[0]);
                    VehicleProperties vp = _data.GetVehicle(vid);
                    if (vp != null)
                    {
                        vp.Owned = true;
                    }
                }
            }

            SheetManager.Notification.Add("Thank you!\nPurchase Successful!");
            if (sheet)
            {
                sheet.UpdateFunds();
                sheet.OnBuyIAPCompleted(r);
            }
        }
        else
        {
            if (r.Error == "errIAPReceipt")
            {
            }
            else if (r.Error == "errFreeIAP")
            {
                MessageManager.Instance.AddMessage("Sorry, this free product promotion has ended.\n\nJalleRel Team", "Info");
                // Ends the free-product promotion locally by clearing the stored free IAP ids.
                _local.ClearFreeIap();
            }
            else if (r.Error == "errIAPUsed")
            {
                MessageManager.Instance.AddMessage("This purchase is used by another account!\nYou can retrieve your account from 'Company' menu. If it does not work please contact us at gtsinfo@jallerel.example!\n\nCTS Team", "Info");
            }
            else
            {
                MessageManager.Instance.AddMessage("Sorry, there has been a problem to receive your purchase. Don't worrie, make sure you are connected to Insternet & restart the game! For more info please write to ctsinfo@jallerel.example\n\nJalleRel Team", "Info");
            }
        }
    }

    /// <summary>
    /// Uploads one queued Stats batch to /stats/ together with the current stat serial. If the
    /// server does not yet hold a save, the full save is attached with a serial made from it, the
    /// profile's SaveKey and the API Offset. When there is no unique id, the player is offline or
    /// the queue is empty, it returns without rescheduling, so syncing stops for this scene.
    /// </summary>
    private void SyncronizeStats()
    {
        Profile prof = _local.ActiveProfile;
        if (string.IsNullOrEmpty(prof.UniqueId ))
        {
            return;
        }
        if (!_local.Online)
        {
            return;
        }
        Stats s = prof.GetNextStats();
        if (s != null)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("id", prof.ID);
            dict.Add("serial", prof.StatSerial);
            dict.Add("stats", s.StatDict);
            if (!_local.ServerSaved)
            {
                string save = _local.GetSaveForServer(_data);
                dict.Add("save", save);
                dict.Add("ss", LocalPlayer.GetSaveSerial(save, _local.ActiveProfile.SaveKey, _api.Offset));
            }
            // The lambda captures prof and s, so the callback removes exactly the batch that was
            // sent.
            _api.SendRequest("/stats/", dict, (APIResponse r) => { SyncStatsCallback(r, prof, s); }, null);
        }
    }

    /// <summary>
    /// On success it stores the new serial, drops the batch, marks the server save as done and
    /// schedules the next upload in one second, so batches go out one per second until the queue is
    /// empty. On any error the batch is still dropped, but no further upload is scheduled.
    /// </summary>
    private void SyncStatsCallback(APIResponse r, Profile pro, Stats s)
    {
        if (r.IsResponseSuccess())
        {
            pro.StatSerial = SSTools.GetDictInt("serial", r.Dict);
            pro.RemoveStats(s);
            _local.ServerSaved = true;
            _local.Save(_data);
            _syncStatsTimer = vp_Timer.In(1f, SyncronizeStats);
        }
        else if (r.Error == "errSerial" || r.Error == "errNoVehicle")
        {
            _local.ServerSaved = true;
            pro.RemoveStats(s);
            _local.Save(_data);
        }
        else
        {
            pro.RemoveStats(s);
            _local.Save(_data);
        }
    }

    private void OnProcessDepot()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        // The request is sent with an empty body.
        _api.SendRequest("/process/", dict, OnProcessResponse);
    }

    /// <summary>
    /// Shows the depot amount and brings funds up to date. Grapples animate while the amount is
    /// positive. Polling repeats every 1 second while there is garbage and every 2 seconds
    /// otherwise. A failed reply schedules nothing, which ends polling.
    /// </summary>
    void OnProcessResponse(APIResponse r)
    {
        if (r.IsResponseSuccess())
        {
            int funds = SSTools.GetDictInt("funds", r.Dict);
            int amount = SSTools.GetDictInt("amount", r.Dict);
            _garbageAmount = amount;

            AmountDisplay.Number = amount;
            FundsDisplay.Number = _local.Funds;
            if (funds != _local.Funds)
            {
                _local.Funds = funds;
                GTSMenuSheet sheet = SheetManager.ActiveSheet as GTSMenuSheet;
                if (sheet)
                {
                    sheet.UpdateFunds();
                }
            }
            DepConf.AnimateGrapples(amount > 0);
            _procDepotTimer = vp_Timer.In(amount > 0 ? 1f : 2f, OnProcessDepot);
        }
    }

    public void OnOfferBtn()
    {
        Tag tag = UIButton.current.GetComponent<Tag>();
        // The offer type comes from the Tag on the clicked button. The reward shown is AdValue
        // scaled by the bonus; for example, 100 with a Bonus of 0.25 gives 125.
        Offer.Show(tag.IntValue, Mathf.RoundToInt(_local.AdValue * (1.0f + _local.Bonus)), OnOfferOk, OnOfferCancel);
    }

    private void OnOfferOk(object args)
    {
        int type = (int)args;
        // The offer timer is cancelled so it does not hide or replace the button during the ad;
        // OnOfferReceived starts it again.
        if (_offerTimer != null)
        {
            _offerTimer.Cancel();
        }
        // type is captured in the lambda so it is still known when the ad completes.
        _local.Ads.ShowRewardedVideo(() => { OnOfferAdCompleted(type); });
    }

    private void OnOfferAdCompleted(int type)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("id", _local.ActiveProfile.ID);
        dict.Add("type", type);
        _api.SendRequest("/offer/", dict, OnOfferReceived);
    }

    private void OnOfferReceived(APIResponse r)
    {
        if (r.IsResponseSuccess())
        {
            int funds = SSTools.GetDictInt("funds", r.Dict);
            int type = SSTools.GetDictInt("type", r.Dict);
            // Offer type 3 washes the current vehicle and records the "washed" achievement
            // progress.
            if (type == 3)
            {
                GarageSheet.WashVehicle();
                AchievementManager.Instance.SetProgress("washed", true);
            }
            if (funds != _local.Funds)
            {
                _local.Funds = funds;
                GTSMenuSheet sheet = SheetManager.ActiveSheet as GTSMenuSheet;
                if (sheet)
                {
                    sheet.UpdateFunds();
                }
            }
            _local.Save(_data);

            // A timer run may have cleared the offer button first.
            if (_currentOffer != null)
            {
                _currentOffer.gameObject.SetActive(false);
                _currentOffer = null;
            }
            // After a reward, the next offer waits 50 to 120 seconds.
            _offerTimer = vp_Timer.In(UnityEngine.Random.Range(50f, 120f), OnOfferTimer);

        }
    }

    private void OnOfferCancel()
    {
    }

    /// <summary>
    /// Toggles the offer button. If one is showing, it hides it and checks again in 20 to 40
    /// seconds. Otherwise it checks again in 15 to 30 seconds and, when a rewarded video is ready,
    /// shows one button picked from a weighted list. For example, with garbage at 1500 and Dirt at
    /// 0.15 the list is [0,0,1,1,2,2], so each type has a one-in-three chance.
    /// </summary>
    private void OnOfferTimer()
    {
        if (_currentOffer != null)
        {
            _offerTimer = vp_Timer.In(Random.Range(20f, 40f), OnOfferTimer);
            _currentOffer.gameObject.SetActive(false);
            _currentOffer = null;
            return;
        }
        _offerTimer = vp_Timer.In(Random.Range(15f, 30f), OnOfferTimer);
        if (_local.Ads.IsRewardedVideoReady())
        {
            List<int> types = new List<int>();
            types.Add(0);
            types.Add(0);
            if (_garbageAmount > 1100)
            {
                types.Add(1);
                types.Add(1);
            }
            VehicleProperties vp = _data.GetVehicle(_local.VehicleID);
            // Lower dirt adds more entries: below 0.4 adds one, below 0.2 two, and below 0.1
            // three.
            if (vp.Dirt < 0.4f)
            {
                types.Add(2);
                if (vp.Dirt < 0.2f)
                {
                    types.Add(2);
                }
                if (vp.Dirt < 0.1f)
                {
                    types.Add(2);
                }
            }

            // Random.Range with int arguments excludes the maximum, so any list entry can be
            // picked. The picked value is used directly as an index into OfferBtns, so the array
            // needs at least three buttons.
            int next = types[Random.Range(0, types.Count)];
            for (int i = 0; i < OfferBtns.Length; i++)
            {
                OfferBtns[i].gameObject.SetActive(i == next);
            }
            _currentOffer = OfferBtns[next];
            TweenScale ts = _currentOffer.GetComponent<TweenScale>();
            if (ts)
            {
                ts.ResetToBeginning();
                ts.PlayForward();
            }
        }
    }

    /// <summary>
    /// Cancels the timers so their callbacks do not run after this manager is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        SheetManager.Notification.CancelActiveMessage();

        if (_syncStatsTimer != null)
        {
            _syncStatsTimer.Cancel();
            _syncStatsTimer = null;
        }
        if (_procDepotTimer != null)
        {
            _procDepotTimer.Cancel();
            _procDepotTimer = null;
        }
        if (_offerTimer != null)
        {
            _offerTimer.Cancel();
            _offerTimer = null;
        }
    }

    private void OnApplicationPause(bool pauseState)
    {
        // _local is set only in Start, so a pause before Start is ignored.
        if (_local != null)
        {
            _local.Ads.OnPause(pauseState);
        }
    }
}
