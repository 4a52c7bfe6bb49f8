// Stand-in for NGUI's UIProgressBar (library not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a value from 0 to 1; a change runs onChange with UIProgressBar.current set, while the
/// bar is enabled on an active object (as NGUI's).
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float _value = 1f;

	public float value
	{
		get { return _value; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (_value == val)
				return;
			_value = val;

			if (current == null && isActiveAndEnabled)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}
}
