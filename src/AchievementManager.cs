/*
 * A singleton, created on first access, that registers the built-in achievements under their
 * progress keys and stores progress values and unlocked ids. When services are on, it also
 * forwards unlocks and step increments to Google Play Games. SetProgress records a value and hands
 * it to every achievement listed under that key; AddProgress first adds the new amount to the
 * stored value. Serialize and DeSerialize expose the progress and unlocked stores. DeSerialize
 * needs to run before Initialize, because achievements read the unlocked list and stored progress
 * while they are being built and added.
 */
using System.Collections.Generic;
using System.Collections;
using GooglePlayGames;

public class AchievementManager
{
    /// <summary>
    /// Maps each progress key to the achievements listening on it, each still locked when it was
    /// listed. An achievement with two keys sits in two lists.
    /// </summary>
    Dictionary<string, BetterList<Achievement>> _listeners = new Dictionary<string, BetterList<Achievement>>();
    /// <summary>
    /// Ids unlocked so far, without duplicates, kept whether or not services are on.
    /// </summary>
    List<string> _unlocked = new List<string>(); 

    /// <summary>
    /// Last value per key, an int, a float or whatever DeSerialize read; readers convert it on use.
    /// </summary>
    Dictionary<string, object> _progress = new Dictionary<string, object>();
    SSTools.CallbackArg _unlockCallback;
    bool _services;

