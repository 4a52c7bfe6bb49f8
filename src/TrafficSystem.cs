using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The traffic scene's manager: keeps up to MaxCars cars driving on the loaded cells, spawning one
/// every SpawnInterval seconds at a road entry away from the player's cell.
/// </summary>
public class TrafficSystem : MonoBehaviour
{
    public SimpleTraffic CarPrefab;
    public int MaxCars = 4;
    public float SpawnInterval = 3;

    static TrafficSystem _instance;

    List<SimpleTraffic> _cars = new List<SimpleTraffic>();
    bool _suspended = false;
    float _nextSpawn = 0;

    public static TrafficSystem Instance()
    {
        return _instance;
    }

    public List<SimpleTraffic> Cars
    {
        get { return _cars; }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Removes every car (after the world moved, they would be out of place).
    /// </summary>
    public void Clear()
    {
        foreach (SimpleTraffic car in _cars)
        {
            if (car)
                Destroy(car.gameObject);
        }
        _cars.Clear();
    }

    public void Suspend()
    {
        _suspended = true;
        foreach (SimpleTraffic car in _cars)
        {
            if (car)
                car.enabled = false;
        }
    }

    public void Resume()
    {
        _suspended = false;
        foreach (SimpleTraffic car in _cars)
        {
            if (car)
                car.enabled = true;
        }
    }

    void Update()
    {
        _cars.RemoveAll(delegate(SimpleTraffic car) { return !car; });

        if (_suspended || _cars.Count >= MaxCars || Time.time < _nextSpawn)
            return;
        IWPlayer player = IWPlayer.Instance;
        if (player == null || player.Cell == null)
            return;
        _nextSpawn = Time.time + SpawnInterval;

        // Entries of the loaded cells around the player, not the player's own cell or waypoint.
        CarGameManager cgm = GameManager.Instance() as CarGameManager;
        TrafficWaypoint playerWp = cgm != null ? cgm.GetPlayerVehicleWaypoint() : null;
        BetterList<IWRoadData> entries = new BetterList<IWRoadData>();
        BetterList<IWRoadData> exits = new BetterList<IWRoadData>();
        foreach (IWCellData cd in IWManager.Instance.Cells.Values)
        {
            if (cd.cell != null && cd.cell != player.Cell)
                cd.cell.GetAllTrafficEntries(entries, exits);
        }
        List<TrafficWaypoint> spawns = new List<TrafficWaypoint>();
        foreach (IWRoadData rd in entries)
        {
            if (rd.waypoint != playerWp)
                spawns.Add(rd.waypoint);
        }
        if (spawns.Count == 0)
            return;

        TrafficWaypoint wp = spawns[Random.Range(0, spawns.Count)];
        GameObject go = Instantiate(CarPrefab.gameObject, wp.Transf.position, wp.Transf.rotation) as GameObject;
        SimpleTraffic spawned = go.GetComponent<SimpleTraffic>();
        spawned.Target = wp;
        _cars.Add(spawned);
    }
}
