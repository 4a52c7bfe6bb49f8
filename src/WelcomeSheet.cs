/*
 * Drives the main menu screen. On the first fade-in it registers the local profile with the server
 * if needed, then sends an introduction request. The reply fills the local player with funds,
 * jobs, fuel price, owned items, vehicles and purchases, and feeds achievement progress. Each
 * button opens a sub-sheet through the menu manager and plays its camera path only when the
 * manager accepts the switch. Starting the game first uploads the save when a snapshot comparison
 * shows it changed. Fuel is bought through a popup whose callbacks post a request and apply the
 * returned amount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SSToolsNative;

public class WelcomeSheet : GTSMenuSheet
{
	/// <summary>
	/// Static, so it is shared by all instances and kept for the life of the process. The one-time
	/// setup in OnFadeInStarted therefore runs only once, even if the sheet is created again.
	/// </summary>
	public static bool gbFirstTime = true;

	public DepotConfigurator DepConf;
	public UILabel FuelLevel;
	public UIButton FuelBtn;
	public UISprite FuelFace;
	public MenuSheet ProfileSheet;
	public CameraPathAnimator ProfileAnim;
	public MenuSheet OptionsSheet;
	public CameraPathAnimator OptionsAnim;
	public MenuSheet ShopSheet;
	public CameraPathAnimator ShopAnim;
	public GarageSheet Garage;
	public CameraPathAnimator GarageAnim;
	public DepotSheet Depot;
	public CameraPathAnimator DepotAnim;
	public MenuSheet ChallengeSheet;
	public CameraPathAnimator ChallengeAnim;
	public TweenColor ChallengeTween;
	public MenuSheet Loadlevel;
	public ExitGameSheet ExitGame;
	public AudioClip StartEngine;
	public BuyFuelUI BuyFuel;
	public MessageUI Message;
	public RateUI Rate;
	public ControlsSheet Controls;
	public UIButton AchievementsBtn;
	public UIButton BonusBtn;
	public UILabel BonusValue;
	public MenuSheet Bonus;
	public UILabel Version;

	/// <summary>
	/// Set when any introduce reply arrives, whether it succeeded or failed. OnStartGame uses it to
	/// tell "still connecting" apart from "offline".
	/// </summary>
	private bool _introDone = false;
	/// <summary>
	/// Snapshot of the server save string. Later fade-ins compare against it to clear ServerSaved
	/// when the data changed, which makes OnStartGame upload again.
	/// </summary>
	private string _saveState;

	public override void ActivateSheet()
	{
		base.ActivateSheet();

		// UpdateFuelUI returns early on a null vehicle, so if GetVehicle yields null the gauge
		// keeps its previous state.
		UpdateFuelUI(_data.GetVehicle(_local.VehicleID));
		Version.text = Globals.VERSION;
		AchievementsBtn.gameObject.SetActive(_local.Services);
	}

	public override void OnFadeInStarted()
	{
		if (gbFirstTime)
		{
			// Cleared before any request is sent, so a later fade-in takes the else branch even
			// while the first replies are still pending.
			gbFirstTime = false;
			AchievementManager.Instance.Initialize(_local.Services);
			// The returned count is scaled by 0.05. A result of 2 gives a Bonus of 0.1, which the
			// label below shows as +10%.
			_local.Bonus = StaticInterop.AppsInstalled(new string[]{"com.jallerel.cts", "com.jallerel.eas", "com.jallerel.pts", "com.jallerel.fes"}) * 0.05f;

			// Baseline snapshot, taken before any server reply has changed local data.
			_saveState = _local.GetSaveForServer(_data);
			// An unsaved profile is registered first, and SaveProfileCallback then calls Introduce
			// itself. Both branches therefore end in exactly one introduce request.
			if (!_local.ActiveProfile.Saved)
			{
				SaveProfile(_local.ActiveProfile);
			}
			else
			{
				Introduce();
			}
		}
		else
		{
			// On return from a sub-sheet, an offline player retries the introduction, while an
			// online player only has the depot refreshed from the current mods.
			if (!_local.Online)
			{
				Introduce();
			}
			else
			{
				DepConf.SetProperties(_data.DepotMods);
			}

			// Only after a completed upload is the fresh snapshot compared. If it differs, the
			// flag is cleared so the next OnStartGame sends the save again.
			if (_local.ServerSaved)
			{
				string newState = _local.GetSaveForServer(_data);
				if (newState != _saveState)
				{
					_local.ServerSaved = false;
					_saveState = newState;
				}
			}
		}

		// Example: a Bonus of 0.15 gives RoundToInt(15), shown as "+15%".
		BonusValue.text = "+" + Mathf.RoundToInt(_local.Bonus * 100) + "%";
		DepConf.SetSoundVolume(_local.SoundFxVolume / 2);
	}

	public override void OnFadeInCompleted()
	{
		_local.Ads.Initialize();
	}

	/// <summary>
	/// On success it saves or introduces the profile the same way OnFadeInStarted does, then shows
	/// each line of a string payload as its own notification. HTTP errors get a modal message; any
	/// other error text becomes a notification.
	/// </summary>
	private void OnInfoCompleted(APIResponse r)
	{
		if (r.IsResponseSuccess())
		{
			if (!_local.ActiveProfile.Saved)
			{
				SaveProfile(_local.ActiveProfile);
			}
			else
			{
				Introduce();
			}

			string msg = r.Data as string;
			if (!string.IsNullOrEmpty(msg))
			{
				// "a\nb" yields two notifications. A trailing newline adds an empty final line,
				// which is also posted.
				string[] lines = msg.Split(new char[]{'\n'});
				foreach (string l in lines)
				{
					_manager.Notification.Add(l, true);
				}
			}
			else
			{
				
			}
		}
		else if (r.Error == "HTTP Error")
		{
			MessageManager.Instance.AddMessage("Connection to server failed!\nCheck your Internet connection, or try again later,\n\nJalleRel Team");
		}
		else
		{
			_manager.Notification.Add(r.Error, true);
		}
	}

	public void OnProfileChange()
	{
		// ActivateSheet receives the animation duration and returns whether the switch was
		// accepted. The camera path plays only in that case, and the other sheet buttons follow
		// the same pattern.
		if (_manager.ActivateSheet(ProfileSheet, false, ProfileAnim.animationDuration))
		{
			ProfileAnim.PlayForward();
		}
	}

	public void OnOptions()
	{
		if (_manager.ActivateSheet(OptionsSheet, false, OptionsAnim.animationDuration))
		{
			OptionsAnim.PlayForward();
		}
	}

	public void OnShop()
	{
		// The shop is never opened while the billing service is not ready; the player only gets a
		// notification.
		if (!Globals.BillerReady)
		{
			_manager.Notification.Add("Shop not ready, try again later!", true);
			return;
		}

		if (_manager.ActivateSheet(ShopSheet, false, ShopAnim.animationDuration))
		{
			// Unlike the other sheets, the shop path is rewound to its start first, so it always
			// plays from the beginning.
			ShopAnim.Seek(0);
			ShopAnim.PlayForward();
		}
	}

	public void OnGarage()
	{
		if (_manager.ActivateSheet(Garage, false, GarageAnim.animationDuration))
		{
			GarageAnim.PlayForward();
			// Snapshot taken on entering the garage, so any change made there shows up as a
			// different state on the next fade-in.
			_saveState = _local.GetSaveForServer(_data);
		}
	}

	public void OnDepot()
	{
		if (_manager.ActivateSheet(Depot, false, DepotAnim.animationDuration))
		{
			DepotAnim.PlayForward();
			_saveState = _local.GetSaveForServer(_data);
		}
	}

	public void OnChallenge()
	{
		if (_manager.ActivateSheet(ChallengeSheet, false, ChallengeAnim.animationDuration))
		{
			ChallengeAnim.PlayForward();
		}
	}

	public void OnStartGame()
	{
		// Play needs a server connection. The message depends on whether an introduce reply has
		// arrived yet.
		if (!_local.Online)
		{
			if (!_introDone)
			{
				MessageManager.Instance.AddMessage("Connecting to server.\nPlease wait...");
			}
			else
			{
				MessageManager.Instance.AddMessage("You need internet connection to play!");
			}

			return;
		}

		// A negative VehicleID means no vehicle is selected.
		if (_local.VehicleID < 0)
		{
			_manager.Notification.Add("Please select a vehicle!", true);
			return;
		}

		// The flag is set before the request, and the request has a null callback, so a failed
		// upload is not detected here. Another upload happens only after the snapshot changes
		// again. "ss" is derived from the save, the profile's save key and the API offset.
		if (!_local.ServerSaved)
		{
			_local.ServerSaved = true;
			string save = _local.GetSaveForServer(_data);
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("save", save);
			dict.Add("ss", LocalPlayer.GetSaveSerial(save, _local.ActiveProfile.SaveKey, _api.Offset));
			dict.Add("id", _local.ActiveProfile.ID);
			_api.SendRequest("/putsave/", dict, null);
		}

		// With a Containers count of zero, the controls sheet is shown instead of loading the
		// world.
		if (_local.Containers == 0)
		{
			_manager.ActivateSheet(Controls, true, 0.0f);
		}
		else
		{
			NGUITools.PlaySound(StartEngine, 0.5f);
			Globals.NextLevelName = "IW_World";
			_manager.ActivateSheet(Loadlevel, false, 0);
		}
	}

	public void OnExitGame()
	{
		if (_manager.ActivateSheet(ExitGame, false, 0))
		{

		}
	}

	public void OnAchievements()
	{
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// Sends profile identity, device, world and platform. IntroduceCallback applies the reply.
	/// </summary>
	private void Introduce()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("id", _local.ActiveProfile.ID);
		dict.Add("uniqueid", _local.ActiveProfile.UniqueId);
		dict.Add("device", _local.DeviceID);
		dict.Add("description", SSTools.GetDeviceDescription());
		dict.Add("worldid", Globals.WorldId);
		dict.Add("platform", Platform.Android);

		_api.ResetDux();
		_api.SendRequest("/introduce/", dict, IntroduceCallback);
	}

	/// <summary>
	/// Applies the server's view of the player. On success it loads economy values, time of day,
	/// items, vehicles and purchases, then refreshes the UI and achievements. Identity errors reset
	/// the profile and re-register it through SaveProfile, which leads back to Introduce.
	/// </summary>
	private void IntroduceCallback(APIResponse r)
	{
		_introDone = true;

		if (r.IsResponseSuccess())
		{
			_local.Funds = SSTools.GetDictInt("funds", r.Dict);
			_local.Containers = SSTools.GetDictInt("jobs", r.Dict);
			_local.FuelPrice = SSTools.GetDictFloat("fuelprice", r.Dict);
			_local.AdValue = SSTools.GetDictInt("advalue", r.Dict);
			_local.Token = SSTools.GetDictString("token", r.Dict);

			_local.ActiveProfile.StatSerial = SSTools.GetDictInt("statserial", r.Dict);
			_local.ActiveProfile.Secure = SSTools.GetDictBool("secure", r.Dict);

			_local.TimeOfDay = SSTools.GetDictFloat("timeofday", r.Dict);
			_local.DayLength = SSTools.GetDictInt("daylength", r.Dict);
			// Pairs the server TimeOfDay with the realtime clock at the moment this reply is
			// handled.
			_local.TimeStart = Time.realtimeSinceStartup;

			string sersave = SSTools.GetDictString("savekey", r.Dict);
			// A save key that differs from the local one triggers a fetch of the server save game.
			if (sersave != _local.ActiveProfile.SaveKey)
			{
				CheckServerSaveGame();
			}

			bool itemsChanged = false;
			if (r.Dict.Contains("items"))
			{
				// The server list replaces local items entirely. Each entry must be a boxed long,
				// or the unbox cast throws.
				_local.ClearItems();
				IList itemList = r.Dict["items"] as IList;
				foreach (object o in itemList)
				{
					int id = (int)(long)o;
					_local.AddItem(id);
				}
				// The result decides below whether the garage has to be refreshed.
				itemsChanged = _data.UpdateActiveItems();
			}

			if (r.Dict.Contains("vehicles"))
			{
				bool hasActiveVehicle = false;
				IList vehicles = r.Dict["vehicles"] as IList;
				VehicleProperties firstVehicle = null;
				foreach (object o in vehicles)
				{
					// Each vehicle entry is a list of [id, containers, mileage, garbage]. Listed
					// vehicles are marked owned; vehicles missing from the list are not changed.
					IList v = o as IList;
					int id = (int)(long)v[0];
					int cntrs = (int)(long)v[1];
					int mileage = (int)(long)v[2];
					int garbage = (int)(long)v[3];
					VehicleProperties vp = _data.GetVehicle(id);
					if (id == _local.VehicleID)
					{
						hasActiveVehicle = true;
					}
					
					vp.Owned = true;
					vp.Containers = cntrs;
					vp.Mileage = mileage;
					vp.Garbage = garbage;

					if (firstVehicle == null)
						firstVehicle = vp;
				}

				// If the selected vehicle is not among those returned, the first listed one is
				// selected, spawned and saved. Otherwise, if items changed, only the garage
				// properties are reset and saved.
				if (!hasActiveVehicle && firstVehicle != null)
				{
					_local.VehicleID = firstVehicle.ID;
					Garage.SpawnVehicle(_local.VehicleID);
					_local.Save(_data);
				}
				else if (itemsChanged)
				{
					Garage.ResetProperties();
					_local.Save(_data);
				}
			}

			// The purchase lists are cleared even when their key is absent, so a missing key means
			// none are owned.
			_local.ClearIap();
			if (r.Dict.Contains("iap"))
			{
				IList iap = r.Dict["iap"] as IList;
				foreach (string s in iap)
				{
					_local.AddIap(s);
				}
			}
			
			_local.ClearFreeIap();
			if (r.Dict.Contains("freeiap"))
			{
				IList iap = r.Dict["freeiap"] as IList;
				foreach (string s in iap)
				{
					_local.AddFreeIap(s);
				}
			}

			// A present "info" key shows its lines, or nothing if it is empty. The generic
			// "Connected" notice appears only when the key is absent.
			if (r.Dict.Contains("info"))
			{
				string msg = SSTools.GetDictString("info", r.Dict);
				if (!string.IsNullOrEmpty(msg))
				{
					string[] lines = msg.Split(new char[]{'\n'});
					foreach (string l in lines)
					{
						_manager.Notification.Add(l, true);
					}
				}
			}
			else
			{
				_manager.Notification.Add("Connected to server!", true);
			}

			if (r.Dict.Contains("challenge"))
			{
				ChallengeTween.enabled = true;
			}

			if (r.Dict.Contains("refund"))
			{
				int refund = SSTools.GetDictInt("refund", r.Dict);
				MessageManager.Instance.AddMessage("Old engine upgrades are refunded - $" + refund);
			}

			DepConf.SetProperties(_data.DepotMods);
			UpdateFunds();
			UpdateFuelUI(_data.GetVehicle(_local.VehicleID));

			// The rate prompt appears once Containers reaches 5 and the game has not been rated.
			// Declining also marks it rated and saves.
			if (!_local.Rated && _local.Containers >= 5)
			{
				Rate.Show(_local.AdValue, OnRateOk, () => { _local.Rated = true; _local.Save(_data); });
			}

			AchievementManager.Instance.SetProgress("containers", _local.Containers);
			// Counts how many of six item IDs are owned, for the "fans" progress.
			int items = 0;
			if (_local.IsItem(543))
				++items;
			if (_local.IsItem(544))
				++items;
			if (_local.IsItem(545))
				++items;
			if (_local.IsItem(546))
				++items;
			if (_local.IsItem(547))
				++items;
			if (_local.IsItem(548))
				++items;
			AchievementManager.Instance.SetProgress("fans", items);

			if (_local.IsItem(542))
				AchievementManager.Instance.SetProgress("second_furnace", true);

			int numHyd = 0;
			int numUp = 0;
			int distance = 0;
			// Hydraulics and upgrades report the highest count on any single vehicle, not the
			// total. For example, vehicles with 2 and 3 owned hydraulics report 3. Mileage, by
			// contrast, is summed.
			for (int it = 0; it < _data.Vehicles.Length; ++it)
			{
				VehicleProperties vp = _data.Vehicles[it];


				HydraulicsProperties[] hps = vp.Hydraulics;
				int activeHps = 0;
				for (int it1 = 0; it1 < hps.Length; ++it1)
				{
					if (hps[it1].Owned)
						++activeHps;
				}

				if (activeHps > numHyd)
					numHyd = activeHps;

				UpgradeProperties[] ups = vp.Upgrades;
				int activeUps = 0;
				for (int it1 = 0; it1 < ups.Length; ++it1)
				{
					if (ups[it1].Owned)
						++activeUps;
				}

				if (activeUps > numUp)
					numUp = activeUps;

				if (vp.ID == 6 && vp.Owned)
					AchievementManager.Instance.SetProgress("gazoon", true);

				distance += vp.Mileage;
			}

			if (numHyd > 0)
				AchievementManager.Instance.SetProgress("hydraulics", numHyd);

			if  (numUp > 0)
				AchievementManager.Instance.SetProgress("upgrades", numUp);

			bool sideloaders = _local.IsItem(1293) ||
				_local.IsItem(1294) ||
				_local.IsItem(1295) ||
				_local.IsItem(1296) ||
				_local.IsItem(1297) ||
				_local.IsItem(1298) ||
				_local.IsItem(1299) ||
				_local.IsItem(1300);

			if (sideloaders)
				AchievementManager.Instance.SetProgress("sideloader", true);

			// Integer division: a total of 2500 reports 2.
			if (distance > 0)
				AchievementManager.Instance.SetProgress("distance", distance / 1000);
		}
		else if (r.Error == "errNoAccess")
		{
			// The identity is cleared and re-registered. SaveProfile omits name and id when ID is
			// -1, and its callback calls Introduce again.
			_manager.Notification.Add("Profile authentication failed, damaged local save!", true);
			_local.ActiveProfile.ID = -1;
			_local.ActiveProfile.UniqueId = null;
			_local.ActiveProfile.Name = null;
			SaveProfile(_local.ActiveProfile);
		}
		else if (r.Error == "errNoProfile")
		{
			_manager.Notification.Add("Profile does not exist!", true);
			_local.ActiveProfile.ID = -1;
			_local.ActiveProfile.UniqueId = null;
			_local.ActiveProfile.Name = null;
			SaveProfile(_local.ActiveProfile);
		}
		else if (r.Error == "errNoAccess")
		{
			_manager.Notification.Add("No access to this profile!", true);
			_local.ActiveProfile.ID = -1;
			_local.ActiveProfile.UniqueId = null;
			_local.ActiveProfile.Name = null;
			SaveProfile(_local.ActiveProfile);
		}
		else if (r.Error == "HTTP Error")
		{
			MessageManager.Instance.AddMessage("Connection to server failed!\nCheck your Internet connection, or try again later,\n\nJalleRel Team");
		}
		else
		{
			_manager.Notification.Add("Unable to authenticate profile!", true);
		}
	}

	/// <summary>
	/// uniqueid is sent only when non-empty, and name and id only when ID is zero or more.
	/// </summary>
	private void SaveProfile(Profile pro)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();

		if (!string.IsNullOrEmpty(pro.UniqueId))
		{
			dict.Add("uniqueid", pro.UniqueId);
		}
		dict.Add("description", SSTools.GetDeviceDescription());
		dict.Add("device", _local.DeviceID);

		if (pro.ID >= 0)
		{
			dict.Add("name", pro.Name);
			dict.Add("id", pro.ID);
		}

		_api.SendRequest("/save/", dict, SaveProfileCallback);
	}

	/// <summary>
	/// Success stores the returned identity and save key. The three named errors adopt the identity
	/// the server returned and mark the profile saved, but leave SaveKey as it was. Every outcome,
	/// including an unknown error, ends by calling Introduce.
	/// </summary>
	private void SaveProfileCallback(APIResponse r)
	{
		if (r.IsResponseSuccess())
		{
			_local.ActiveProfile.Saved = true;
			_local.ActiveProfile.ID = SSTools.GetDictInt("id", r.Dict);
			_local.ActiveProfile.Name = r.Dict["name"] as string;
			_local.ActiveProfile.UniqueId = r.Dict["uniqueid"] as string;
			_local.ActiveProfile.SaveKey = SSTools.GetDictString("savekey", r.Dict);

			_local.Save(_data);

			_manager.Notification.Add("Saved", false);
		}
		else if (r.Error == "errNameNotAvailable")
		{
			_manager.Notification.Add("Sorry '" + _local.ActiveProfile.Name + "' is taken!", false);
			_local.ActiveProfile.ID = SSTools.GetDictInt("id", r.Dict);
			_local.ActiveProfile.Name = r.Dict["name"] as string;
			_local.ActiveProfile.UniqueId = r.Dict["uniqueid"] as string;
			_local.ActiveProfile.Saved = true;

			_local.Save(_data);
		}
		else if (r.Error == "errNoAccess")
		{
			_manager.Notification.Add("Profile not available!", true);
			_local.ActiveProfile.ID = SSTools.GetDictInt("id", r.Dict);
			_local.ActiveProfile.Name = r.Dict["name"] as string;
			_local.ActiveProfile.UniqueId = r.Dict["uniqueid"] as string;
			_local.ActiveProfile.Saved = true;

			_local.Save(_data);
		}
		else if (r.Error == "errNoPassword")
		{
			_manager.Notification.Add("Enter password for profile!", true);
			_local.ActiveProfile.ID = SSTools.GetDictInt("id", r.Dict);
			_local.ActiveProfile.Name = r.Dict["name"] as string;
			_local.ActiveProfile.UniqueId = r.Dict["uniqueid"] as string;
			_local.ActiveProfile.Saved = true;

			_local.Save(_data);
		}
		else
		{
			_manager.Notification.Add(r.Error, true);
		}

		Introduce();
	}

	private void CheckServerSaveGame()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("id", _local.ActiveProfile.ID);
		dict.Add("device", _local.DeviceID);
		dict.Add("savekey", _local.ActiveProfile.SaveKey);

		_api.SendRequest("/getsave/", dict, GetSaveCallback);
	}

	/// <summary>
	/// On success SaveKey is updated even when no save payload comes back. A non-empty "save" is
	/// loaded; if LoadServerSave reports success, the data is stored locally and the selected
	/// vehicle is spawned again.
	/// </summary>
	private void GetSaveCallback(APIResponse r)
	{
		if (r.IsResponseSuccess())
		{
			_local.ActiveProfile.SaveKey = SSTools.GetDictString("savekey", r.Dict);
			int flags = SSTools.GetDictInt("flags", r.Dict);

			if (r.Dict.Contains("save") && !string.IsNullOrEmpty(r.Dict["save"] as string))
			{
				if (_local.LoadServerSave(r.Dict, _data, _api.Offset))
				{
					_local.Save(_data);
					_manager.Notification.Add("Server save game loaded!");

					Garage.SpawnVehicle(_local.VehicleID);
				}
				else
				{
					_manager.Notification.Add("Unable to load server save game!");
				}
			}
		}
		else if (r.Error == "errNoAccess")
		{
			_manager.Notification.Add("Unable to access server save game", true);
		}
	}

	/// <summary>
	/// Percent is rounded and capped at 100. Colour bands are: 50 and up dark green, 30–49 yellow,
	/// 15–29 orange, below 15 red. Example: fuel 12 of capacity 40 gives 30%, yellow, with a fill
	/// of 0.3.
	/// </summary>
	private void UpdateFuelUI(VehicleProperties vp)
	{
		if (vp == null)
			return;

		int fuelPerc = Mathf.RoundToInt(vp.Fuel * 100 / vp.GetTankCapacity());
		if (fuelPerc > 100)
			fuelPerc = 100;

		FuelLevel.text = fuelPerc.ToString() + "%";
		if (fuelPerc >= 50)
		{
			FuelLevel.color = SSTools.darkgreen;
			FuelFace.color = SSTools.darkgreen;
		}
		else if (fuelPerc >= 30)
		{
			FuelLevel.color = Color.yellow;
			FuelFace.color = Color.yellow;
		}
		else if (fuelPerc >= 15)
		{
			FuelLevel.color = SSTools.orange;
			FuelFace.color = SSTools.orange;
		}
		else
		{
			FuelLevel.color = Color.red;
			FuelFace.color = Color.red;
		}

		FuelFace.fillAmount = vp.Fuel / vp.GetTankCapacity();
	}

	public void OnBuyFuel()
	{
		VehicleProperties vp = _data.GetVehicle(_local.VehicleID);
		// Whether a rewarded video is ready is passed in, along with separate callbacks for buying
		// with money, buying via an ad, and cancelling.
		BuyFuel.Show(vp.GetTankCapacity(), vp.Fuel, _local.FuelPrice, _local.AdValue, _local.Ads.IsRewardedVideoReady(), OnBuyFuelCallback, OnAdFuelCallback, OnCancelFuelCallback);
	}

	/// <summary>
	/// funds true pays with money, while false marks the fuel as an ad reward.
	/// </summary>
	private void DoBuyFuel(bool funds, int amount)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("id", _local.ActiveProfile.ID);
		dict.Add("vehicleid", _local.VehicleID);
		dict.Add("funds", funds);
		dict.Add("amount", amount);

		_api.SendRequest("/buyfuel/", dict, OnBuyFuelComplete);
	}

	private void OnBuyFuelCallback(object args)
	{
		// The popup must pass a boxed int, or this cast throws.
		DoBuyFuel(true, (int)args);
	}

	private void OnAdFuelCallback(object args)
	{
		// The fuel request is sent only from the video's completion callback.
		_local.Ads.ShowRewardedVideo(() => { DoBuyFuel(false, (int)args); });
	}

	private void OnCancelFuelCallback()
	{

	}

	private void OnBuyFuelComplete(APIResponse r)
	{
		if (r.IsResponseSuccess())
		{
			_local.Funds = SSTools.GetDictInt("funds", r.Dict);
			int amount = SSTools.GetDictInt("amount", r.Dict);
			VehicleProperties vp = _data.GetVehicle(_local.VehicleID);
			// The amount comes back in thousandths: 2500 adds 2.5 to Fuel.
			vp.Fuel += amount / 1000.0f;

			_manager.Notification.Add("Fuel added!", true);
			UpdateFuelUI(vp);
			UpdateFunds();
			_local.Save(_data);
		}
		else if (r.Error == "errNoProfile" || r.Error == "errNoProfileLoaded")
		{
			_manager.Notification.Add("Profile error, please restart the game!", true);
		}
		else if (r.Error == "errNoFunds")  
		{
			_manager.Notification.Add("Not enough money!", true);
		}
		else
		{
			_manager.Notification.Add(r.Error, true);
		}
	}

	/// <summary>
	/// On success it opens the store page, takes the new funds from the reply and marks the game
	/// rated. errRated also marks it rated, so the prompt does not return.
	/// </summary>
	private void OnRateOk()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("id", _local.ActiveProfile.ID);
		dict.Add("token", _local.Token);

		_api.SendRequest("/rate/", dict, r =>
		{
			if (r.IsResponseSuccess())
			{
				StaticInterop.CallShowDetailStorePage();

				_local.Funds = SSTools.GetDictInt("funds", r.Dict);
				UpdateFunds();

				_local.Rated = true;
				_local.Save(_data);
			}
			else if (r.Error == "errRated")
			{
				_local.Rated = true;
				_local.Save(_data);
			}
			else
			{
				_manager.Notification.Add(r.Error, true);
			}
		});
	}

	public void OnFacebook()
	{
		StaticInterop.CallOpenFacebookProfile();
	}

	public void OnBonus()
	{
		_manager.ActivateSheet(Bonus, true, 2);
	}
}
