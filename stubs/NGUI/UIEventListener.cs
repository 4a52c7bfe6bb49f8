// Stand-in for NGUI's UIEventListener (library not available here).
using UnityEngine;

/// <summary>
/// Hands the presses and clicks of its object to delegates. The host raises them.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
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

	/// <summary>
	/// Host: the object is clicked.
	/// </summary>
	public void Click()
	{
		if (onClick != null)
			onClick(gameObject);
	}
}
