// Stand-in for Unity's UnityEngine.Events namespace: UpgradeSheet names it in a using directive and uses nothing from it; UnityAction is its one type here (engine not available here).
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
