// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available here).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// A script. The engine calls its messages (Awake, Start, Update...) by name, found by reflection.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		internal bool _onEnabled;

		/// <summary>
		/// Runs the routine at once up to its first yield; it goes on in later frames.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}
}
