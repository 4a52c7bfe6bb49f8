// Stand-in for Unity's UnityEngine.Material (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keeps its shader values by name; nothing is drawn.</summary>
	public class Material : Object
	{
		Dictionary<string, float> _floats = new Dictionary<string, float>();

		public Color color = Color.white;

		public void SetFloat(string name, float value)
		{
			_floats[name] = value;
		}

		/// <summary>0 for a value never set.</summary>
		public float GetFloat(string name)
		{
			float value;
			return _floats.TryGetValue(name, out value) ? value : 0f;
		}
	}
}
