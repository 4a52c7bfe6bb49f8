/// <summary>
/// What an asset of the map is as a route target: 2 trash containers, 3 the depot, 4 fuel stations.
/// </summary>
public enum IWDestinationType
{
    IWDestinationNone = 0,
    IWDestination2 = 2,
    IWDestination3 = 3,
    IWDestination4 = 4
}
