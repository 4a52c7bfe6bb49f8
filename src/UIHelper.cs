using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the on-screen widgets the player touches in the scene: buttons (tapped) and
/// controls held or dragged (steering, accelerator, sliders). Each scene clears it on waking.
/// </summary>
public class UIHelper
{
    private List<UIWidget> _widgets = new List<UIWidget>();
    private List<bool> _buttons = new List<bool>();

    private static UIHelper _instance;
    public static UIHelper Instance
    {
        get
        {
            if (_instance == null)
                _instance = new UIHelper();
            return _instance;
        }
    }

    public void Clear()
    {
        _widgets.Clear();
        _buttons.Clear();
    }

    public void Add(UIButton button)
    {
        AddWidget(button.GetComponent<UIWidget>(), true);
    }

    public void AddWidget(UIWidget widget, bool button)
    {
        if (widget == null || _widgets.Contains(widget))
            return;
        _widgets.Add(widget);
        _buttons.Add(button);
    }

    /// <summary>
    /// Adds every widget of root and of its children, inactive ones included.
    /// </summary>
    public void AddAll(Transform root, bool button)
    {
        AddWidget(root.GetComponent<UIWidget>(), button);
        for (int i = 0; i < root.childCount; i++)
        {
            AddAll(root.GetChild(i), button);
        }
    }

    public void RemoveAll(Transform root)
    {
        for (int i = _widgets.Count - 1; i >= 0; i--)
        {
            if (_widgets[i] == null || _widgets[i].transform.IsChildOf(root))
            {
                _widgets.RemoveAt(i);
                _buttons.RemoveAt(i);
            }
        }
    }
}
