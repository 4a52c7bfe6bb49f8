using UnityEngine;

public class IWStreetLight : IWAsset
{
    /// <summary>
    /// Light state is set on enable from the climate's Night flag, and again when the climate is
    /// enabled once the game has set the time; lights do not follow later day and night changes.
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
