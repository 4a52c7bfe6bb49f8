// Stand-in for NGUI's TweenColor (library not available here).
using UnityEngine;

/// <summary>
/// Tints the widget on its object.
/// </summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget _widget;

	public Color value
	{
		get
		{
			if (_widget == null)
				_widget = GetComponent<UIWidget>();
			return _widget.color;
		}
		set
		{
			if (_widget == null)
				_widget = GetComponent<UIWidget>();
			_widget.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}
}
