// Stand-in for Unity's UnityEngine.AnimatorStateInfo (engine not available here).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		string _name;
		float _normalizedTime;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			_name = name;
			_normalizedTime = normalizedTime;
		}

		/// <summary>Matches the state name alone or with the layer ("Base Layer.Load").</summary>
		public bool IsName(string name)
		{
			return _name != null && (name == _name || name == "Base Layer." + _name);
		}

		/// <summary>Time in the state over its length: 1 at its end, more after.</summary>
		public float normalizedTime
		{
			get { return _normalizedTime; }
		}
	}
}
