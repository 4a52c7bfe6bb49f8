using UnityEngine;

/// <summary>
/// A wheel set of a vehicle (a child of its VehicleProperties), with ownership kept in the local
/// player's item list. The truck shows the wheel object of the same name.
/// </summary>
public class WheelProperties : MonoBehaviour
{
    public int ID;
    public string IAPId;
    public string Name;
    public int Price;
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
