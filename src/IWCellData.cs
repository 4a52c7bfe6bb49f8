using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A cell of the map: its grid place, its road exits, its sublevel (the special cell prefab it is
/// built from, none for a plain cell) and its assets. cell is the loaded IWCell, null while the
/// cell is not loaded.
/// </summary>
public class IWCellData
{
    public class SubLevel
    {
        public string Name;
    }

    public int x;
    public int y;
    public IWDirection exits;
    public SubLevel sublevel;
    public bool destinations;
    public List<IWAssetData> assets = new List<IWAssetData>();
    public IWCell cell;

    /// <summary>
    /// Reads a cell keyed "x_y": {"exits": ["North", ...], "sublevel": name, "assets": [...]};
    /// sublevel and assets may be left out.
    /// </summary>
    public IWCellData(string key, Dictionary<string, object> dict)
    {
        int idx = key.IndexOf("_");
        x = int.Parse(key.Substring(0, idx));
        y = int.Parse(key.Substring(idx + 1));

        IList names = dict["exits"] as IList;
        foreach (object name in names)
            exits |= (IWDirection)Enum.Parse(typeof(IWDirection), "IW" + name);

        string sub = SSTools.GetDictString("sublevel", dict);
        if (!string.IsNullOrEmpty(sub))
        {
            sublevel = new SubLevel();
            sublevel.Name = sub;
        }

        if (dict.ContainsKey("assets"))
        {
            foreach (object a in dict["assets"] as IList)
            {
                IWAssetData ad = new IWAssetData(a as Dictionary<string, object>);
                assets.Add(ad);
                if (ad.destination != IWDestinationType.IWDestinationNone)
                    destinations = true;
            }
        }
    }

    public string GetKey()
    {
        return x + "_" + y;
    }

    public bool IsExit(IWDirection dir)
    {
        return (exits & dir) != 0;
    }
}
