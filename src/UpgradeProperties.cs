using UnityEngine;

/// <summary>
/// A powertrain upgrade of a vehicle (a child of its VehicleProperties), with ownership kept in
/// the local player's item list. Engine holds what it adds to the engine (a torque curve added to
/// the base curve, a change of fuel consumption), Gearbox a gearbox that replaces the engine's,
/// FuelTank the litres it adds to the tank.
/// </summary>
public class UpgradeProperties : MonoBehaviour
{
    public int ID;
    public string IAPId;
    public string Name;
    public int Price;
    public string SpriteName;
    public UpgradeProperties DependsOn;
    public EngineData Engine;
    public GearboxData Gearbox;
    public float FuelTank;
    public int UnlockValue { get { return 0; } }

    LocalPlayer _local;
    /// <summary>
    /// ID 0 always counts as owned, and setting it does nothing.
    /// </summary>
    public bool Owned
    {
        get
        {
            if (_local == null)
                _local = LocalPlayer.Instance();
            return ID == 0 || _local.IsItem(ID);
        }
        set
        {
            if (_local == null)
                _local = LocalPlayer.Instance();
            if (ID > 0)
            {
                if (value)
                    _local.AddItem(ID);
                else
                    _local.RemoveItem(ID);
            }
        }
    }
}
