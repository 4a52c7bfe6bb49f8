using UnityEngine;

/// <summary>
/// A counter display (the depot's amount and funds) showing one whole number on its label.
/// </summary>
public class NumberDisplay : MonoBehaviour
{
    public UILabel Label;

    private int _number;

    public int Number
    {
        get { return _number; }
        set
        {
            _number = value;
            Label.text = _number.ToString();
        }
    }
}
