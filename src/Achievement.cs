/*
 * Defines achievements that watch named progress keys and unlock themselves through the
 * AchievementManager singleton. The base class completes on its first key when a report is true or
 * at least 1. IncrementalAchievement instead tracks a current count against a total and forwards
 * only the growth as steps. Each subclass fixes an id, its keys and a threshold, and some override
 * Report with their own limits. Constructors given an id ask the manager at once whether that id
 * is already unlocked, so the manager's stored state must be loaded before they run.
 */
using UnityEngine;

public class Achievement
{
    /// <summary>
    /// Null when the keys-only constructor is used; the manager records unlocks under this value.
    /// </summary>
    string _id;
    /// <summary>
    /// Progress keys this achievement listens on; the base and incremental Report match only the
    /// first entry.
    /// </summary>
    protected string[] _keys;
    protected bool _completed;

    /// <summary>
    /// Does not consult the manager, so the achievement always starts locked.
    /// </summary>
    public Achievement(string[] keys)
    {
        _keys = keys;
    }

    /// <summary>
    /// Reads the unlocked state from the manager's stored list, so that list must be filled before
    /// construction.
    /// </summary>
    public Achievement(string id, string[] keys)
    {
        _id = id;
        _keys = keys;

        _completed = IsAchievementUnlocked();
    }

    public string[] Keys
    {
        get { return _keys; }
    }

    public bool Unlocked
    {
        get { return _completed; }
    }

    public string ID 
    {
        get { return _id; }
    }

    public virtual void Reset()
    {
    }

    /// <summary>
    /// Replays a stored progress value through Report, so overridden thresholds apply to it as
    /// well.
    /// </summary>
    public virtual void Initialize(string key, object arg)
    {
        Report(key, arg);
    }

    /// <summary>
    /// Keys other than the first, and arguments other than bool, int or float, leave the state
    /// unchanged; once completed, no report changes it.
    /// </summary>
    public virtual void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0])
        {
            if (args is bool)
            {
                _completed = (bool)args;
                if (_completed)
                    UnlockAchievement();
            }
            else if (args is int)
            {
                // Any count of 1 or more completes, e.g. 3 containers unlock at once.
                _completed = System.Convert.ToInt32(args) >= 1;
                if (_completed)
                    UnlockAchievement();
            }
            else if (args is float)
            {
                // Convert.ToInt32 rounds a float to the nearest integer with ties to even, so 0.5
                // does not complete but 0.6 does.
                _completed = System.Convert.ToInt32(args) >= 1;
                if (_completed)
                    UnlockAchievement();
            }
        }
    }

    public virtual void UnlockAchievement()
    {
        AchievementManager.Instance.UnlockAchievement(this);
    }

    /// <summary>
    /// A zero step is dropped; current and total let the manager decide whether this increment
    /// reaches the goal.
    /// </summary>
    protected void IncrementAchievement(int steps, int current, int total)
    {
        if (steps == 0)
            return;

        AchievementManager.Instance.IncrementAchievement(this, steps, current, total);
    }

    protected bool IsAchievementUnlocked()
    {
        return AchievementManager.Instance.IsAchievementUnlocked(this);
    }
}

/// <summary>
/// Forwards only the growth since the last report, so the service receives step increments while
/// Report receives absolute values.
/// </summary>
public class IncrementalAchievement : Achievement
{
    protected int _total;
    protected int _current;

    public IncrementalAchievement(string[] keys) : base(keys) { }

    public IncrementalAchievement(string[] keys, int total) : base(keys)
    {
        _total = total;
    }

    public IncrementalAchievement(string id, string[] keys, int total) : base(id, keys)
    {
        _total = total;
        // Only while still locked, loads saved progress from the manager and completes at once if
        // it already reaches the total.
        if (!this._completed)
        {
            // fill the progress
            _current = AchievementManager.Instance.GetAchievementProgress(this);
            _completed = _current >= _total;
        }
    }

    public int Total
    {
        get { return _total; }
    }

    /// <summary>
    /// Expects running totals: with current 7 and total 10, a report of 10 sends 3 steps, completes
    /// and stores 10; a value below current is ignored.
    /// </summary>
    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0])
        {
            int val = System.Convert.ToInt32(args);
            int delta = val - _current;
            if (delta >= 0)
            {
                // Completion is set first so later reports return early; the manager records the
                // unlock once steps plus current reach the total.
                _completed = val >= _total;
                IncrementAchievement(delta, _current, _total);
                _current = val;
            }
        }
    }

    /// <summary>
    /// Sends the remaining steps, e.g. 6 when 4 of 10 are done; if the achievement was unlocked at
    /// construction, _current stayed 0, so the whole total is sent.
    /// </summary>
    public override void UnlockAchievement()
    {
        IncrementAchievement(_total - _current, _current, _total);
    }
}

