// Stand-in for NGUI's UITweener (library not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tweeners. While enabled, a tweener moves its factor from 0 to 1 (forward) or
/// from 1 to 0 (reverse) over its duration, after its delay, and applies the value to its
/// target each frame. At the end it disables itself and runs onFinished with UITweener.current
/// set; the delegates are kept for the next time.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool _started = false;
	float _startTime = 0f;
	float _direction = 1f;
	float _factor = 0f;
	List<EventDelegate> _temp = null;

	/// <summary>
	/// Change of the factor per second; negative while playing in reverse. With no duration
	/// the factor jumps to the end of its direction.
	/// </summary>
	float amountPerDelta
	{
		get
		{
			if (duration == 0f)
				return 1000f * _direction;
			return _direction / duration;
		}
	}

	public float tweenFactor
	{
		get { return _factor; }
		set { _factor = Mathf.Clamp01(value); }
	}

	protected virtual void Start()
	{
		Update();
	}

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;

		if (!_started)
		{
			_started = true;
			_startTime = time + delay;
		}

		if (time < _startTime)
			return;

		_factor += (duration == 0f) ? amountPerDelta : amountPerDelta * delta;

		if (duration == 0f || _factor > 1f || _factor < 0f)
		{
			_factor = Mathf.Clamp01(_factor);
			Sample(_factor, true);
			enabled = false;

			if (current != this)
			{
				UITweener before = current;
				current = this;

				// The delegates run from a copy, so they may set, add or remove delegates; those
				// that ran are kept.
				_temp = onFinished;
				onFinished = new List<EventDelegate>();
				EventDelegate.Execute(_temp);
				for (int i = 0; i < _temp.Count; ++i)
				{
					EventDelegate ed = _temp[i];
					if (ed != null && !onFinished.Contains(ed))
						onFinished.Add(ed);
				}
				_temp = null;

				current = before;
			}
		}
		else
		{
			Sample(_factor, false);
		}
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		SetOnFinished(new EventDelegate(del));
	}

	public void SetOnFinished(EventDelegate del)
	{
		onFinished.Clear();
		onFinished.Add(del);
	}

	public void RemoveOnFinished(EventDelegate del)
	{
		if (onFinished != null)
			onFinished.Remove(del);
		if (_temp != null)
			_temp.Remove(del);
	}

	void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Plays from the current factor in the given direction, as NGUI's: it enables the tweener
	/// and takes the first step at once.
	/// </summary>
	public void Play(bool forward)
	{
		_direction = forward ? 1f : -1f;

		if (!enabled)
		{
			enabled = true;
			_started = false;
		}

		Update();
	}

	/// <summary>
	/// Puts the tweener back at the start of its current direction and applies that value.
	/// </summary>
	public void ResetToBeginning()
	{
		_started = false;
		_factor = (_direction < 0f) ? 1f : 0f;
		Sample(_factor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
