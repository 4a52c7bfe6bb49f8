// Stand-in for Unity's UnityEngine.KeyCode (engine not available here).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		N = 110
	}
}
