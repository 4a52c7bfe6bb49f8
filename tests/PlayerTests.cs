/*
 * Checks LocalPlayer's save and load, item ownership, upgrade sums and signed server saves against
 * a small _GameData_ tree built by hand. The constructor runs before each test: it gives player
 * prefs a new file, resets the engine, achievements, items, purchases and stats, then builds the
 * data. Each test then changes the player or the last vehicle, saves or loads through _local, and
 * asserts what came back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class PlayerTests
{
	GameDataProperties _data;
	VehicleProperties _truck;
	/// <summary>
	/// This is set by the field initializer, so it runs before the constructor body and its
	/// Engine.Reset; every test then works through this reference.
	/// </summary>
	LocalPlayer _local = LocalPlayer.Instance();

	public PlayerTests()
	{
		// The file name is a fresh Guid, so no test finds a save written by another, as
		// NoSaveOrADamagedOneDoesNotLoad needs.
		System.Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".json"));
		Engine.Reset();
		AchievementManager.Instance.Clear();
		_local.Services = false;
		_local.ClearItems();
		_local.ClearIap();
		// GetNextStats gives null once no stats are left, which ends the loop.
		while (_local.ActiveProfile.GetNextStats() != null)
			_local.ActiveProfile.RemoveStats(_local.ActiveProfile.GetNextStats());
		BuildGameData();
	}

	/// <summary>
	/// A _GameData_ as the menu holds it: the offline server, the plant, and two vehicles, the
	/// second with a paint, an upgrade adding torque, tank and gears, and hydraulics.
	/// </summary>
	void BuildGameData()
	{
		GameObject root = new GameObject("_GameData_");
		// The loop builds vehicles 0 and 1 and leaves _truck on the last, ID 1, which is the one
		// the paints and the upgrade hang under.
		for (int id = 0; id < 2; id++)
		{
			GameObject go = new GameObject("Vehicle" + id);
			go.transform.parent = root.transform;
			VehicleProperties vp = go.AddComponent<VehicleProperties>();
			vp.ID = id;
			vp.Engine = go.AddComponent<EngineProperties>();
			vp.Engine.Tank = 300;
			vp.Engine.Gears = new float[] { -5f, 0f, 6f, 3f, 1.5f };
			vp.Engine.TorqueCurve = new TorqueCurveData[] { new TorqueCurveData { rpm = 1000, torque = 1000 }, new TorqueCurveData { rpm = 2000, torque = 800 } };
			_truck = vp;
		}

		// Base keeps the default ID while Red gets 7, so only Red's ownership goes through the
		// player's items.
		PaintProperties basePaint = new GameObject("Base").AddComponent<PaintProperties>();
		basePaint.transform.parent = _truck.transform;
		PaintProperties red = new GameObject("Red").AddComponent<PaintProperties>();
		red.transform.parent = _truck.transform;
		red.ID = 7;

		// Against the base truck the upgrade makes the tank 300 + 50 = 350, the torque 1000 + 100
		// = 1100 at 1000 rpm, and the gears 7 where there were 5.
		UpgradeProperties up = new GameObject("Turbo").AddComponent<UpgradeProperties>();
		up.transform.parent = _truck.transform;
		up.ID = 20;
		up.FuelTank = 50;
		up.Engine = new EngineData();
		up.Engine.TorqueCurve = new TorqueCurveData[] { new TorqueCurveData { rpm = 1000, torque = 100 }, new TorqueCurveData { rpm = 2000, torque = 100 } };
		up.Gearbox = new GearboxData();
		up.Gearbox.Gears = new float[] { -5f, 0f, 6f, 4f, 3f, 2f, 1f };

		// GameDataProperties is added after its child vehicles exist, and the single frame lets
		// the new components start before a test uses them.
		_data = root.AddComponent<GameDataProperties>();
		root.AddComponent<APIManager>();
		root.AddComponent<ProcessingPlant>();
		Engine.Frame(Host.FrameTime);
	}

	[Fact]
	public void ASaveLoadsBackWhatItCarried()
	{
		_local.Funds = 1234;
		_local.VehicleID = 1;
		_local.RainMode = 1;
		_local.SSensitivity = 1.5f;
		_local.AddIap("com.jallerel.gts.5k");
		_truck.Owned = true;
		_truck.Fuel = 42;
		_truck.Mileage = 5000;
		_truck.SpawnCell = "2_3 IWEast";
		_local.ActiveProfile.AddStats().Distance = 77;
		AchievementManager.Instance.Initialize(false);
		AchievementManager.Instance.SetProgress("containers", 1);
		APIManager.Instance.Funds = 999;
		ProcessingPlant.Instance.AddAmount(600);
		_local.Save(_data);

		// A new start: fresh objects, a cleared player.
		Engine.Reset();
		AchievementManager.Instance.Clear();
		_local.Funds = 0;
		_local.VehicleID = 0;
		_local.RainMode = 0;
		_local.SSensitivity = 1;
		_local.ClearIap();
		// Only the one stats entry added above has to go.
		_local.ActiveProfile.RemoveStats(_local.ActiveProfile.GetNextStats());
		BuildGameData();
		// The rebuilt truck is not owned, so everything asserted after Load must come from the
		// save.
		Assert.False(_truck.Owned);

		Assert.True(_local.Load(_data));
		Assert.Equal(1234, _local.Funds);
		Assert.Equal(1, _local.VehicleID);
		Assert.Equal(1, _local.RainMode);
		Assert.Equal(1.5f, _local.SSensitivity);
		// The purchase stored in the save counts on load, so ads are off.
		Assert.False(_local.IsAds());
		Assert.True(_truck.Owned);
		Assert.Equal(42f, _truck.Fuel);
		Assert.Equal(5000, _truck.Mileage);
		Assert.Equal("2_3 IWEast", _truck.SpawnCell);
		Assert.Equal(77, _local.ActiveProfile.GetNextStats().Distance);
		Assert.True(new Achievement_One().Unlocked);
		Assert.Equal(999, APIManager.Instance.Funds);
		Assert.Equal(600, ProcessingPlant.Instance.Amount);
	}

	[Fact]
	public void NoSaveOrADamagedOneDoesNotLoad()
	{
		// The fresh prefs file holds no save yet.
		Assert.False(_local.Load(_data));
		// A cut-off JSON text is refused as well, with no exception.
		PlayerPrefs.SetString("save", "{\"funds\": 12");
		Assert.False(_local.Load(_data));
	}

	[Fact]
	public void ItemZeroIsOwnedOthersThroughTheItemsAndABoughtOneSurvives()
	{
		PaintProperties basePaint = _truck.Paints[0];
		PaintProperties red = _truck.Paints[1];
		Assert.True(basePaint.Owned);
		basePaint.Owned = false;
		// Setting item zero to not owned has no effect.
		Assert.True(basePaint.Owned);
		Assert.False(red.Owned);

		red.Owned = true;
		Assert.True(_local.IsItem(7));
		_local.Save(_data);
		// Clearing the items drops Red's ownership, so only the load can bring it back.
		_local.ClearItems();
		Assert.False(red.Owned);
		Assert.True(_local.Load(_data));
		Assert.True(red.Owned);
	}

	[Fact]
	public void EnabledUpgradesAddToTheEngine()
	{
		UpgradeProperties up = _truck.Upgrades[0];
		Assert.Equal(300f, _truck.GetTankCapacity());
		Assert.Equal(5, _truck.GetGears().Length);

		up.Owned = true;
		Assert.Equal(350f, _truck.GetTankCapacity());
		Assert.Equal(7, _truck.GetGears().Length);
		Assert.Equal(1100, _truck.GetTorqueCurve()[0].torque);
		// The sums are made on a computed curve, so the engine's own data keeps 1000.
		Assert.Equal(1000, _truck.Engine.TorqueCurve[0].torque);

		_truck.DisableUpgrade(up);
		Assert.Equal(300f, _truck.GetTankCapacity());
		Assert.Equal(1000, _truck.GetTorqueCurve()[0].torque);
	}

	[Fact]
	public void AServerSaveLoadsOnlyWithItsSerial()
	{
		_local.ActiveProfile.SaveKey = "key";
		_truck.Owned = true;
		_truck.Mileage = 900;
		// The mileage is changed after signing, so a load shows up as 900 coming back in place of
		// 10.
		string save = _local.GetSaveForServer(_data);
		string serial = LocalPlayer.GetSaveSerial(save, "key", "offset");
		_truck.Mileage = 10;

		// A serial made with another key is refused, and the truck keeps its mileage of 10.
		Dictionary<string, object> forged = new Dictionary<string, object> { { "save", save }, { "ss", LocalPlayer.GetSaveSerial(save, "other", "offset") } };
		Assert.False(_local.LoadServerSave(forged, _data, "offset"));
		Assert.Equal(10, _truck.Mileage);

		Dictionary<string, object> signed = new Dictionary<string, object> { { "save", save }, { "ss", serial } };
		Assert.True(_local.LoadServerSave(signed, _data, "offset"));
		Assert.Equal(900, _truck.Mileage);
	}
}
