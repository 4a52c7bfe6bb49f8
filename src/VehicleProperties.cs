using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A vehicle of the game (a child of _GameData_) and the player's copy of it: ownership, fuel,
/// load, dirt, fitted items, enabled upgrades and where it was left in the world. Its paints,
/// wheels, upgrades and hydraulics are its children; the truck itself is Prefab, whose
/// VehicleInputManager lists the accessories and compactors.
/// </summary>
public class VehicleProperties : MonoBehaviour
{
    public int ID;
    public string Name;
    public int Price;
    public int UnlockValue;
    public string IAPId;
    public GameObject Prefab;
    public EngineProperties Engine;
    public PaintProperties CustomPaint;

    [HideInInspector]
    public int DataIdx;

    PaintProperties[] _paints;
    WheelProperties[] _wheels;
    UpgradeProperties[] _upgrades;
    HydraulicsProperties[] _hydraulics;

    bool _owned;
    /// <summary>
    /// Below 0 until fuel is first set: a truck comes with a full tank.
    /// </summary>
    float _fuel = -1;
    int _containers;
    int _mileage;
    int _garbage;
    /// <summary>
    /// 1 is clean, as a wash leaves it.
    /// </summary>
    float _dirt = 1;
    int _activePaint;
    int _activeWheel;
    int _activeCompactor;
    int[] _accessories = new int[System.Enum.GetValues(typeof(AccessoryType)).Length];
    List<int> _disabledUpgrades = new List<int>();
    IDictionary _state;
    string _spawnCell;
    bool _snow;
    bool _outside = true;
    string _worldMap;
    bool _ticket;

    /// <summary>
    /// Vehicles are owned through their own data, not the item list: the server lists the owned
    /// vehicles apart from the items.
    /// </summary>
    public bool Owned
    {
        get { return _owned; }
        set { _owned = value; }
    }

    /// <summary>
    /// The id and, for an owned vehicle, everything the player has changed; an unowned vehicle
    /// gives only its id, so GameDataProperties leaves it out of the save. Setting it restores all
    /// of it, a missing key giving the state of a new truck.
    /// </summary>
    public object Data
    {
        get
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            d.Add("id", ID);
            if (!_owned)
                return d;

