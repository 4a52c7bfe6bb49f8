// Stand-in for NGUI's UIEventListener (library not available here).
using UnityEngine;

/// <summary>
/// Hands the presses of its object to a delegate. The host raises them.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void BoolDelegate(GameObject go, bool state);

	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	/// <summary>
	/// Host: the object is pressed (true) or released (false).
	/// </summary>
	public void Press(bool isPressed)
	{
		if (onPress != null)
			onPress(gameObject, isPressed);
	}
}
