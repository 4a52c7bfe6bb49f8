using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The endless world: a grid of cells read from a map file. Around the player the cell and its
/// eight neighbours are loaded from the cell prefabs, with their assets placed from the asset
/// prefabs; farther cells are released. The world is kept near the origin: the cell set as origin
/// sits at (0, 0, 0), and cell x_y at ((x - originX) * CellSize, 0, (y - originY) * CellSize),
/// north along +z and east along +x. Routes run from cell to cell through the road exits.
/// </summary>
public class IWManager : MonoBehaviour
{
    /// <summary>
    /// A cell of a route: entry is the side the route comes in by (0 at the start when unknown),
    /// exit the side it leaves by (0 at the last cell).
    /// </summary>
    public class IWRouteStep
    {
        public int x;
        public int y;
        public IWDirection entry;
        public IWDirection exit;

        public string GetKey()
        {
            return x + "_" + y;
        }
    }

    /// <summary>
    /// A route: the cells from the start to the destination's cell, and the index of the cell the
    /// player is in.
    /// </summary>
    public class IWRouteData
    {
        public List<IWRouteStep> path = new List<IWRouteStep>();
        public int pathidx;
        public IWDestination destination;
    }

    /// <summary>
    /// Decides whether an asset (its IWAssetData) may be a route's destination.
    /// </summary>
    public delegate bool IWFilter(object arg);

    public static readonly IWDirection[] Directions = new IWDirection[] {
        IWDirection.IWNorth, IWDirection.IWEast, IWDirection.IWSouth, IWDirection.IWWest };

    /// <summary>
    /// The map read when the vehicle has none saved; relative paths are under the program's folder,
    /// as Assets/ is under a Unity project.
    /// </summary>
    public string SavePath = "Assets/Maps/world.json";
    public float CellSize = 100;
    /// <summary>
    /// The plain cell; a cell with a sublevel uses the prefab of SubLevelPrefabs named after it.
    /// </summary>
    public IWCell CellPrefab;
    public IWCell[] SubLevelPrefabs = new IWCell[0];
    /// <summary>
    /// The assets, each found by its PrefabID.
    /// </summary>
    public IWAsset[] AssetPrefabs = new IWAsset[0];
    public GameObject ArrowPrefab;
    /// <summary>
    /// The quality the game asks for; every asset here is of the closest draw distance, so all
    /// show at any quality.
    /// </summary>
    public int AssetQuality = 0;

    public event SSTools.CallbackArg OnPathUpdated;
    public event SSTools.CallbackArg OnTargetReached;
    public event SSTools.CallbackArg OnCellChanged;
    public event SSTools.CallbackArg OnNextTarget;

    static IWManager _instance;

    Dictionary<string, IWCellData> _cells = new Dictionary<string, IWCellData>();
    string _mapName;
    bool _ready = false;
    int _originX = 0;
    int _originY = 0;
    Transform _spawnPoint;
    IWCell _currentCell;
    TrafficWaypoint _entryWaypoint;
    IWPlayer _player;
    IWRouteData _route;
    bool _followRoute;

    public static IWManager Instance
    {
        get { return _instance; }
    }

    public Dictionary<string, IWCellData> Cells
    {
        get { return _cells; }
    }

    /// <summary>
    /// The file name of the loaded map, as the vehicle saves it (WorldMap).
    /// </summary>
    public string MapName
    {
        get { return _mapName; }
    }

    public Transform SpawnPoint
    {
        get { return _spawnPoint; }
    }

    void Awake()
    {
        _instance = this;
    }

    public bool IsReady()
    {
        return _ready;
    }

    public void LoadWorld(string path)
    {
        string json = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
        Dictionary<string, object> map = MiniJSONSS.Json.Deserialize(json) as Dictionary<string, object>;
        Dictionary<string, object> cells = map["cells"] as Dictionary<string, object>;

        _cells.Clear();
        foreach (KeyValuePair<string, object> kv in cells)
            _cells.Add(kv.Key, new IWCellData(kv.Key, kv.Value as Dictionary<string, object>));

        _mapName = Path.GetFileName(path);
        _ready = true;
    }