/// <summary>
/// Unlocks on the first containers report of 1 or more, or on a true bool, while the incremental
/// siblings below count toward 10, 25, 50, 100 and 500.
/// </summary>
public class Achievement_One : Achievement
{
    public Achievement_One() : base("ACHIEVEMENT_ONE_ID", new string[] { "containers" }) { }
}

public class Achievement_Ten : IncrementalAchievement
{
    public Achievement_Ten() : base("ACHIEVEMENT_TEN_ID", new string[] { "containers" }, 10) { }
}

public class Achievement_TwentyFive : IncrementalAchievement
{
    public Achievement_TwentyFive() : base("ACHIEVEMENT_TWENTYFIVE_ID", new string[] { "containers" }, 25) { }
}

public class Achievement_Fifty : IncrementalAchievement
{
    public Achievement_Fifty() : base("ACHIEVEMENT_FIFTY_ID", new string[] { "containers" }, 50) { }
}
public class Achievement_OneHundred : IncrementalAchievement
{
    public Achievement_OneHundred() : base("ACHIEVEMENT_ONEHUNDRED_ID", new string[] { "containers" }, 100) { }
}

public class Achievement_FiveHundred : IncrementalAchievement
{
    public Achievement_FiveHundred() : base("ACHIEVEMENT_FIVEHUNDRED_ID", new string[] { "containers" }, 500) { }
}

/// <summary>
/// Shares the deliveries key with DeliveryMan, which counts toward 10.
/// </summary>
public class Achievement_FirstDelivery : Achievement
{
    public Achievement_FirstDelivery() : base("ACHIEVEMENT_FIRSTDELIVERY_ID", new string[] { "deliveries" }) { }
}

public class Achievement_DeliveryMan : IncrementalAchievement
{
    public Achievement_DeliveryMan() : base("ACHIEVEMENT_DELIVERYMAN_ID", new string[] { "deliveries" }, 10) { }
}

/// <summary>
/// Each burned achievement reads any argument Convert.ToInt32 accepts, unlike the base Report, and
/// compares the total with its own threshold: 5000 here, then 10000, 50000 and 100000.
/// </summary>
public class Achievement_BeginBurning : Achievement
{
    public Achievement_BeginBurning() : base("ACHIEVEMENT_BEGINBURNING_ID", new string[] { "burned" }) { }

    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0])
        {
            _completed = System.Convert.ToInt32(args) >= 5000;
            if (_completed)
                UnlockAchievement();
        }
    }
}

public class Achievement_ItsBurning : Achievement
{
    public Achievement_ItsBurning() : base("ACHIEVEMENT_ITSBURNING_ID", new string[] { "burned" }) { }

    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0])
        {
            _completed = System.Convert.ToInt32(args) >= 10000;
            if (_completed)
                UnlockAchievement();
        }
    }
}

public class Achievement_BurnBabyBurn : Achievement
{
    public Achievement_BurnBabyBurn() : base("ACHIEVEMENT_BURNBABYBURN_ID", new string[] { "burned" }) { }

    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0])
        {
            _completed = System.Convert.ToInt32(args) >= 50000;
            if (_completed)
                UnlockAchievement();
        }
    }
}

public class Achievement_BurnItAll : Achievement
{
    public Achievement_BurnItAll() : base("ACHIEVEMENT_BURNITALL_ID", new string[] { "burned" }) { }

    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0])
        {
            _completed = System.Convert.ToInt32(args) >= 100000;
            if (_completed)
                UnlockAchievement();
        }
    }
}

/// <summary>
/// The fan achievements accept only int arguments and need 1, 2 or 3 fans; a float or bool report
/// is ignored.
/// </summary>
public class Achievement_TurboFan : Achievement
{
    public Achievement_TurboFan() : base("ACHIEVEMENT_TURBOFAN_ID", new string[] { "fans" }) { }

    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0] && args is int)
        {
            _completed = System.Convert.ToInt32(args) >= 1;
            if (_completed)
                UnlockAchievement();
        }
    }
}