            d.Add("owned", true);
            if (_fuel >= 0)
                d.Add("fuel", _fuel);
            d.Add("containers", _containers);
            d.Add("mileage", _mileage);
            d.Add("garbage", _garbage);
            d.Add("dirt", _dirt);
            d.Add("paint", _activePaint);
            d.Add("wheel", _activeWheel);
            d.Add("compactor", _activeCompactor);
            d.Add("accessories", new List<int>(_accessories));
            d.Add("disabled", new List<int>(_disabledUpgrades));
            if (_state != null)
                d.Add("state", _state);
            if (!string.IsNullOrEmpty(_spawnCell))
                d.Add("spawn", _spawnCell);
            d.Add("snow", _snow);
            d.Add("outside", _outside);
            if (!string.IsNullOrEmpty(_worldMap))
                d.Add("map", _worldMap);
            d.Add("ticket", _ticket);
            return d;
        }
        set
        {
            IDictionary d = value as IDictionary;
            _owned = SSTools.GetDictBool("owned", d);
            _fuel = d.Contains("fuel") ? SSTools.GetDictFloat("fuel", d) : -1;
            _containers = SSTools.GetDictInt("containers", d);
            _mileage = SSTools.GetDictInt("mileage", d);
            _garbage = SSTools.GetDictInt("garbage", d);
            _dirt = d.Contains("dirt") ? SSTools.GetDictFloat("dirt", d) : 1;
            _activePaint = SSTools.GetDictInt("paint", d);
            _activeWheel = SSTools.GetDictInt("wheel", d);
            _activeCompactor = SSTools.GetDictInt("compactor", d);

            for (int i = 0; i < _accessories.Length; i++)
                _accessories[i] = 0;
            if (d.Contains("accessories"))
            {
                IList l = d["accessories"] as IList;
                for (int i = 0; i < l.Count && i < _accessories.Length; i++)
                    _accessories[i] = System.Convert.ToInt32(l[i]);
            }

            _disabledUpgrades.Clear();
            if (d.Contains("disabled"))
            {
                foreach (object o in d["disabled"] as IList)
                    _disabledUpgrades.Add(System.Convert.ToInt32(o));
            }

            _state = d.Contains("state") ? d["state"] as IDictionary : null;
            _spawnCell = SSTools.GetDictString("spawn", d);
            _snow = SSTools.GetDictBool("snow", d);
            _outside = d.Contains("outside") ? SSTools.GetDictBool("outside", d) : true;
            _worldMap = SSTools.GetDictString("map", d);
            _ticket = SSTools.GetDictBool("ticket", d);
        }
    }

    /// <summary>
    /// Containers emptied with this vehicle.
    /// </summary>
    public int Containers
    {
        get { return _containers; }
        set { _containers = value; }
    }

    /// <summary>
    /// Metres driven.
    /// </summary>
    public int Mileage
    {
        get { return _mileage; }
        set { _mileage = value; }
    }

    /// <summary>
    /// Garbage held in the truck.
    /// </summary>
    public int Garbage
    {
        get { return _garbage; }
        set { _garbage = value; }
    }

    public void AddGarbage(int amount)
    {
        _garbage += amount;
    }

    /// <summary>
    /// The active compactor's capacity, raised by each owned hydraulics' modifier (0.1 is +10%).
    /// </summary>
    public int GarbageCapacity
    {
        get
        {
            CompactorProperties cp = Prefab.GetComponent<VehicleInputManager>().GetCompactor(_activeCompactor);
            float modifier = 1;
            foreach (HydraulicsProperties hp in Hydraulics)
            {
                if (hp.Owned)
                    modifier += hp.Modifier;
            }
            return Mathf.RoundToInt(cp.Capacity * modifier);
        }
    }

    /// <summary>
    /// Litres in the tank.
    /// </summary>
    public float Fuel
    {
        get
        {
            if (_fuel < 0)
                return GetTankCapacity();
            return _fuel;
        }
        set { _fuel = value; }
    }

    /// <summary>
    /// The engine's tank plus the litres of each enabled upgrade.
    /// </summary>
    public float GetTankCapacity()
    {
        float tank = Engine.Tank;
        foreach (UpgradeProperties up in Upgrades)
        {
            if (IsUpgradeEnabled(up))
                tank += up.FuelTank;
        }
        return tank;
    }

    /// <summary>
    /// 1 is clean, 0 filthy.
    /// </summary>
    public float Dirt
    {
        get { return _dirt; }
        set { _dirt = value; }
    }

    /// <summary>
    /// The engine's curve with the torque of each enabled upgrade's curve added at its points; a
    /// new array, the engine's own is left as it is.
    /// </summary>
    public TorqueCurveData[] GetTorqueCurve()
    {
        TorqueCurveData[] curve = new TorqueCurveData[Engine.TorqueCurve.Length];
        for (int i = 0; i < curve.Length; i++)
        {
            TorqueCurveData point = new TorqueCurveData();
            point.rpm = Engine.TorqueCurve[i].rpm;
            point.torque = Engine.TorqueCurve[i].torque;
            foreach (UpgradeProperties up in Upgrades)
            {
                if (IsUpgradeEnabled(up) && up.Engine != null && up.Engine.TorqueCurve != null && up.Engine.TorqueCurve.Length > 0)
                    point.torque += up.Engine.GetTorqueAtRpm(point.rpm);
            }
            curve[i] = point;
        }
        return curve;
    }

    /// <summary>
    /// The gear ratios of the last enabled upgrade whose gearbox has gears, else the engine's. An
    /// upgrade gearbox of two entries or fewer only changes the final drive and shift time.
    /// </summary>
    public float[] GetGears()
    {
        float[] gears = Engine.Gears;
        foreach (UpgradeProperties up in Upgrades)
        {
            if (IsUpgradeEnabled(up) && up.Gearbox != null && up.Gearbox.Gears != null && up.Gearbox.Gears.Length > 2)
                gears = up.Gearbox.Gears;
        }
        return gears;
    }

    public PaintProperties[] Paints
    {
        get
        {
            if (_paints == null)
                _paints = GetComponentsInChildren<PaintProperties>();
            return _paints;
        }
    }

    public int ActivePaint
    {
        get { return _activePaint; }
        set { _activePaint = value; }
    }

    public WheelProperties[] Wheels
    {
        get
        {
            if (_wheels == null)
                _wheels = GetComponentsInChildren<WheelProperties>();
            return _wheels;
        }
    }

    public int ActiveWheel
    {
        get { return _activeWheel; }
        set { _activeWheel = value; }
    }

    /// <summary>
    /// The fitted wheel.
    /// </summary>
    public WheelProperties GetWheel()
    {
        return GetWheel(_activeWheel);
    }

    public WheelProperties GetWheel(int id)
    {
        foreach (WheelProperties wp in Wheels)
        {
            if (wp.ID == id)
                return wp;
        }
        return null;
    }

    /// <summary>
    /// In child order, which is the order of UpgradeSheet's slots.
    /// </summary>
    public UpgradeProperties[] Upgrades
    {
        get
        {
            if (_upgrades == null)
                _upgrades = GetComponentsInChildren<UpgradeProperties>();
            return _upgrades;
        }
    }

    public UpgradeProperties GetUpgrade(int id)
    {
        foreach (UpgradeProperties up in Upgrades)
        {
            if (up.ID == id)
                return up;
        }
        return null;
    }

    /// <summary>
    /// An owned upgrade works until the player disables it.
    /// </summary>
    public bool IsUpgradeEnabled(UpgradeProperties p)
    {
        return p.Owned && !_disabledUpgrades.Contains(p.ID);
    }

    public void EnableUpgrade(UpgradeProperties p)
    {
        _disabledUpgrades.Remove(p.ID);
    }

    public void DisableUpgrade(UpgradeProperties p)
    {
        if (!_disabledUpgrades.Contains(p.ID))
            _disabledUpgrades.Add(p.ID);
    }

    public HydraulicsProperties[] Hydraulics
    {
        get
        {
            if (_hydraulics == null)
                _hydraulics = GetComponentsInChildren<HydraulicsProperties>();
            return _hydraulics;
        }
    }

    public HydraulicsProperties GetHydraulics(int id)
    {
        foreach (HydraulicsProperties hp in Hydraulics)
        {
            if (hp.ID == id)
                return hp;
        }
        return null;
    }

    /// <summary>
    /// The fitted accessory id of each AccessoryType, indexed by the type.
    /// </summary>
    public int[] Accessories
    {
        get { return _accessories; }
    }

    public int GetAccessory(AccessoryType type)
    {
        return _accessories[(int)type];
    }

    public void SetAccessory(AccessoryType type, int id)
    {
        _accessories[(int)type] = id;
    }

    public int ActiveCompactor
    {
        get { return _activeCompactor; }
        set { _activeCompactor = value; }
    }

    /// <summary>
    /// The cell the truck starts from: "x_y", optionally followed by the entry direction.
    /// </summary>
    public string SpawnCell
    {
        get { return _spawnCell; }
        set { _spawnCell = value; }
    }

    /// <summary>
    /// The truck's pose and drive state where it was left (VehicleInputManager.SerializeState);
    /// empty when it starts at the spawn point.
    /// </summary>
    public IDictionary State
    {
        get { return _state; }
        set { _state = value; }
    }

    public bool Snow
    {
        get { return _snow; }
    }

    public bool Outside
    {
        get { return _outside; }
    }

    /// <summary>
    /// The climate where the truck was left, restored when it sets off again.
    /// </summary>
    public void SetClimate(bool snow, bool outside)
    {
        _snow = snow;
        _outside = outside;
    }

    /// <summary>
    /// The map the truck was left on, under Assets/Maps; empty for the world's own.
    /// </summary>
    public string WorldMap
    {
        get { return _worldMap; }
        set { _worldMap = value; }
    }

    /// <summary>
    /// Set when the ferry is paid.
    /// </summary>
    public bool Ticket
    {
        get { return _ticket; }
        set { _ticket = value; }
    }
}
