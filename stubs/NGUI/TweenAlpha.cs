// Stand-in for NGUI's TweenAlpha (library not available here).
using UnityEngine;

/// <summary>
/// Fades the alpha of the widget or panel on its object (or, lacking one, below it).
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect _rect;

	UIRect cachedRect
	{
		get
		{
			if (_rect == null)
			{
				_rect = GetComponent<UIRect>();
				if (_rect == null)
					_rect = GetComponentInChildren<UIRect>();
			}
			return _rect;
		}
	}

	public float value
	{
		get { return cachedRect.alpha; }
		set { cachedRect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
