// Stand-in for Unity's UnityEngine.AudioClip (engine not available here).
namespace UnityEngine
{
	/// <summary>A sound asset by name only; nothing is played.</summary>
	public class AudioClip : Object
	{
	}
}
