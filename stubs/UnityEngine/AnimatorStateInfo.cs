// Stand-in for Unity's UnityEngine.AnimatorStateInfo (engine not available here).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		string _name;

		internal AnimatorStateInfo(string name)
		{
			_name = name;
		}

		/// <summary>Matches the state name alone or with the layer ("Base Layer.Load").</summary>
		public bool IsName(string name)
		{
			return _name != null && (name == _name || name == "Base Layer." + _name);
		}
	}
}
