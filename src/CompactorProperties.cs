using UnityEngine;

/// <summary>
/// A compactor of a truck (listed in its VehicleInputManager), with ownership kept in the local
/// player's item list. Capacity is the garbage it holds before hydraulics.
/// </summary>
public class CompactorProperties : MonoBehaviour
{
    public int ID;
    public string IAPId;
    public string Name;
    public int Price;
    public string SpriteName;
    public CompactorProperties DependsOn;
    public int Capacity;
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
