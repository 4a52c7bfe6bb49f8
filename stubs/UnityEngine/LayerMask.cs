// Stand-in for Unity's UnityEngine.LayerMask (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A set of layers as bits. The layer names are Unity's built-in ones until the host names
	/// more with SetLayerName.
	/// </summary>
	public struct LayerMask
	{
		static Dictionary<int, string> _names = new Dictionary<int, string>() {
			{ 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
		};

		int _mask;

		public int value
		{
			get { return _mask; }
			set { _mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask._mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask._mask = intVal;
			return mask;
		}

		/// <summary>Host: names a layer (0..31), as the project's tag manager would.</summary>
		public static void SetLayerName(int layer, string name)
		{
			_names[layer] = name;
		}

		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> kv in _names) {
				if (kv.Value == layerName)
					return kv.Key;
			}
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) {
				int layer = NameToLayer(n);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
