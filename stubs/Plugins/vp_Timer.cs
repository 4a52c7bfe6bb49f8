// Stand-in for UFPS's vp_Timer (library not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls a method after a delay, in scaled game time, on the frame loop. The returned timer is
/// the handle: Cancel() stops it, and it is true while it is still to run.
/// </summary>
public class vp_Timer
{
	public delegate void Callback();

	static List<vp_Timer> _timers = new List<vp_Timer>();

	Callback _callback;
	float _dueTime;
	int _iterations;
	float _interval;
	bool _active;

	static vp_Timer()
	{
		Engine.OnUpdate += Update;
	}

	/// <summary>
	/// Runs the callback after delay seconds, then again every interval seconds (the delay when
	/// interval is below 0) until it has run iterations times; 0 iterations runs it for ever.
	/// </summary>
	public static vp_Timer In(float delay, Callback callback, int iterations = 1, float interval = -1f)
	{
		vp_Timer t = new vp_Timer();
		t._callback = callback;
		t._dueTime = Time.time + delay;
		t._iterations = iterations;
		t._interval = interval < 0f ? delay : interval;
		t._active = true;
		_timers.Add(t);
		return t;
	}

	public void Cancel()
	{
		_active = false;
		_timers.Remove(this);
	}

	public static implicit operator bool(vp_Timer t)
	{
		return t != null && t._active;
	}

	/// <summary>
	/// Drops every timer (the engine's reset).
	/// </summary>
	public static void Clear()
	{
		for (int i = 0; i < _timers.Count; ++i)
			_timers[i]._active = false;
		_timers.Clear();
	}

	// Each frame every due timer runs once; a repeating one is due again an interval later.
	static void Update()
	{
		vp_Timer[] due = _timers.ToArray();
		for (int i = 0; i < due.Length; ++i)
		{
			vp_Timer t = due[i];
			if (!t._active || Time.time < t._dueTime)
				continue;

			if (t._iterations > 0)
			{
				t._iterations--;
				if (t._iterations == 0)
					t.Cancel();
			}
			if (t._active)
				t._dueTime = Time.time + t._interval;

			t._callback();
		}
	}
}
