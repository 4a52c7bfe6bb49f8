// Stand-in for Unity's UnityEngine.AudioListener (engine not available here).
namespace UnityEngine
{
	/// <summary>Keeps the global volume and pause flag; no sound is made.</summary>
	public class AudioListener : Behaviour
	{
		public static bool pause;
	}
}
