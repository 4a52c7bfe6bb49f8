// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An object of the scene: its components (the Transform first), an active flag, tag and layer.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _dontDestroyOnLoad;
		internal bool _dying;
		private Transform _transform;
		private string _tag = "Untagged";
		private int _layer;

		public GameObject(string name)
		{
			this.name = name;
			_transform = (Transform)Engine.Attach(this, typeof(Transform));
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public int layer
		{
			get { return _layer; }
			set { _layer = value; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
				{
					if (!t.gameObject._activeSelf)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Sends Awake/OnEnable or OnDisable to the behaviours of the object and of its children
		/// whose state in the hierarchy changes.
		/// </summary>
		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			_activeSelf = value;
			Engine.Refresh(this);
		}

		public bool CompareTag(string tag)
		{
			return _tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Engine.Attach(this, typeof(T));
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && Engine._hold == 0 && activeInHierarchy)
				Engine.Activate(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < _components.Count; i++)
			{
				if (type.IsInstanceOfType(_components[i]))
					return _components[i];
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			for (int i = 0; i < _components.Count; i++)
			{
				if (_components[i] is T)
					found.Add((T)(object)_components[i]);
			}
			return found.ToArray();
		}

		/// <summary>
		/// This object first, then its children depth first; inactive objects only when asked.
		/// </summary>
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(typeof(T), includeInactive, true, found);
			return found.Count > 0 ? (T)(object)found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(typeof(T), includeInactive, false, found);
			T[] result = new T[found.Count];
			for (int i = 0; i < result.Length; i++)
				result[i] = (T)(object)found[i];
			return result;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, false, found);
			return found.ToArray();
		}

		/// <summary>
		/// This object first, then its parents; only active objects, as in Unity.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null)
					return (T)(object)c;
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		/// <summary>
		/// Calls the method of that name on every MonoBehaviour of the object.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendToObject(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// The first active object of that name; a name with '/' is a path whose last part is the
		/// object (a leading '/' ties the first part to a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject go in Engine.AllObjects())
			{
				if (go.activeInHierarchy && MatchesPath(go, parts, rooted))
					return go;
			}
			return null;
		}

		private static bool MatchesPath(GameObject go, string[] parts, bool rooted)
		{
			Transform t = go._transform;
			int first = rooted ? 1 : 0;
			for (int i = parts.Length - 1; i >= first; i--)
			{
				if (t == null || t.gameObject.name != parts[i])
					return false;
				t = t._parent;
			}
			return !rooted || t == null;
		}

		private void Collect(Type type, bool includeInactive, bool firstOnly, List<Component> found)
		{
			if (includeInactive || activeInHierarchy)
			{
				for (int i = 0; i < _components.Count; i++)
				{
					if (type.IsInstanceOfType(_components[i]))
					{
						found.Add(_components[i]);
						if (firstOnly)
							return;
					}
				}
			}
			for (int i = 0; i < _transform._children.Count; i++)
			{
				_transform._children[i].gameObject.Collect(type, includeInactive, firstOnly, found);
				if (firstOnly && found.Count > 0)
					return;
			}
		}
	}
}
