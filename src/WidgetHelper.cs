using UnityEngine;

/// <summary>
/// The widgets of a composite control (its icon, its caption...), set in the inspector.
/// </summary>
public class WidgetHelper : MonoBehaviour
{
    public UIWidget[] Widgets;
}
