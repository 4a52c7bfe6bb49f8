/// <summary>
/// Sides of a cell, as flags so a set of sides fits in one value. 0 means unknown.
/// </summary>
[System.Flags]
public enum IWDirection
{
    IWNorth = 1,
    IWEast = 2,
    IWSouth = 4,
    IWWest = 8
}
