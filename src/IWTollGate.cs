/*
 * A toll gate asset that counts player-vehicle and traffic colliders separately. When the first
 * player collider enters, the gate opens at once if the price is 0.01 or less; otherwise the game
 * manager is asked to handle payment, and it is notified again when the last collider leaves.
 * Traffic opens the gate on its first entry and closes it on its last exit. Open and Close switch
 * the blocking collider and play the rotation tween. Inactive gates ignore triggers. Ferry, price
 * and Active are saved as a three-item list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class IWTollGate : IWAsset
{
    public bool Ferry;
    public Transform Gate;
    public Collider GateCollider;
    
    TweenRotation _tw;
    int _counter=0;
    int _npccounter = 0;

    /// <summary>
    /// Values of 0.01 or less count as free. For example, 0.005 opens the gate without involving
    /// the game manager.
    /// </summary>
    public float PriceInAdValue = 0.1f;

    public bool Active = true;

    protected void Start()
    {        
        // Open and Close use this tween, so they depend on Start having run.
        _tw = Gate.GetComponent<TweenRotation>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (!Active)
            return;
        var vim = other.attachedRigidbody.GetComponent<VehicleInputManager>();
        if (vim)
        {
            if (_counter == 0)
            {
                if (PriceInAdValue <= 0.01f)
                    Open();
                else
                    (GameManager.Instance() as CarGameManager).OnTollGate(true, this);
            }
            _counter++;
        }
        else
        {
            var vt = other.attachedRigidbody.GetComponent<SimpleTraffic>();
            if (vt)
            {
                if (_npccounter == 0)
                    Open();
                _npccounter++;
            }

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!Active)
            return;
        var vim = other.attachedRigidbody.GetComponent<VehicleInputManager>();
        if (vim)
        {
            _counter--;
            // The exit notice is sent only for priced gates, matching the entry branch. A free
            // gate is not closed here for the player.
            if (_counter == 0 && PriceInAdValue>0.01f)
                (GameManager.Instance() as CarGameManager).OnTollGate(false,this);
        } else
        {
            var vt = other.attachedRigidbody.GetComponent<SimpleTraffic>();
            if (vt)
            {
                _npccounter--;
                if (_npccounter == 0)
                    Close();
            }

        }
    }

    public void Open()
    {
        // Removing the collider lets vehicles pass while the gate is still rotating open.
        GateCollider.enabled = false;
        _tw.enabled = true;
        _tw.PlayForward();
    }


    public void Close()
    {
        GateCollider.enabled = true;
        _tw.enabled = true;
        _tw.PlayReverse();
    }

    /// <summary>
    /// Resets the gate closed with the collider on, and both counters, since exits are missed while
    /// the object is inactive.
    /// </summary>
    void OnDisable()
    {
        _counter = 0;
        _npccounter = 0;
        if (_tw)
        {
            // Resets the tween and the gate rotation, so a later Open starts from the closed pose.
            _tw.ResetToBeginning();
            _tw.enabled = false;
        }
        Gate.localRotation = Quaternion.identity;
        GateCollider.enabled = true;
    }

    public override object SerializeCustom()
    {
        // The item order is fixed, and DeSerializeCustom reads indices 0, 1 and 2 in the same
        // order.
        return new List<object>() { Ferry, PriceInAdValue, Active };
    }

    public override void DeSerializeCustom(object custom)
    {
        var lst = custom as IList;
        if (lst!=null && lst.Count>2)
        {
            Ferry = Convert.ToBoolean(lst[0]);
            // Convert accepts whichever boxed numeric type the deserializer produced, for example
            // a double or a long.
            PriceInAdValue = (float)Convert.ToDouble(lst[1]);
            Active = Convert.ToBoolean(lst[2]);
        }
        else
        {
            // A missing or short list falls back to a priced, active gate that is not a ferry.
            PriceInAdValue = 0.1f;
            Active = true;
            Ferry = false;
        }
    }

}
