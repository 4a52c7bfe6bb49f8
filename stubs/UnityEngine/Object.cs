// Stand-in for Unity's UnityEngine.Object (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine owns. A destroyed object equals null and tests false, as in Unity.
	/// </summary>
	public class Object
	{
		private string _name;
		private HideFlags _hideFlags;
		internal bool _destroyed;

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null ? c.gameObject.name : _name;
			}
			set
			{
				Component c = this as Component;
				if (c != null)
					c.gameObject.name = value;
				else
					_name = value;
			}
		}

		public HideFlags hideFlags
		{
			get { return _hideFlags; }
			set { _hideFlags = value; }
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Clone(original, null, true, position, rotation);
		}

		/// <summary>
		/// Destroys the object at the end of the frame, or t seconds (scaled time) later.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj, float t = 0f)
		{
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		/// <summary>
		/// Keeps the object's root through single scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null)
				go._dontDestroyOnLoad = true;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o._destroyed;
		}
	}
}
