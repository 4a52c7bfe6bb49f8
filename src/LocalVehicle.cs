/*
 * Holds a vehicle's id and its container, distance and garbage counters, and converts them to and
 * from a list of four integers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static SSTools;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LocalVehicle
{
    public int _id;
    public int _containers;
    public int _distance;
    public int _garbage;

    public LocalVehicle(int id, int containers, int distance, int garbage)
    {
        _id = id;
        _containers = containers;
        _distance = distance;
        _garbage = garbage;
    }

    /// <summary>
    /// Elements must be boxed longs, since any other boxed type fails the cast; the order matches
    /// Serialize, and a three-element list leaves _garbage at 0.
    /// </summary>
    public LocalVehicle(IList lst)
    {
        _id = (int)(long)lst[0];
        _containers = (int)(long)lst[1];
        _distance = (int)(long)lst[2];
        if(lst.Count > 3)
            _garbage = (int)(long)lst[3];
    }

    public IList Serialize()
    {
        List<int> l = new List<int>();
        l.Add(_id);
        l.Add(_containers);
        l.Add(_distance);
        l.Add(_garbage);

        return l;
    }
}
