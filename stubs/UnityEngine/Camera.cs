// Stand-in for Unity's UnityEngine.Camera (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keeps its values; nothing is rendered.</summary>
	public class Camera : Behaviour
	{
		static List<Camera> _all = new List<Camera>();

		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;

		public Camera()
		{
			_all.Add(this);
		}

		/// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				_all.RemoveAll(c => !c);
				foreach (Camera c in _all) {
					if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
						return c;
				}
				return null;
			}
		}
	}
}
