// Stand-in for NGUI's TweenVolume (library not available here).
using UnityEngine;

/// <summary>
/// Fades the volume of the AudioSource on its object.
/// </summary>
public class TweenVolume : UITweener
{
	public float from = 1f;
	public float to = 1f;

	AudioSource _source;

	public AudioSource audioSource
	{
		get
		{
			if (_source == null)
				_source = GetComponent<AudioSource>();
			return _source;
		}
	}

	public float value
	{
		get { return audioSource.volume; }
		set { audioSource.volume = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}
