using UnityEngine;

/// <summary>
/// Values carried by a menu item or button for the code that handles it.
/// </summary>
public class Tag : MonoBehaviour
{
    public int IntValue;
    public string StringValue;
    public object ObjectValue;
}