    /// <summary>
    /// Loads the cell and its neighbours with the cell at the origin, and sets SpawnPoint at the
    /// entry of that side (the first road entry of the cell when the side is 0 or has none).
    /// Returns how far the world moved.
    /// </summary>
    public Vector3 InitializeSpawn(string cell, IWDirection entry)
    {
        IWCellData cd = _cells[cell];
        Vector3 shift = SetWorldOrigin(cd.x, cd.y);
        IWCell c = LoadCell(cd);
        LoadNeighbours(c);
        ReleaseFarCells(c);
        _currentCell = c;

        _entryWaypoint = null;
        if (entry != 0 && c.GetEntries(entry).Length > 0)
            _entryWaypoint = c.GetEntries(entry)[0];
        else
        {
            BetterList<IWRoadData> entries = new BetterList<IWRoadData>();
            c.GetAllTrafficEntries(entries, new BetterList<IWRoadData>());
            _entryWaypoint = entries[0].waypoint;
        }
        _spawnPoint = _entryWaypoint.Transf;
        return shift;
    }

    /// <summary>
    /// The player starts in the spawn cell; from now on the manager follows it.
    /// </summary>
    public void InitializePlayer(IWPlayer player)
    {
        _player = player;
        player.Cell = _currentCell;
        player.Waypoint = _entryWaypoint;
        if (OnCellChanged != null)
            OnCellChanged(new object[] { _currentCell, _entryWaypoint });
    }

    /// <summary>
    /// Puts cell x_y at the origin, moving the loaded cells with it, and returns the move.
    /// </summary>
    public Vector3 SetWorldOrigin(int x, int y)
    {
        Vector3 shift = new Vector3((_originX - x) * CellSize, 0, (_originY - y) * CellSize);
        _originX = x;
        _originY = y;
        if (shift != Vector3.zero)
        {
            foreach (IWCellData cd in _cells.Values)
            {
                if (cd.cell != null)
                    cd.cell.transform.position = cd.cell.transform.position + shift;
            }
        }
        return shift;
    }

    void Update()
    {
        if (_player == null || _currentCell == null)
            return;

        Vector3 p = _player.Transf.position;
        int gx = _originX + Mathf.RoundToInt(p.x / CellSize);
        int gy = _originY + Mathf.RoundToInt(p.z / CellSize);
        if (gx != _currentCell.X || gy != _currentCell.Y)
        {
            IWCellData cd;
            if (_cells.TryGetValue(gx + "_" + gy, out cd))
                EnterCell(cd, gx - _currentCell.X, gy - _currentCell.Y);
        }

        if (_followRoute)
            FollowRoute(_currentCell);

        // Neighbours released while the cell was disabled come back once it is enabled again.
        if (_currentCell.enabled)
            LoadNeighbours(_currentCell);
    }

    void EnterCell(IWCellData cd, int dx, int dy)
    {
        IWCell cell = LoadCell(cd);

        // The side crossed: moving east the player comes in by the cell's west side.
        IWDirection side;
        if (Mathf.Abs(dx) >= Mathf.Abs(dy))
            side = dx > 0 ? IWDirection.IWWest : IWDirection.IWEast;
        else
            side = dy > 0 ? IWDirection.IWSouth : IWDirection.IWNorth;

        TrafficWaypoint wp = null;
        float best = float.MaxValue;
        foreach (TrafficWaypoint e in cell.GetEntries(side))
        {
            float d = Vector3.Distance(e.Transf.position, _player.Transf.position);
            if (d < best)
            {
                best = d;
                wp = e;
            }
        }

        _currentCell = cell;
        _player.Cell = cell;
        _player.Waypoint = wp;
        if (cell.enabled)
            LoadNeighbours(cell);
        ReleaseFarCells(cell);

        FollowRoute(cell);

        if (OnCellChanged != null)
            OnCellChanged(new object[] { cell, wp });
    }

