/// <summary>
/// How far an asset is drawn. Closest assets show whenever their cell is loaded.
/// </summary>
public enum IWAssetDistance
{
    Closest
}