public class Achievement_TurboFans : Achievement
{
    public Achievement_TurboFans() : base("ACHIEVEMENT_TURBOFANS_ID", new string[] { "fans" }) { }

    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0] && args is int)
        {
            _completed = System.Convert.ToInt32(args) >= 2;
            if (_completed)
                UnlockAchievement();
        }
    }
}

public class Achievement_TurboFanss : Achievement
{
    public Achievement_TurboFanss() : base("ACHIEVEMENT_TURBOFANSS_ID", new string[] { "fans" }) { }

    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0] && args is int)
        {
            _completed = System.Convert.ToInt32(args) >= 3;
            if (_completed)
                UnlockAchievement();
        }
    }
}

/// <summary>
/// Shares the second_furnace key with Achievement_Completed, which also needs the fans count.
/// </summary>
public class Achievement_TwoIsBetter : Achievement
{
    public Achievement_TwoIsBetter() : base("ACHIEVEMENT_TWOISBETTER_ID", new string[] { "second_furnace" }) { }
}

/// <summary>
/// Listens on two keys and keeps the last value seen on each, so the reports may arrive in either
/// order.
/// </summary>
public class Achievement_Completed : Achievement
{
    bool _secondFurnace;
    int _fans;
    public Achievement_Completed() : base("ACHIEVEMENT_COMPLETED_ID", new string[] { "second_furnace", "fans" })
    {
    }

    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0])
        {
            if (args is bool)
                _secondFurnace = (bool)args;
        }
        else if (key == _keys[1])
        {
            if (args is int)
                _fans = System.Convert.ToInt32(args);
        }
            
        // Checked after every report, e.g. second_furnace true followed by fans 6 unlocks, while
        // fans 5 does not.
        _completed = _secondFurnace && _fans >= 6;
        if (_completed)
            UnlockAchievement();
    }
}

/// <summary>
/// Unlocks at the first hydraulics report of 1 or more; FullCapacity on the same key needs an int
/// of 4.
/// </summary>
public class Achievement_MoreCapacity : Achievement
{
    public Achievement_MoreCapacity() : base("ACHIEVEMENT_MORECAPACITY_ID", new string[] { "hydraulics" }) { }
}

public class Achievement_FullCapacity : Achievement
{
    public Achievement_FullCapacity() : base("ACHIEVEMENT_FULLCAPACITY_ID", new string[] { "hydraulics" }) { }
    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0] && args is int)
        {
            _completed = System.Convert.ToInt32(args) >= 4;
            if (_completed)
                UnlockAchievement();
        }
    }
}

/// <summary>
/// Unlocks at the first upgrade; MaxVehicle on the same key needs an int of 7.
/// </summary>
public class Achievement_ImprovedVehicle : Achievement
{
    public Achievement_ImprovedVehicle() : base("ACHIEVEMENT_IMPROVEDVEHICLE_ID", new string[] { "upgrades" }) { }
}

public class Achievement_MaxVehicle : Achievement
{
    public Achievement_MaxVehicle() : base("ACHIEVEMENT_MAXVEHICLE_ID", new string[] { "upgrades" }) { }
    public override void Report(string key, object args)
    {
        if (_completed)
            return;

        if (key == _keys[0] && args is int)
        {
            _completed = System.Convert.ToInt32(args) >= 7;
            if (_completed)
                UnlockAchievement();
        }
    }
}

public class Achievement_SideLoader : Achievement
{
    public Achievement_SideLoader() : base("ACHIEVEMENT_SIDELOADER_ID", new string[] { "sideloader" }) { }
}

public class Achievement_OldSchool : Achievement
{
    public Achievement_OldSchool() : base("ACHIEVEMENT_OLDSCHOOL_ID", new string[] { "gazoon" }) { }
}

public class Achievement_Washed : Achievement
{
    public Achievement_Washed() : base("ACHIEVEMENT_WASHED_ID", new string[] { "washed" }) { }
}

public class Achievement_MyColor : Achievement
{
    public Achievement_MyColor() : base("ACHIEVEMENT_MYCOLOR_ID", new string[] { "color" }) { }
}

/// <summary>
/// Distance is converted to a whole number before the delta is taken, so float totals are rounded;
/// Explorer uses the same key with a total of 10000.
/// </summary>
public class Achievement_Traveler : IncrementalAchievement
{
    public Achievement_Traveler() : base("ACHIEVEMENT_TRAVELER_ID", new string[] { "distance" }, 1000) { }
}

public class Achievement_Explorer : IncrementalAchievement
{
    public Achievement_Explorer() : base("ACHIEVEMENT_EXPLORER_ID", new string[] { "distance" }, 10000) { }
}