    IWCell LoadCell(IWCellData cd)
    {
        if (cd.cell != null)
            return cd.cell;

        IWCell prefab = CellPrefab;
        if (cd.sublevel != null)
        {
            foreach (IWCell p in SubLevelPrefabs)
            {
                if (p.name == cd.sublevel.Name)
                    prefab = p;
            }
        }

        GameObject go = Instantiate(prefab.gameObject) as GameObject;
        go.name = "Cell " + cd.GetKey();
        go.transform.parent = transform;
        go.transform.position = new Vector3((cd.x - _originX) * CellSize, 0, (cd.y - _originY) * CellSize);
        go.transform.rotation = Quaternion.identity;

        IWCell cell = go.GetComponent<IWCell>();
        cell.X = cd.x;
        cell.Y = cd.y;
        cell.Exits = cd.exits;
        cd.cell = cell;

        foreach (IWAssetData ad in cd.assets)
        {
            IWAsset prefabAsset = GetAssetPrefab(ad.prefabid);
            GameObject ago = Instantiate(prefabAsset.gameObject) as GameObject;
            ago.name = prefabAsset.name;
            ago.transform.parent = go.transform;
            ago.transform.localPosition = ad.pos0;
            ago.transform.localRotation = Quaternion.Euler(ad.pos1);
            IWAsset asset = ago.GetComponent<IWAsset>();
            cell.Assets.Add(asset);
            asset.DeSerializeCustom(ad.custom);
            asset.Show(true);
        }

        foreach (IWDirection dir in Directions)
        {
            IWCellData nd;
            if (_cells.TryGetValue(NeighbourKey(cd.x, cd.y, dir), out nd) && nd.cell != null)
            {
                cell.SetNeighbour(dir, nd.cell);
                nd.cell.SetNeighbour(Opposite(dir), cell);
            }
        }

        if (_route != null)
        {
            ShowRouteArrows();
            ResolveDestination();
        }
        return cell;
    }

    IWAsset GetAssetPrefab(int id)
    {
        foreach (IWAsset a in AssetPrefabs)
        {
            if (a.PrefabID == id)
                return a;
        }
        throw new ArgumentException("No asset prefab with id " + id);
    }

    void LoadNeighbours(IWCell cell)
    {
        for (int dx = -1; dx <= 1; dx++)
        {
            for (int dy = -1; dy <= 1; dy++)
            {
                IWCellData cd;
                if (_cells.TryGetValue((cell.X + dx) + "_" + (cell.Y + dy), out cd) && cd.cell == null)
                    LoadCell(cd);
            }
        }
    }

    void ReleaseFarCells(IWCell center)
    {
        List<IWCell> far = new List<IWCell>();
        foreach (IWCellData cd in _cells.Values)
        {
            if (cd.cell != null && Mathf.Max(Mathf.Abs(cd.x - center.X), Mathf.Abs(cd.y - center.Y)) > 1)
                far.Add(cd.cell);
        }
        foreach (IWCell c in far)
            ReleaseCell(c);
    }

    public void ReleaseCell(IWCell cell)
    {
        foreach (IWDirection dir in Directions)
        {
            IWCell n = cell.GetNeighbour(dir);
            if (n != null)
                n.SetNeighbour(Opposite(dir), null);
        }
        _cells[cell.GetKey()].cell = null;
        if (_route != null && _route.destination != null && _route.destination.X == cell.X && _route.destination.Y == cell.Y)
            _route.destination.Asset = null;
        Destroy(cell.gameObject);
    }

    /// <summary>
    /// Routes to the nearest destinations of the type (at most max, nearest first), counting cells
    /// along the roads from the cell; filter, when given, is asked about each candidate's
    /// IWAssetData. wp is the waypoint the player entered the cell by.
    /// </summary>
    public IWRouteData[] FindDestinationRoute(IWCell cell, TrafficWaypoint wp, IWDestinationType type, int max = 1, IWFilter filter = null)
    {
        List<IWRouteData> routes = new List<IWRouteData>();
        IWDirection startEntry = cell.GetEntryDirection(wp);
        Dictionary<string, string> from = new Dictionary<string, string>();
        Queue<IWCellData> queue = new Queue<IWCellData>();
        IWCellData start = _cells[cell.GetKey()];
        from.Add(start.GetKey(), null);
        queue.Enqueue(start);

        while (queue.Count > 0 && routes.Count < max)
        {
            IWCellData cd = queue.Dequeue();
            for (int i = 0; i < cd.assets.Count && routes.Count < max; i++)
            {
                IWAssetData ad = cd.assets[i];
                if (ad.destination == type && (filter == null || filter(ad)))
                {
                    IWRouteData rd = BuildRoute(from, cd.GetKey(), startEntry);
                    rd.destination = new IWDestination(cd.x, cd.y, i, ad);
                    routes.Add(rd);
                }
            }
            foreach (IWCellData nd in RoadNeighbours(cd))
            {
                if (!from.ContainsKey(nd.GetKey()))
                {
                    from.Add(nd.GetKey(), cd.GetKey());
                    queue.Enqueue(nd);
                }
            }
        }
        return routes.ToArray();
    }

