// Stand-in for Unity's UnityEngine.Coroutine (engine not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A running routine: a stack of enumerators (nested ones on top) and what it waits for.
	/// Yielded by another coroutine, that one waits until this one ends.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal List<IEnumerator> _stack = new List<IEnumerator>();
		internal object _wait;
		internal int _waitFrame;
		internal float _waitUntil;
		internal bool _done;

		internal Coroutine()
		{
		}
	}
}
