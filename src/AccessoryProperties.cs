/*
 * Describes one purchasable accessory (a chair, floor mat or console) as a component, and reads or
 * writes its ownership through the LocalPlayer singleton, which is fetched on first use.
 */
using UnityEngine;

public enum AccessoryType
{
    None,
    Chair,
    FloorMat,
    Console
};

public class AccessoryProperties : MonoBehaviour
{
    public AccessoryType Type;
    public string Name;
    public string IAPId;
    public int Price;
    public int ID = -1;

    LocalPlayer _local;

    public int UnlockValue
    {
        get { return 0; }
    }

    public bool Owned
    {
        get
        {
            if (_local == null)
            {
                _local = LocalPlayer.Instance();
            }

            // ID 0 counts as owned without asking the player; for example, ID 3 is owned only if
            // IsItem(3) holds.
            return ID == 0 || _local.IsItem(ID);
        }
        set
        {
            if (_local == null)
            {
                _local = LocalPlayer.Instance();
            }

            // IDs of 0 or below are ignored, so the default -1 and item 0 never change stored
            // ownership.
            if (ID > 0)
            {
                if (value)
                {
                    _local.AddItem(ID);
                }
                else
                {
                    _local.RemoveItem(ID);
                }
            }
        }
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }
}
