// Stand-in for Unity's UnityEngine.ParticleSystem (engine not available here).
namespace UnityEngine
{
	/// <summary>Keeps its values; no particles are made.</summary>
	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
	}
}
