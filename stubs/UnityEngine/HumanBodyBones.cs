// Stand-in for Unity's UnityEngine.HumanBodyBones (engine not available here).
namespace UnityEngine
{
	public enum HumanBodyBones
	{
		Hips = 0,
		LeftFoot = 5,
		RightFoot = 6,
		Head = 10
	}
}
