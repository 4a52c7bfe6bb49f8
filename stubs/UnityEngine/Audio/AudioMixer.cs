// Stand-in for Unity's UnityEngine.Audio namespace: DepotConfigurator and DepotGrappleHelper name it in a using directive and use nothing from it; AudioMixer is its one type here (engine not available here).
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}
}
