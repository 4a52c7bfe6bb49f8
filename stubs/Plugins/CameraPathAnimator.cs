// Stand-in for Camera Path Animator's CameraPathAnimator (library not available here).
using UnityEngine;

/// <summary>
/// Runs along a camera path over animationDuration seconds, forward or in reverse. No camera is
/// moved here: only the time on the path advances, on the frame loop in scaled time, and stops
/// at either end.
/// </summary>
public class CameraPathAnimator : MonoBehaviour
{
	public float animationDuration = 10f;

	float _time;
	bool _playing;
	bool _reverse;

	/// <summary>
	/// The time on the path, 0 to animationDuration seconds.
	/// </summary>
	public float animationTime
	{
		get { return _time; }
	}

	public void PlayForward()
	{
		_reverse = false;
		_playing = true;
	}

	public void PlayReverse()
	{
		_reverse = true;
		_playing = true;
	}

	/// <summary>
	/// Puts the animation at that time on the path (seconds).
	/// </summary>
	public void Seek(float time)
	{
		_time = Mathf.Clamp(time, 0f, animationDuration);
	}

	void Update()
	{
		if (!_playing)
			return;

		_time += _reverse ? -Time.deltaTime : Time.deltaTime;
		if (_time <= 0f || _time >= animationDuration)
		{
			_time = Mathf.Clamp(_time, 0f, animationDuration);
			_playing = false;
		}
	}
}
