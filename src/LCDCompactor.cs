using UnityEngine;

/// <summary>
/// Information box on the compactor menu
/// </summary>
public class LCDCompactor : MonoBehaviour
{
    /// <summary>
    /// UI Text labels
    /// 1 - Compactor Name
    /// 2 - Compactor Capacity
    /// 3 - Any requirement (the item it depends on)
    /// </summary>
    public UILabel Property1, Property2, Property3;

    /// <summary>
    /// Set the labels to the corrosponding data in the properties of the unit
    /// </summary>
    /// <param name="p"></param>
    public void Set(CompactorProperties p)
    {
        if (p)
        {
            Property1.text = p.Name;
            Property2.text = p.Capacity + " capacity";
            // The requirement line is empty when the compactor depends on nothing.
            Property3.text = (p.DependsOn)?"Requires: "+p.DependsOn.Name : string.Empty; 
        }
        else
        {
            Property1.text = "-";
            Property2.text = "-";
            Property3.text = "-";
        }
    }
}
