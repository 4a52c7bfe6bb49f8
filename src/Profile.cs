using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's profile on the server, and the stats batches waiting to be sent, oldest first.
/// </summary>
public class Profile
{
    int _id = -1;
    string _name;
    string _uniqueId = System.Guid.NewGuid().ToString();
    bool _saved;
    string _saveKey;
    int _statSerial;
    bool _secure;
    List<Stats> _stats = new List<Stats>();

    /// <summary>
    /// -1 until the server gives one.
    /// </summary>
    public int ID
    {
        get { return _id; }
        set { _id = value; }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public string UniqueId
    {
        get { return _uniqueId; }
        set { _uniqueId = value; }
    }

    /// <summary>
    /// True once the server has created the profile.
    /// </summary>
    public bool Saved
    {
        get { return _saved; }
        set { _saved = value; }
    }

    /// <summary>
    /// The key of the last save the server holds; it signs the save serial.
    /// </summary>
    public string SaveKey
    {
        get { return _saveKey; }
        set { _saveKey = value; }
    }

    public int StatSerial
    {
        get { return _statSerial; }
        set { _statSerial = value; }
    }

    public bool Secure
    {
        get { return _secure; }
        set { _secure = value; }
    }

    /// <summary>
    /// Queues a new batch.
    /// </summary>
    public Stats AddStats()
    {
        Stats s = new Stats();
        _stats.Add(s);
        return s;
    }

    /// <summary>
    /// The oldest queued batch, or null.
    /// </summary>
    public Stats GetNextStats()
    {
        if (_stats.Count == 0)
            return null;
        return _stats[0];
    }

    public void RemoveStats(Stats s)
    {
        _stats.Remove(s);
    }

    public IDictionary Serialize()
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("id", _id);
        d.Add("name", _name);
        d.Add("uniqueid", _uniqueId);
        d.Add("saved", _saved);
        d.Add("savekey", _saveKey);
        d.Add("statserial", _statSerial);

        List<object> stats = new List<object>();
        foreach (Stats s in _stats)
            stats.Add(s.StatDict);
        d.Add("stats", stats);
        return d;
    }

    public void Deserialize(IDictionary d)
    {
        _id = d.Contains("id") ? SSTools.GetDictInt("id", d) : -1;
        _name = SSTools.GetDictString("name", d);
        _uniqueId = SSTools.GetDictString("uniqueid", d);
        _saved = SSTools.GetDictBool("saved", d);
        _saveKey = SSTools.GetDictString("savekey", d);
        _statSerial = SSTools.GetDictInt("statserial", d);

        _stats.Clear();
        if (d.Contains("stats"))
        {
            foreach (object o in d["stats"] as IList)
                _stats.Add(new Stats(o as IDictionary));
        }
    }
}
