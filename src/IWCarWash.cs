using UnityEngine;

/// <summary>
/// Counts vehicle trigger colliders so the game manager gets one enter and one exit per wash, even
/// when a vehicle has several colliders.
/// </summary>
public class IWCarWash : IWAsset
{

    int _count=0;

    GTSGameManager _ggm;
    public GTSGameManager GGM
    {
        get
        {
            if (_ggm == null)
                _ggm = GameManager.Instance() as GTSGameManager;
            return _ggm;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "IWTrigger")
            return;

        var vim = other.GetComponentInParent<VehicleInputManager>();
        if (vim != null)
        {
            if (_count == 0)
                GGM.OnCarwash(true);
            _count++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag != "IWTrigger")
            return;

        var vim = other.GetComponentInParent<VehicleInputManager>();
        if (vim != null)
        {
            _count--;
            if (_count == 0)
                GGM.OnCarwash(false);
        }
    }

    /// <summary>
    /// Resets the count on re-enable, since exits are missed while the object is inactive; a wash
    /// that was on is ended (a vehicle still inside enters again).
    /// </summary>
    void OnEnable()
    {
        if (_count > 0)
            GGM.OnCarwash(false);
        _count = 0;
    }
}
