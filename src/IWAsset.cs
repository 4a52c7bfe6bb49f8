using UnityEngine;

/// <summary>
/// An object placed in a cell from the map. PrefabID is the id the map names it by; the custom
/// data of the map is handed to DeSerializeCustom when it is placed.
/// </summary>
public class IWAsset : MonoBehaviour
{
    public int PrefabID;
    public IWAssetDistance DrawDistance = IWAssetDistance.Closest;

    public virtual void Show(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public virtual object SerializeCustom()
    {
        return null;
    }

    public virtual void DeSerializeCustom(object custom)
    {
    }
}
