/*
 * Describes one hydraulics upgrade whose ownership lives in the local player's item set, keyed by
 * ID.
 */
using UnityEngine;

public class HydraulicsProperties : MonoBehaviour
{
    public int ID;
    public string IAPId;
    public string Name;
    public float Modifier;
    public string SpriteName;
    public int Price;
    public HydraulicsProperties DependsOn;
    public int UnlockValue { get { return 0; } }

    LocalPlayer _local;
    public bool Owned
    {
        get
        {
            if (_local == null)
                _local = LocalPlayer.Instance();
            // ID 0 counts as owned without any lookup.
            return ID == 0 || _local.IsItem(ID);
        }
        set
        {
            if (_local == null)
                _local = LocalPlayer.Instance();
            // Ownership of ID 0 or below cannot be changed, so such an entry keeps whatever the
            // getter reports.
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