    static AchievementManager _instance;
    public static AchievementManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AchievementManager();
            return _instance;
        }
    }

    private AchievementManager()
    {
    }

    public SSTools.CallbackArg UnlockCallback
    {
        set { _unlockCallback = value; }
    }

    /// <summary>
    /// Sets the services flag before building achievements because their constructors may read it;
    /// it clears listeners but not progress or unlocked ids, so a repeat call rebuilds
    /// registrations from stored state.
    /// </summary>
    public void Initialize(bool services)
    {
        _services = services;
        _listeners.Clear();

        Add(new Achievement_One());
        Add(new Achievement_Ten());
        Add(new Achievement_TwentyFive());
        Add(new Achievement_Fifty());
        Add(new Achievement_OneHundred());
        Add(new Achievement_FiveHundred());

        Add(new Achievement_FirstDelivery());
        Add(new Achievement_DeliveryMan());

        Add(new Achievement_BeginBurning());
        Add(new Achievement_ItsBurning());
        Add(new Achievement_BurnBabyBurn());
        Add(new Achievement_BurnItAll());

        Add(new Achievement_TurboFan());
        Add(new Achievement_TurboFans());
        Add(new Achievement_TurboFanss());
        Add(new Achievement_Completed());
        Add(new Achievement_MoreCapacity());
        Add(new Achievement_FullCapacity());
        Add(new Achievement_ImprovedVehicle());
        Add(new Achievement_MaxVehicle());
        Add(new Achievement_SideLoader());
        Add(new Achievement_OldSchool());

        Add(new Achievement_Washed());
        Add(new Achievement_MyColor());

        Add(new Achievement_Traveler());
        Add(new Achievement_Explorer());

        Add(new Achievement_TwoIsBetter());
    }

    /// <summary>
    /// An achievement already unlocked is unlocked again, which re-sends it to the service when on,
    /// and is never listed; otherwise stored progress is replayed for each key, and it is listed
    /// under that key only while still locked.
    /// </summary>
    public void Add(Achievement a)
    {
        if (a.Unlocked) // already unlocked
        {
            a.UnlockAchievement();
            return;
        }

        BetterList<Achievement> lst = null;
        for (int i = 0; i < a.Keys.Length; ++i)
        {
            string key = a.Keys[i];
            if (_listeners.ContainsKey(key))
                lst = _listeners[key];
            else
            {
                lst = new BetterList<Achievement>();
                _listeners.Add(key, lst);
            }

            InitializeAchievement(a, key);
            // If the replay unlocked it, it is recorded as unlocked instead of listed, and each
            // later key of the same achievement repeats that unlock.
            if (!a.Unlocked)
                lst.Add(a);
            else
                UnlockAchievement(a);
        }
    }

    /// <summary>
    /// Adds to the stored value, e.g. stored 8 plus 3 reports 11, so listeners receive running
    /// totals.
    /// </summary>
    public void AddProgress(string key, int value)
    {
        if (_progress.ContainsKey(key))
        {
            value += System.Convert.ToInt32(_progress[key]);
        }
        SetProgress(key, value);
    }

    /// <summary>
    /// The stored value is read as a double and narrowed to float before adding; the float total is
    /// then stored and reported.
    /// </summary>
    public void AddProgress(string key, float value)
    {
        if (_progress.ContainsKey(key))
        {
            value += (float)System.Convert.ToDouble(_progress[key]);
        }
        SetProgress(key, value);
    }

    /// <summary>
    /// The value is stored even when nothing listens on the key, so it can be replayed to
    /// achievements added later.
    /// </summary>
    public void SetProgress(string key, object args)
    {
        TrackProgress(key, args);

        if (_listeners.ContainsKey(key))
        {
            BetterList<Achievement> lst = _listeners[key];
            for (int i = 0; i < lst.Count; ++i)
            {
                bool unlocked = lst[i].Unlocked;
                lst[i].Report(key, args);
                // The callback fires only for an achievement that this report unlocked; unlocked
                // entries stay listed.
                if (_unlockCallback != null && !unlocked && lst[i].Unlocked)
                    _unlockCallback(lst[i]);
            }
        }
    }

    /// <summary>
    /// Missing keys read as 0; stored floats are rounded by Convert.ToInt32.
    /// </summary>
    public int GetIntProgress(string key)
    {
        if (_progress.ContainsKey(key))
            return System.Convert.ToInt32(_progress[key]);
        return 0;
    }

    void TrackProgress(string key, object args)
    {
        if (_progress.ContainsKey(key))
            _progress[key] = args;
        else
            _progress.Add(key, args);
    }

    void InitializeAchievement(Achievement a, string key)
    {
        if (_progress.ContainsKey(key))
            a.Initialize(key, _progress[key]);
    }

    /// <summary>
    /// Puts the live progress dictionary and unlocked list into the result rather than copies, and
    /// leaves out empty ones.
    /// </summary>
    public IDictionary Serialize()
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        if (_progress.Count > 0)
            d.Add("progress", _progress);
        if (_unlocked.Count > 0)
            d.Add("unlocked", _unlocked);
        return d;
    }

    /// <summary>
    /// Each section replaces its store only when present; a missing section keeps the current
    /// values.
    /// </summary>
    public void DeSerialize(IDictionary d)
    {
        if (d == null)
            return;

        if (d.Contains("progress"))
        {
            _progress.Clear();
            IDictionary p = d["progress"] as IDictionary;
            foreach (string key in p.Keys)
            {
                _progress.Add(key, p[key]);
            }
        }
        if (d.Contains("unlocked"))
        {
            _unlocked.Clear();
            IList lst = d["unlocked"] as IList;
            for (int i = 0; i < lst.Count; i++)
            {
                _unlocked.Add(lst[i] as string);
            }
        }
    }

    void LocalUnlock(string id)
    {
        if (!_unlocked.Contains(id))
            _unlocked.Add(id);
    }

    public bool IsAchievementUnlocked(Achievement a)
    {
        return (_unlocked.Contains(a.ID));
    }

    public void Clear()
    {
        _progress.Clear();
        _unlocked.Clear();
        _listeners.Clear();
    }

    /// <summary>
    /// With services on, reads the step count for this id from PlayGamesPlatform; otherwise reads
    /// the stored value of the first key, or 0 when absent.
    /// </summary>
    public int GetAchievementProgress(Achievement a)
    {
        if (_services)
        {
            return PlayGamesPlatform.Instance.GetAchievement(a.ID).CurrentSteps;
        }
        else
        {
            int val = 0;
            if (_progress.ContainsKey(a.Keys[0]))
                val = System.Convert.ToInt32(_progress[a.Keys[0]]);
            return val;
        }
    }

    public void UnlockAchievement(Achievement a)
    {
        LocalUnlock(a.ID);

        if (_services)
        {
            PlayGamesPlatform.Instance.UnlockAchievement(a.ID, (bool success) =>
            {
            });
        }
    }

    /// <summary>
    /// Records the unlock locally once steps plus current reach the total, e.g. 7 + 3 &gt;= 10; the
    /// service receives only the step count.
    /// </summary>
    public void IncrementAchievement(Achievement a , int steps, int current, int total)
    {
        if (steps + current >= total)
            LocalUnlock(a.ID);

        if (_services)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(a.ID, steps, (bool success) =>
            {
            });
        }
    }
}
