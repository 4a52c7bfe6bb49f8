using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A loaded cell of the world grid. The prefab holds the traffic waypoints of every side; the map
/// says which sides are road exits. While disabled (the truck inside the depot) the manager loads
/// no neighbours around it.
/// </summary>
public class IWCell : MonoBehaviour
{
    public TrafficWaypoint[] TrafficNorthEntries = new TrafficWaypoint[0];
    public TrafficWaypoint[] TrafficEastEntries = new TrafficWaypoint[0];
    public TrafficWaypoint[] TrafficSouthEntries = new TrafficWaypoint[0];
    public TrafficWaypoint[] TrafficWestEntries = new TrafficWaypoint[0];
    public TrafficWaypoint[] TrafficNorthExits = new TrafficWaypoint[0];
    public TrafficWaypoint[] TrafficEastExits = new TrafficWaypoint[0];
    public TrafficWaypoint[] TrafficSouthExits = new TrafficWaypoint[0];
    public TrafficWaypoint[] TrafficWestExits = new TrafficWaypoint[0];

    [HideInInspector]
    public int X;
    [HideInInspector]
    public int Y;
    [HideInInspector]
    public IWDirection Exits;

    [HideInInspector]
    public IWCell North;
    [HideInInspector]
    public IWCell East;
    [HideInInspector]
    public IWCell South;
    [HideInInspector]
    public IWCell West;

    List<IWAsset> _assets = new List<IWAsset>();
    GameObject _arrow;

    public List<IWAsset> Assets
    {
        get { return _assets; }
    }

    public string GetKey()
    {
        return X + "_" + Y;
    }

    public bool IsExit(IWDirection dir)
    {
        return (Exits & dir) != 0;
    }

    public bool IsNorthEntry(TrafficWaypoint wp)
    {
        return System.Array.IndexOf(TrafficNorthEntries, wp) >= 0;
    }

    public bool IsEastEntry(TrafficWaypoint wp)
    {
        return System.Array.IndexOf(TrafficEastEntries, wp) >= 0;
    }

    public bool IsSouthEntry(TrafficWaypoint wp)
    {
        return System.Array.IndexOf(TrafficSouthEntries, wp) >= 0;
    }

    public bool IsWestEntry(TrafficWaypoint wp)
    {
        return System.Array.IndexOf(TrafficWestEntries, wp) >= 0;
    }

    public TrafficWaypoint[] GetEntries(IWDirection dir)
    {
        if (dir == IWDirection.IWNorth)
            return TrafficNorthEntries;
        if (dir == IWDirection.IWEast)
            return TrafficEastEntries;
        if (dir == IWDirection.IWSouth)
            return TrafficSouthEntries;
        return TrafficWestEntries;
    }

    public TrafficWaypoint[] GetExits(IWDirection dir)
    {
        if (dir == IWDirection.IWNorth)
            return TrafficNorthExits;
        if (dir == IWDirection.IWEast)
            return TrafficEastExits;
        if (dir == IWDirection.IWSouth)
            return TrafficSouthExits;
        return TrafficWestExits;
    }

    /// <summary>
    /// The side whose entries hold wp, 0 when none does.
    /// </summary>
    public IWDirection GetEntryDirection(TrafficWaypoint wp)
    {
        foreach (IWDirection dir in IWManager.Directions)
        {
            if (System.Array.IndexOf(GetEntries(dir), wp) >= 0)
                return dir;
        }
        return 0;
    }

    /// <summary>
    /// The side whose exits hold wp, 0 when none does.
    /// </summary>
    public IWDirection GetExitDirection(TrafficWaypoint wp)
    {
        foreach (IWDirection dir in IWManager.Directions)
        {
            if (System.Array.IndexOf(GetExits(dir), wp) >= 0)
                return dir;
        }
        return 0;
    }

    public IWCell GetNeighbour(IWDirection dir)
    {
        if (dir == IWDirection.IWNorth)
            return North;
        if (dir == IWDirection.IWEast)
            return East;
        if (dir == IWDirection.IWSouth)
            return South;
        return West;
    }

    public void SetNeighbour(IWDirection dir, IWCell cell)
    {
        if (dir == IWDirection.IWNorth)
            North = cell;
        else if (dir == IWDirection.IWEast)
            East = cell;
        else if (dir == IWDirection.IWSouth)
            South = cell;
        else
            West = cell;
    }

    /// <summary>
    /// Fills entries and exits with the road ends of the sides that are road exits of the cell.
    /// </summary>
    public void GetAllTrafficEntries(BetterList<IWRoadData> entries, BetterList<IWRoadData> exits)
    {
        foreach (IWDirection dir in IWManager.Directions)
        {
            if (!IsExit(dir))
                continue;
            foreach (TrafficWaypoint wp in GetEntries(dir))
                entries.Add(new IWRoadData(dir, wp));
            foreach (TrafficWaypoint wp in GetExits(dir))
                exits.Add(new IWRoadData(dir, wp));
        }
    }

    /// <summary>
    /// Stops the traffic cars driving in this cell.
    /// </summary>
    public void SuspendNPCs()
    {
        TrafficSystem ts = TrafficSystem.Instance();
        if (ts == null)
            return;
        foreach (SimpleTraffic car in ts.Cars)
        {
            if (car.Cell == this)
                car.enabled = false;
        }
    }

    public void ResumeNPCs()
    {
        TrafficSystem ts = TrafficSystem.Instance();
        if (ts == null)
            return;
        foreach (SimpleTraffic car in ts.Cars)
        {
            if (car.Cell == this)
                car.enabled = true;
        }
    }

    /// <summary>
    /// Shows the route arrow of the cell pointing to the side the route leaves by; the last cell of
    /// a route (no exit) shows none.
    /// </summary>
    public virtual void ShowDirectionArrow(IWDirection cellentry, IWDirection cellexit)
    {
        if (cellexit == 0)
        {
            HideDirectionArrow();
            return;
        }
        if (_arrow == null)
        {
            _arrow = Instantiate(IWManager.Instance.ArrowPrefab) as GameObject;
            _arrow.name = "DirectionArrow";
            _arrow.transform.parent = transform;
        }
        _arrow.transform.localPosition = new Vector3(0, 3, 0);
        _arrow.transform.localRotation = Quaternion.Euler(0, IWManager.GetAngle(cellexit), 0);
        _arrow.SetActive(true);
    }

    public void HideDirectionArrow()
    {
        if (_arrow != null)
            _arrow.SetActive(false);
    }
}