    /// <summary>
    /// The shortest route from the cell of wp to cell x_y arriving by one of the sides in entries,
    /// null when there is none. Its destination is the first asset of the type in that cell.
    /// </summary>
    public IWRouteData FindRouteToCell(int x, int y, IWDirection entries, TrafficWaypoint wp, IWDestinationType type)
    {
        IWCell cell = wp.GetComponentInParent<IWCell>();
        IWRouteData rd = FindRoute(cell, cell.GetEntryDirection(wp), x, y, entries);
        if (rd == null)
            return null;

        IWCellData target = _cells[x + "_" + y];
        for (int i = 0; i < target.assets.Count; i++)
        {
            if (target.assets[i].destination == type)
            {
                rd.destination = new IWDestination(x, y, i, target.assets[i]);
                break;
            }
        }
        return rd;
    }

    IWRouteData FindRoute(IWCell cell, IWDirection startEntry, int x, int y, IWDirection entries)
    {
        string targetKey = x + "_" + y;
        Dictionary<string, string> from = new Dictionary<string, string>();
        Queue<IWCellData> queue = new Queue<IWCellData>();
        IWCellData start = _cells[cell.GetKey()];
        from.Add(start.GetKey(), null);
        queue.Enqueue(start);

        while (queue.Count > 0)
        {
            IWCellData cd = queue.Dequeue();
            if (cd.GetKey() == targetKey)
                return BuildRoute(from, targetKey, startEntry);

            foreach (IWDirection dir in Directions)
            {
                IWCellData nd = RoadNeighbour(cd, dir);
                if (nd == null || from.ContainsKey(nd.GetKey()))
                    continue;
                // The destination counts only when the road comes in by one of the given sides.
                if (nd.GetKey() == targetKey && (Opposite(dir) & entries) == 0)
                    continue;
                from.Add(nd.GetKey(), cd.GetKey());
                queue.Enqueue(nd);
            }
        }
        return null;
    }

    IWCellData RoadNeighbour(IWCellData cd, IWDirection dir)
    {
        IWCellData nd;
        if (cd.IsExit(dir) && _cells.TryGetValue(NeighbourKey(cd.x, cd.y, dir), out nd) && nd.IsExit(Opposite(dir)))
            return nd;
        return null;
    }

    List<IWCellData> RoadNeighbours(IWCellData cd)
    {
        List<IWCellData> list = new List<IWCellData>();
        foreach (IWDirection dir in Directions)
        {
            IWCellData nd = RoadNeighbour(cd, dir);
            if (nd != null)
                list.Add(nd);
        }
        return list;
    }

    IWRouteData BuildRoute(Dictionary<string, string> from, string key, IWDirection startEntry)
    {
        List<string> keys = new List<string>();
        for (string k = key; k != null; k = from[k])
            keys.Insert(0, k);

        IWRouteData rd = new IWRouteData();
        foreach (string k in keys)
        {
            IWCellData cd = _cells[k];
            IWRouteStep step = new IWRouteStep();
            step.x = cd.x;
            step.y = cd.y;
            if (rd.path.Count == 0)
                step.entry = startEntry;
            else
            {
                IWRouteStep prev = rd.path[rd.path.Count - 1];
                prev.exit = GetDirection(prev.x, prev.y, step.x, step.y);
                step.entry = Opposite(prev.exit);
            }
            rd.path.Add(step);
        }
        return rd;
    }

