// Stand-in for Unity's UnityEngine.AsyncOperation (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// A scene load under way: done, with progress 1, once the load has happened at a frame start.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool _isDone;

		public bool isDone
		{
			get { return _isDone; }
		}

		public float progress
		{
			get { return _isDone ? 1f : 0f; }
		}
	}
}
