// Stand-in for NGUI's UIToggle (library not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A toggle holds a value and runs onChange, with UIToggle.current set, each time it changes.
/// Toggles of the same group (not 0) are exclusive: turning one on turns the others of its
/// group off first, and each of them is heard. A grouped toggle is not turned off by setting
/// its value, only by another of its group turning on (NGUI's default, optionCanBeNone off).
/// Only enabled toggles on active objects take part in their group, as in NGUI.
/// </summary>
public class UIToggle : MonoBehaviour
{
	static List<UIToggle> list = new List<UIToggle>();

	public static UIToggle current;

	public int group = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool _isActive;

	public bool value
	{
		get { return _isActive; }
		set
		{
			if (group == 0 || value)
				Set(value);
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Set(bool state)
	{
		if (_isActive == state)
			return;

		if (state && group != 0)
		{
			UIToggle[] others = list.ToArray();
			for (int i = 0; i < others.Length; ++i)
			{
				UIToggle t = others[i];
				if (t != this && t != null && t.group == group)
					t.Set(false);
			}
		}

		_isActive = state;

		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}
