// Part of the stand-in for Unity's UnityEngine.Animator: a transition the host added (engine not available here).
using System;

namespace UnityEngine
{
	internal class AnimatorTransition
	{
		public string From;
		public string To;
		/// <summary>Null: at the end of the From state.</summary>
		public Func<Animator, bool> When;
	}
}
