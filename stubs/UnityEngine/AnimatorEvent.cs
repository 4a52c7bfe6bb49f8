// Part of the stand-in for Unity's UnityEngine.Animator: an animation event the host added (engine not available here).
namespace UnityEngine
{
	internal class AnimatorEvent
	{
		public float Time;
		public string Method;
	}
}
