using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An asset of the map: its prefab id, its place in the cell (pos0 the local position, pos1 the
/// local rotation in degrees), its custom data as its SerializeCustom writes it, and what kind of
/// route target it is.
/// </summary>
public class IWAssetData
{
    public int prefabid;
    public Vector3 pos0;
    public Vector3 pos1;
    public object custom;
    public IWDestinationType destination;

    /// <summary>
    /// Reads {"prefab": id, "pos": [x, y, z], "rot": [x, y, z], "custom": ..., "dest": type}; rot,
    /// custom and dest may be left out.
    /// </summary>
    public IWAssetData(Dictionary<string, object> dict)
    {
        prefabid = SSTools.GetDictInt("prefab", dict);
        pos0 = ReadVector("pos", dict);
        pos1 = ReadVector("rot", dict);
        if (dict.ContainsKey("custom"))
            custom = dict["custom"];
        destination = (IWDestinationType)SSTools.GetDictInt("dest", dict);
    }

    static Vector3 ReadVector(string key, Dictionary<string, object> dict)
    {
        if (!dict.ContainsKey(key))
            return Vector3.zero;
        IList l = dict[key] as IList;
        return new Vector3(Convert.ToSingle(l[0]), Convert.ToSingle(l[1]), Convert.ToSingle(l[2]));
    }
}
