using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One batch of play statistics: a run with one vehicle, queued in the profile until the server
/// has it.
/// </summary>
public class Stats
{
    int _vehicleId;
    int _playTime;
    int _distance;
    float _fuel;

    public Stats()
    {
    }

    /// <summary>
    /// A batch as StatDict gave it, read back from the save.
    /// </summary>
    public Stats(IDictionary d)
    {
        _vehicleId = SSTools.GetDictInt("vid", d);
        _playTime = SSTools.GetDictInt("playtime", d);
        _distance = SSTools.GetDictInt("distance", d);
        _fuel = SSTools.GetDictFloat("fuel", d);
    }

    public int VehicleId
    {
        get { return _vehicleId; }
        set { _vehicleId = value; }
    }

    /// <summary>
    /// Seconds.
    /// </summary>
    public int PlayTime
    {
        get { return _playTime; }
        set { _playTime = value; }
    }

    /// <summary>
    /// Metres.
    /// </summary>
    public int Distance
    {
        get { return _distance; }
        set { _distance = value; }
    }

    /// <summary>
    /// Litres used.
    /// </summary>
    public float Fuel
    {
        get { return _fuel; }
        set { _fuel = value; }
    }

    /// <summary>
    /// The batch as /stats/ reads it. "jobs" is the player's container count, the number the
    /// server itself calls jobs (/introduce/ answers it so).
    /// </summary>
    public IDictionary StatDict
    {
        get
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            d.Add("vid", _vehicleId);
            d.Add("jobs", LocalPlayer.Instance().Containers);
            d.Add("distance", _distance);
            d.Add("playtime", _playTime);
            d.Add("fuel", _fuel);
            return d;
        }
    }
}
