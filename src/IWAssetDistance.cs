/// <summary>
/// How far an asset is drawn. Closest assets show whenever their cell is loaded; Far ones only at
/// full asset quality (IWManager.AssetQuality 0).
/// </summary>
public enum IWAssetDistance
{
    Closest,
    Far
}
