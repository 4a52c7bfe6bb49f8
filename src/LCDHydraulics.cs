using UnityEngine;

/// <summary>
/// Hydraullics Window
/// 
/// Shows hydraulic modification properties on screen (if any)
/// </summary>
public class LCDHydraulics : MonoBehaviour
{
    /// <summary>
    /// UI Text labels
    /// </summary>
    public UILabel Property1, Property2, Property3;

    /// <summary>
    /// Set labels to the properties of the hydraulic modification
    /// </summary>
    /// <param name="p"></param>
    public void SetHydraulics(HydraulicsProperties p)
    {
        if (p)
        {
            Property1.text = p.Name;
            // The modifier is a fraction; e.g. 0.1 shows "+10% capacity".
            Property2.text = "+" + (p.Modifier * 100.0f).ToString() + "% capacity";
            Property3.text = (p.DependsOn) ? "Requires: " + p.DependsOn.Name : string.Empty;
        }
        else
        {
            Property1.text = "-";
            Property2.text = "-";
            Property3.text = "-";
        }
    }
}
