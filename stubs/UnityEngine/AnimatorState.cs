// Part of the stand-in for Unity's UnityEngine.Animator: a state the host added (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	internal class AnimatorState
	{
		public string Name;
		public float Length;
		/// <summary>By time.</summary>
		public List<AnimatorEvent> Events = new List<AnimatorEvent>();
	}
}
