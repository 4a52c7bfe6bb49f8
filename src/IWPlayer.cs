using UnityEngine;

/// <summary>
/// Marks the player's vehicle for the world: the cell it is in and the waypoint it entered by.
/// </summary>
public class IWPlayer : MonoBehaviour
{
    public IWCell Cell;
    public TrafficWaypoint Waypoint;

    static IWPlayer _instance;

    public static IWPlayer Instance
    {
        get { return _instance; }
    }

    public Transform Transf
    {
        get { return transform; }
    }

    void Awake()
    {
        _instance = this;
    }
}
