using UnityEngine;

/// <summary>
/// A traffic car: drives at Speed from waypoint to waypoint, picking one of each waypoint's
/// destinations, and from a cell's exit into the neighbour's entry on that side. It is removed
/// where the road ends or its next waypoint's cell was released.
/// </summary>
public class SimpleTraffic : MonoBehaviour
{
    public float Speed = 8;
    public TrafficWaypoint Target;

    /// <summary>
    /// The cell the car drives in.
    /// </summary>
    public IWCell Cell
    {
        get { return Target ? Target.GetComponentInParent<IWCell>() : null; }
    }

    void Update()
    {
        if (!Target)
        {
            Destroy(gameObject);
            return;
        }

        Vector3 to = Target.Transf.position - transform.position;
        float step = Speed * Time.deltaTime;
        if (to.magnitude <= step)
        {
            transform.position = Target.Transf.position;
            Target = NextWaypoint(Target);
            return;
        }
        transform.rotation = Quaternion.LookRotation(to);
        transform.position = transform.position + to.normalized * step;
    }

    TrafficWaypoint NextWaypoint(TrafficWaypoint wp)
    {
        if (wp.Destinations.Length > 0)
            return wp.Destinations[Random.Range(0, wp.Destinations.Length)];

        IWCell cell = wp.GetComponentInParent<IWCell>();
        IWDirection side = cell.GetExitDirection(wp);
        if (side == 0)
            return null;
        IWCell next = cell.GetNeighbour(side);
        if (next == null || !next.IsExit(IWManager.Opposite(side)))
            return null;
        TrafficWaypoint[] entries = next.GetEntries(IWManager.Opposite(side));
        if (entries.Length == 0)
            return null;
        return entries[Random.Range(0, entries.Length)];
    }
}
