using UnityEngine;

/// <summary>
/// A point of a cell's road. Destinations are the waypoints a car may drive to next inside the
/// cell; an exit waypoint has none and leads into the neighbour cell.
/// </summary>
public class TrafficWaypoint : MonoBehaviour
{
    public TrafficWaypoint[] Destinations = new TrafficWaypoint[0];

    public Transform Transf
    {
        get { return transform; }
    }
}
