// Stand-in for Unity's UnityEngine.AudioSource (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// Keeps its values and whether it plays; no sound is made. It plays from Play until Stop,
	/// and only while enabled on an active object.
	/// </summary>
	public class AudioSource : Behaviour
	{
		bool _playing;

		public float volume = 1f;

		public bool isPlaying
		{
			get { return _playing && isActiveAndEnabled; }
		}

		public void Play()
		{
			if (isActiveAndEnabled)
				_playing = true;
		}

		public void Stop()
		{
			_playing = false;
		}

		/// <summary>A one-shot sound has no length here, so it leaves nothing playing.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}
}
