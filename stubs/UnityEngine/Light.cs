// Stand-in for Unity's UnityEngine.Light (engine not available here).
namespace UnityEngine
{
	/// <summary>Keeps its values; nothing is lit.</summary>
	public class Light : Behaviour
	{
		public float intensity = 1f;
		public int cullingMask = -1;
	}
}
