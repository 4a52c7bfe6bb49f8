// Stand-in for NGUI's UIButton (library not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button runs its onClick with UIButton.current set. It tints the widget on its object: the
/// default colour while enabled, the disabled colour otherwise. isEnabled is a plain flag here
/// (no collider behind it) that Click honours.
/// </summary>
public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool _isEnabled = true;
	[SerializeField] string _normalSprite;
	[SerializeField] Color _defaultColor;
	[SerializeField] Color _disabledColor = Color.grey;
	[SerializeField] bool _initDone;

	public bool isEnabled
	{
		get { return _isEnabled; }
		set
		{
			_isEnabled = value;
			UpdateColor(true);
		}
	}

	/// <summary>
	/// The colour of the widget while the button is enabled; taken from the widget at first use.
	/// </summary>
	public Color defaultColor
	{
		get
		{
			if (!_initDone)
				OnInit();
			return _defaultColor;
		}
		set
		{
			if (!_initDone)
				OnInit();
			_defaultColor = value;
			UpdateColor(true);
		}
	}

	/// <summary>
	/// The sprite shown while the button is in its normal state; set on the sprite at once.
	/// </summary>
	public string normalSprite
	{
		get { return _normalSprite; }
		set
		{
			_normalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null)
				sprite.spriteName = value;
		}
	}

	void OnInit()
	{
		_initDone = true;
		UIWidget widget = GetComponent<UIWidget>();
		_defaultColor = widget != null ? widget.color : Color.white;
	}

	public void UpdateColor(bool instant)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = isEnabled ? defaultColor : _disabledColor;
	}

	/// <summary>
	/// Host: a press of the button. Nothing happens while the button is disabled or its object
	/// inactive.
	/// </summary>
	public void Click()
	{
		if (!isEnabled || !isActiveAndEnabled)
			return;

		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
