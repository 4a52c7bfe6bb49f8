/*
 * Counts vehicle colliders inside the trigger, so the game manager gets one OnFuelStation(true) on
 * the first entry and one OnFuelStation(false) on the last exit, even for vehicles with several
 * colliders.
 */
using UnityEngine;

public class IWFuelStation : IWAsset
{
    int _counter=0;

    void OnTriggerEnter(Collider other)
    {
        var vim = other.attachedRigidbody.GetComponent<VehicleInputManager>();
        if (vim)
        {
            if (_counter == 0)
                (GameManager.Instance() as CarGameManager).OnFuelStation(true);

            _counter++;
        }

    }

    void OnTriggerExit(Collider other)
    {
        var vim = other.attachedRigidbody.GetComponent<VehicleInputManager>();
        
        if (vim)
        {
            _counter--;
            if (_counter == 0)
                (GameManager.Instance() as CarGameManager).OnFuelStation(false);
        }


    }

    void OnDisable()
    {
        // Exits are missed while the object is disabled, so the count starts over.
        _counter = 0;
    }

}
