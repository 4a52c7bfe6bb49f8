using UnityEngine;

public class IWStreetLight : IWAsset
{
    /// <summary>
    /// Light state is set only on enable from the climate's Night flag; lights do not follow later
    /// day and night changes.
    /// </summary>
    void OnEnable()
    {
        if (IWClimate.Instance)
        {
            var lights = GetComponentsInChildren<Light>();
            foreach(var l in lights)
            {
                l.enabled = IWClimate.Instance.Night;
            }
        }
    }
}
