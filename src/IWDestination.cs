/// <summary>
/// The target of a route: an asset of the map at cell X_Y (Index in the cell's assets). Asset is
/// the placed object while that cell is loaded, null otherwise.
/// </summary>
public class IWDestination
{
    public IWAsset Asset;
    public IWAssetData Data;
    public int X;
    public int Y;
    public int Index;

    public IWDestination(int x, int y, int index, IWAssetData data)
    {
        X = x;
        Y = y;
        Index = index;
        Data = data;
    }
}
