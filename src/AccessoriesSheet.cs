/*
 * Opens the accessory picker for one category: the pressed button's Tag integer selects an
 * AccessoryType, the vehicle's accessories of that type are copied into a new list, and that list
 * and type are handed to the AccessorySheet before it is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccessoriesSheet : GTSMenuSheet
{
    public AccessorySheet Accessory;

    private VehicleInputManager _vim;

    public VehicleInputManager VIM
    {
        get { return _vim; }
        set { _vim = value; }
    }

    public void OnAccessory()
    {
        Tag t = UIButton.current.GetComponent<Tag>();
        List<AccessoryProperties> acc = new List<AccessoryProperties>();

        foreach (AccessoryProperties p in _vim.Accessories)
        {
            if ((int)p.Type == t.IntValue)
            {
                acc.Add(p);
            }
        }

        Accessory.Accessories = acc;
        Accessory.AccessoryType = (AccessoryType)t.IntValue;

        _manager.ActivateSheet(Accessory, false, TransitionTime);
    }
}
