// Stand-in for NGUI's EventDelegate (library not available here).
using System.Collections.Generic;

/// <summary>
/// A callback kept in the lists of NGUI's events (onClick, onChange, onFinished).
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	private Callback _callback;

	public EventDelegate(Callback call)
	{
		_callback = call;
	}

	public bool Execute()
	{
		if (_callback == null)
			return false;
		_callback();
		return true;
	}

	/// <summary>
	/// Runs every delegate of the list. A delegate may change the list while it runs: the loop
	/// goes on from the same place, as NGUI's does.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;

		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count)
					break;
				if (list[i] != del)
					continue;
			}
			++i;
		}
	}

	// Two delegates of the same callback are the same entry, as in NGUI.
	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		if (other == null)
			return false;
		return System.Delegate.Equals(_callback, other._callback);
	}

	public override int GetHashCode()
	{
		return _callback != null ? _callback.GetHashCode() : 0;
	}
}
