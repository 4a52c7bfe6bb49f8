/*
 * Keeps the game's vehicle and depot-mod definitions, gathered from child components, and provides
 * lookups by ID, save-data conversion and ownership helpers. Initialize collects the children and
 * builds an ID-to-index map for vehicles. Awake runs it and keeps the object across scene loads,
 * and the Vehicles and DepotMods properties rerun it when their arrays are empty. Price, item and
 * in-app purchase searches check depot mods first, then each vehicle's paints, wheels, upgrades
 * and hydraulics, and the accessories and compactors on its prefab's input manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameDataProperties : MonoBehaviour {
	public int[] Refunds;

	VehicleProperties[] _vehicles;
	/// <summary>
	/// This is indexed by vehicle ID and holds that vehicle's position in _vehicles; it is sized
	/// for IDs from 0 up to the vehicle count.
	/// </summary>
	int[] _vehicleidmap;
	DepotProperties[] _depotmods;
	IDictionary _containers;

	public void Initialize() {
		_vehicles = GetComponentsInChildren<VehicleProperties>();
		_vehicleidmap = new int[_vehicles.Length + 1];
		for (int i = 0; i < _vehicles.Length; i++) {
			// For example, the third vehicle found gets DataIdx 2, and the map slot for its ID
			// holds 2.
			_vehicles[i].DataIdx = i;
			_vehicleidmap[_vehicles[i].ID] = i;
		} 
		_depotmods = GetComponentsInChildren<DepotProperties>();
	}

	public VehicleProperties[] Vehicles {
		get {
			if (_vehicles == null || _vehicles.Length == 0)
				Initialize();
			return _vehicles;
		}
	}

	/// <summary>
	/// This reads _vehicles and the map directly, so Initialize must already have run; a negative
	/// ID returns null.
	/// </summary>
	public VehicleProperties GetVehicle(int id) {
		if (id < 0)
			return null;

		return _vehicles[_vehicleidmap[id]]; 
	}

	public DepotProperties[] DepotMods {
		get {
			if (_depotmods == null || _depotmods.Length == 0)
				Initialize();
			return _depotmods;
		}
	}

	public DepotProperties GetDepotMod(int id) {
		foreach (DepotProperties p in DepotMods) {
			if (p.ID == id)
				return p;
		}
		return null;
	}

	public IDictionary Containers {
		get { return _containers; }
		set { _containers = value; }
	}

	public object Data {
		get {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			List<object> vehlist = new List<object>();

			foreach (VehicleProperties veh in Vehicles) {
				object d = veh.Data;

				IDictionary vdict = d as IDictionary;
				// Only vehicles whose data dictionary has more than one key are saved.
				if (vdict.Keys.Count > 1) // owned, or upgrade
					vehlist.Add(d);
			}

			dict.Add("Vehicles", vehlist);
			// The Containers key is written only when there is at least one container, and the
			// setter reads it only when the key is present.
			if (_containers != null && _containers.Count > 0)
				dict.Add("Containers", _containers);

			return dict;
		}

		set {
			Dictionary<string, object> dict = value as Dictionary<string, object>;

			IList vlist = dict["Vehicles"] as IList;

			foreach (object vstats in vlist) {
				IDictionary stats = vstats as IDictionary;
				int id = SSTools.GetDictInt("id", stats);

				// Each saved entry is matched to its vehicle through its id key and the ID map, so
				// the order of the list does not matter.
				Vehicles[_vehicleidmap[id]].Data = vstats;
			}

			if (dict.ContainsKey("Containers"))
				_containers = dict["Containers"] as IDictionary;
		}
	}

	/// <summary>
	/// Resets to 0 any active paint, wheel or accessory that the local player no longer owns, and
	/// reports whether anything was reset.
	/// </summary>
	public bool UpdateActiveItems() {
		// keeping this light-weight
		LocalPlayer player = LocalPlayer.Instance();
		bool changes = false;
		foreach (VehicleProperties veh in Vehicles) {
			if (!player.IsItem(veh.ActivePaint)) {
				veh.ActivePaint = 0;
				changes = true;
			}

			if (!player.IsItem(veh.ActiveWheel)) {
				veh.ActiveWheel = 0;
				changes = true;
			}

			// Accessory slots are walked by index and cast to AccessoryType, so slot i maps to
			// enum value i.
			for (int i = 0; i < veh.Accessories.Length; i++) {
				if (!player.IsItem(veh.GetAccessory((AccessoryType)i))) {
					veh.SetAccessory((AccessoryType)i, 0);
					changes = true;
				}
			}
		}
		return changes;
	}

	/// <summary>
	/// Depot mods are checked before vehicle items, so when an ID is shared the depot mod's price
	/// wins; the method returns 0 when nothing matches.
	/// </summary>
	public int GetItemPrice(int id) {
		foreach (DepotProperties dp in DepotMods) {
			if (dp.ID == id)
				return dp.Price;
		}

		foreach (VehicleProperties veh in Vehicles) {
			foreach (PaintProperties pp in veh.Paints) {
				if (pp.ID == id)
					return pp.Price;
			}
			foreach (WheelProperties wp in veh.Wheels) {
				if (wp.ID == id)
					return wp.Price;
			}
			foreach (UpgradeProperties up in veh.Upgrades) {
				if (up.ID == id)
					return up.Price;
			}
			foreach (HydraulicsProperties hp in veh.Hydraulics) {
				if (hp.ID == id)
					return hp.Price;
			}

			VehicleInputManager vim = veh.Prefab.GetComponent<VehicleInputManager>();
			foreach (AccessoryProperties ap in	vim.Accessories) {
				if (ap.ID == id)
					return ap.Price;
			}
			foreach (CompactorProperties cp in vim.Compactors) {
				if (cp.ID == id)
					return cp.Price;
			}
		}
		return 0;
	}

	/// <summary>
	/// Uses the same search order as GetItemPrice, returning the matching item object or a boxed 0
	/// when there is no match.
	/// </summary>
	public object GetItem(int id) {
		foreach (DepotProperties dp in DepotMods) {
			if (dp.ID == id)
				return dp;
		}
		
		foreach (VehicleProperties veh in Vehicles) {
			foreach (PaintProperties pp in veh.Paints) {
				if (pp.ID == id)
					return pp;
			}
			foreach (WheelProperties wp in veh.Wheels) {
				if (wp.ID == id)
					return wp;
			}
			foreach (UpgradeProperties up in veh.Upgrades) {
				if (up.ID == id)
					return up;
			}
			foreach (HydraulicsProperties hp in veh.Hydraulics) {
				if (hp.ID == id)
					return hp;
			}

			VehicleInputManager vim = veh.Prefab.GetComponent<VehicleInputManager>();
			foreach (AccessoryProperties ap in	vim.Accessories) {
				if (ap.ID == id)
					return ap;
			}
			foreach (CompactorProperties cp in vim.Compactors) {
				if (cp.ID == id)
					return cp;
			}
		}
		return 0;
	}

	/// <summary>
	/// Keeps this object alive across scene loads and builds the lookups at once.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
		Initialize();
	}

	/// <summary>
	/// Grants every item whose IAPId equals id: vehicles through their Owned setter, and every
	/// other item by adding its ID to local.
	/// </summary>
	public void UnlockLocalIap(string id, LocalPlayer local) {
		foreach (VehicleProperties veh in Vehicles) {
			if (veh.IAPId == id)
				veh.Owned = true;

			foreach (PaintProperties pp in veh.Paints) {
				if (pp.IAPId == id)
					local.AddItem(pp.ID);
			}

			foreach (UpgradeProperties up in veh.Upgrades) {
				if (up.IAPId == id)
					local.AddItem(up.ID);
			}

			foreach (WheelProperties wp in veh.Wheels) {
				if (wp.IAPId == id)
					local.AddItem(wp.ID);
			}

			foreach (HydraulicsProperties hp in veh.Hydraulics) {
				if (hp.IAPId == id)
					local.AddItem(hp.ID);
			}

			VehicleInputManager vim = veh.Prefab.GetComponent<VehicleInputManager>();
			foreach (AccessoryProperties ap in	vim.Accessories) {
				if (ap.IAPId == id)
					local.AddItem(ap.ID);
			}
			foreach (CompactorProperties cp in vim.Compactors) {
				if (cp.IAPId == id)
					local.AddItem(cp.ID);
			}
		}
	}

	/// <summary>
	/// Mirrors UnlockLocalIap, taking the same items away.
	/// </summary>
	public void LockLocalIap(string id, LocalPlayer local) {
		foreach (VehicleProperties veh in Vehicles) {
			if (veh.IAPId == id)
				veh.Owned = false;
			
			foreach (PaintProperties pp in veh.Paints) {
				if (pp.IAPId == id)
					local.RemoveItem(pp.ID);
			}
			
			foreach (UpgradeProperties up in veh.Upgrades) {
				if (up.IAPId == id)
					local.RemoveItem(up.ID);
			}
			
			foreach (WheelProperties wp in veh.Wheels) {
				if (wp.IAPId == id)
					local.RemoveItem(wp.ID);
			}
			
			foreach (HydraulicsProperties hp in veh.Hydraulics) {
				if (hp.IAPId == id)
					local.RemoveItem(hp.ID);
			}
			
			VehicleInputManager vim = veh.Prefab.GetComponent<VehicleInputManager>();
			foreach (AccessoryProperties ap in	vim.Accessories) {
				if (ap.IAPId == id)
					local.RemoveItem(ap.ID);
			}
			foreach (CompactorProperties cp in vim.Compactors) {
				if (cp.IAPId == id)
					local.RemoveItem(cp.ID);
			}
		}
	}
	
	public void UpdateXP(float change) {
	}
}