    /// <summary>
    /// Follows the route from the next Update, after the caller's own work on it: shows its arrows,
    /// tells the target once its cell is loaded and raises the progress as the player crosses cells.
    /// </summary>
    public void SetRoute(IWRouteData rd)
    {
        HideDirectionArrows();
        _route = rd;
        ResolveDestination();
        _followRoute = true;
    }

    void ResolveDestination()
    {
        IWDestination dest = _route.destination;
        if (dest == null || dest.Asset != null)
            return;
        IWCellData cd = _cells[dest.X + "_" + dest.Y];
        if (cd.cell == null)
            return;
        dest.Asset = cd.cell.Assets[dest.Index];
        if (OnNextTarget != null)
            OnNextTarget(new object[] { dest, _route });
    }

    void FollowRoute(IWCell cell)
    {
        _followRoute = false;
        if (_route == null)
            return;

        int idx = -1;
        for (int i = 0; i < _route.path.Count; i++)
        {
            if (_route.path[i].x == cell.X && _route.path[i].y == cell.Y)
                idx = i;
        }

        if (idx < 0)
        {
            // Off the route: a new way to the same cell from here.
            IWRouteStep last = _route.path[_route.path.Count - 1];
            IWRouteData rd = FindRoute(cell, cell.GetEntryDirection(_player != null ? _player.Waypoint : null), last.x, last.y,
                IWDirection.IWNorth | IWDirection.IWEast | IWDirection.IWSouth | IWDirection.IWWest);
            if (rd == null)
            {
                HideDirectionArrows();
                _route = null;
                return;
            }
            HideDirectionArrows();
            _route.path = rd.path;
            idx = 0;
        }

        _route.pathidx = idx;
        ShowRouteArrows();
        if (OnPathUpdated != null)
            OnPathUpdated(_route);

        if (idx == _route.path.Count - 1)
        {
            IWRouteData reached = _route;
            _route = null;
            if (OnTargetReached != null)
                OnTargetReached(new object[] { reached.destination, reached, idx, reached.path.Count });
        }
    }

    void ShowRouteArrows()
    {
        for (int i = 0; i < _route.path.Count; i++)
        {
            IWRouteStep step = _route.path[i];
            IWCellData cd = _cells[step.GetKey()];
            if (cd.cell == null)
                continue;
            if (i >= _route.pathidx)
                cd.cell.ShowDirectionArrow(step.entry, step.exit);
            else
                cd.cell.HideDirectionArrow();
        }
    }

    public void HideDirectionArrows()
    {
        foreach (IWCellData cd in _cells.Values)
        {
            if (cd.cell != null)
                cd.cell.HideDirectionArrow();
        }
    }

    public static IWDirection Opposite(IWDirection dir)
    {
        if (dir == IWDirection.IWNorth)
            return IWDirection.IWSouth;
        if (dir == IWDirection.IWSouth)
            return IWDirection.IWNorth;
        if (dir == IWDirection.IWEast)
            return IWDirection.IWWest;
        return IWDirection.IWEast;
    }

    /// <summary>
    /// The side of cell x_y that leads to the next cell nx_ny.
    /// </summary>
    static IWDirection GetDirection(int x, int y, int nx, int ny)
    {
        if (ny > y)
            return IWDirection.IWNorth;
        if (ny < y)
            return IWDirection.IWSouth;
        if (nx > x)
            return IWDirection.IWEast;
        return IWDirection.IWWest;
    }

    static string NeighbourKey(int x, int y, IWDirection dir)
    {
        if (dir == IWDirection.IWNorth)
            y++;
        else if (dir == IWDirection.IWSouth)
            y--;
        else if (dir == IWDirection.IWEast)
            x++;
        else
            x--;
        return x + "_" + y;
    }

    /// <summary>
    /// Heading in degrees about the up axis that faces the side: north 0, east 90.
    /// </summary>
    public static float GetAngle(IWDirection dir)
    {
        if (dir == IWDirection.IWEast)
            return 90;
        if (dir == IWDirection.IWSouth)
            return 180;
        if (dir == IWDirection.IWWest)
            return 270;
        return 0;
    }
}
