/// <summary>
/// A road end of a cell: the side it is on and its traffic waypoint.
/// </summary>
public class IWRoadData
{
    public IWDirection direction;
    public TrafficWaypoint waypoint;

    public IWRoadData(IWDirection direction, TrafficWaypoint waypoint)
    {
        this.direction = direction;
        this.waypoint = waypoint;
    }
}
