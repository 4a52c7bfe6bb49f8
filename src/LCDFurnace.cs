using UnityEngine;

public class LCDFurnace : MonoBehaviour
{
    /// <summary>
    /// UI Text labels
    /// </summary>
    public UILabel Property1, Property2, Property3;

    /// <summary>
    /// Set labels to corrosponding furnace burn speed and price modifiers
    /// </summary>
    /// <param name="p"></param>
    public void SetDepotMod(DepotProperties p)
    {
        if (p)
        {
            Property1.text = p.Name;
            // Modifiers are fractions; e.g. 0.25 shows "+25%".
            Property2.text = "+" + (p.BurnModifier * 100.0f).ToString() + "% burn speed, +" + (p.PriceModifier * 100.0f).ToString() + "% burn price";
            Property3.text = (p.DependsOn) ? "Requires: " + p.DependsOn.Name : string.Empty;
        }
        else
        {
            Property1.text = string.Empty;
            Property2.text = string.Empty;
            Property3.text = string.Empty;
        }
    }
}
