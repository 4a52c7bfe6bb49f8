// Stand-in for Unity's native player loop (engine not available here): the host drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// The frame loop and the bookkeeping behind objects, messages, coroutines and destroys.
	/// A frame: input, time, pending scene load, Start, FixedUpdate with the physics step (in steps
	/// of fixedDeltaTime catching up with the game time), Update, coroutines, OnUpdate (timers),
	/// LateUpdate, end-of-frame coroutines, pending destroys.
	/// </summary>
	public static class Engine
	{
		private class PendingDestroy
		{
			public Object Target;
			public float Time;
		}

		/// <summary>
		/// Raised every frame after Update and the coroutines (vp_Timer, tweeners).
		/// </summary>
		public static event Action OnUpdate;

		/// <summary>
		/// While above zero, Awake/OnEnable/OnDisable wait (a scene being built, a clone being made).
		/// </summary>
		internal static int _hold;

		private static List<GameObject> _objects = new List<GameObject>();
		private static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static List<Coroutine> _coroutines = new List<Coroutine>();
		private static List<PendingDestroy> _destroys = new List<PendingDestroy>();
		private static Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static float _fixedTime;

		/// <summary>
		/// Every live GameObject, active or not, in the order made.
		/// </summary>
		public static IEnumerable<GameObject> AllObjects()
		{
			return _objects.ToArray();
		}

		/// <summary>
		/// Runs one frame of that many unscaled seconds.
		/// </summary>
		public static void Frame(float seconds)
		{
			Input.NextFrame();
			Time._frameCount++;
			Time._unscaledDeltaTime = seconds;
			Time._realtime += seconds;
			Time._deltaTime = seconds * Time._timeScale;
			Time._time += Time._deltaTime;

			SceneManager.LoadPending();
			RunStarts();

			float frameDelta = Time._deltaTime;
			Time._deltaTime = Time._fixedDeltaTime;
			while (_fixedTime + Time._fixedDeltaTime <= Time._time + 0.0001f)
			{
				_fixedTime += Time._fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics.Step();
			}
			Time._deltaTime = frameDelta;

			CallAll("Update");
			RunCoroutines(false);
			if (OnUpdate != null)
				OnUpdate();
			CallAll("LateUpdate");
			RunCoroutines(true);
			RunDestroys();
		}

		/// <summary>
		/// Runs frames of 1/30 s until that much time has passed.
		/// </summary>
		public static void Run(float seconds)
		{
			for (double passed = 0; passed < seconds - 0.0001; passed += 1.0 / 30)
				Frame(1f / 30);
		}

		/// <summary>
		/// Destroys every object at once (with OnDisable/OnDestroy) and clears time, coroutines,
		/// pending loads and destroys, Input, the quit flag and the PlayerPrefs cache. The scene
		/// builders stay.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in AllObjects())
			{
				if (go.transform._parent == null)
					DestroyNow(go);
			}
			_objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_destroys.Clear();
			_hold = 0;
			_fixedTime = 0;
			Time._time = 0;
			Time._deltaTime = 0;
			Time._unscaledDeltaTime = 0;
			Time._realtime = 0;
			Time._frameCount = 0;
			Time._timeScale = 1f;
			Time._fixedDeltaTime = 0.02f;
			SceneManager.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			global::vp_Timer.Clear();
			Application.QuitRequested = false;
		}

		/// <summary>
		/// Sends OnApplicationPause(paused) to every behaviour of the active objects.
		/// </summary>
		public static void SendApplicationPause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		/// <summary>
		/// Sends a message to every MonoBehaviour of the component's object, enabled or not
		/// (the physics step sends OnTriggerEnter/Exit so).
		/// </summary>
		internal static void SendMessageTo(Component c, string method, object arg)
		{
			SendToObject(c.gameObject, method, arg);
		}

		internal static bool SendToObject(GameObject go, string method, object arg)
		{
			bool received = false;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb._destroyed && Call(mb, method, arg))
					received = true;
			}
			return received;
		}

		private static void SendToAll(string method, object arg)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (!mb._destroyed && mb.gameObject.activeInHierarchy)
					Call(mb, method, arg);
			}
		}

		// ---- objects and components

		internal static void Register(GameObject go)
		{
			_objects.Add(go);
		}

		/// <summary>
		/// Adds a component of that type to the object, without any message.
		/// </summary>
		internal static Component Attach(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				_behaviours.Add(mb);
			return c;
		}

		/// <summary>
		/// Brings the behaviours of the object and its children in line with their state in the
		/// hierarchy: Awake and OnEnable for those now active, OnDisable for those now inactive.
		/// </summary>
		internal static void Refresh(GameObject go)
		{
			if (_hold > 0 || go._destroyed)
				return;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._destroyed)
					continue;
				if (go.activeInHierarchy)
					Activate(mb);
				else
					Deactivate(mb);
			}
			foreach (Transform child in go.transform._children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void RefreshAll()
		{
			foreach (GameObject go in AllObjects())
			{
				if (go.transform._parent == null)
					Refresh(go);
			}
		}

		/// <summary>
		/// Awake once, then OnEnable if the behaviour is enabled, for a behaviour of an active object.
		/// </summary>
		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb._awoken)
			{
				mb._awoken = true;
				Call(mb, "Awake", null);
			}
			if (mb._enabled && !mb._onEnabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
			{
				mb._onEnabled = true;
				Call(mb, "OnEnable", null);
			}
		}

		/// <summary>
		/// OnDisable for a behaviour whose object went inactive; its coroutines stop.
		/// </summary>
		private static void Deactivate(MonoBehaviour mb)
		{
			if (mb._onEnabled)
			{
				mb._onEnabled = false;
				Call(mb, "OnDisable", null);
			}
			StopCoroutines(mb);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (_hold > 0 || !mb._awoken || mb._destroyed || !mb.gameObject.activeInHierarchy)
				return;
			if (mb._enabled && !mb._onEnabled)
			{
				mb._onEnabled = true;
				Call(mb, "OnEnable", null);
			}
			else if (!mb._enabled && mb._onEnabled)
			{
				mb._onEnabled = false;
				Call(mb, "OnDisable", null);
			}
		}

		// ---- destroy

		internal static void QueueDestroy(Object obj, float delay)
		{
			PendingDestroy d = new PendingDestroy();
			d.Target = obj;
			d.Time = Time._time + delay;
			_destroys.Add(d);
		}

		private static void RunDestroys()
		{
			foreach (PendingDestroy d in _destroys.ToArray())
			{
				if (d.Time <= Time._time + 0.0001f)
				{
					_destroys.Remove(d);
					DestroyNow(d.Target);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj._destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
					return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					Unload(mb);
				c._gameObject._components.Remove(c);
				c._destroyed = true;
				return;
			}
			obj._destroyed = true;
		}

		/// <summary>
		/// OnDisable, then OnDestroy (for the behaviours that woke) over the object and its children;
		/// then all of them are gone and the object leaves its parent.
		/// </summary>
		private static void DestroyGameObject(GameObject go)
		{
			if (go._dying)
				return;
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
				g._dying = true;
			foreach (GameObject g in tree)
			{
				foreach (Component c in g._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb._destroyed)
						Unload(mb);
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g._components)
					c._destroyed = true;
				g._destroyed = true;
				_objects.Remove(g);
			}
			Transform parent = go.transform._parent;
			if (parent != null)
				parent._children.Remove(go.transform);
		}

		private static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform._children)
				CollectTree(child.gameObject, tree);
		}

		private static void Unload(MonoBehaviour mb)
		{
			if (mb._onEnabled)
			{
				mb._onEnabled = false;
				Call(mb, "OnDisable", null);
			}
			if (mb._awoken)
				Call(mb, "OnDestroy", null);
			StopCoroutines(mb);
			_behaviours.Remove(mb);
		}

		/// <summary>
		/// A single scene load: every root not kept by DontDestroyOnLoad or DontSave flags goes.
		/// </summary>
		internal static void DestroyScene()
		{
			foreach (GameObject go in AllObjects())
			{
				if (go.transform._parent == null && !go._dontDestroyOnLoad && (go.hideFlags & HideFlags.DontSave) != HideFlags.DontSave)
					DestroyNow(go);
			}
		}

		// ---- messages

		/// <summary>
		/// Calls a message by name on the behaviour: the method of the most derived class that has
		/// it, any access level, with no parameter or one (given arg). A method returning an
		/// IEnumerator runs as a coroutine. An exception is logged and the frame goes on, as in Unity.
		/// </summary>
		private static bool Call(MonoBehaviour mb, string method, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), method);
			if (m == null)
				return false;
			try
			{
				object result = m.GetParameters().Length == 0 ? m.Invoke(mb, null) : m.Invoke(mb, new object[] { arg });
				IEnumerator routine = result as IEnumerator;
				if (routine != null)
					StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return true;
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> methods;
			if (!_methods.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				_methods[type] = methods;
			}
			MethodInfo found;
			if (methods.TryGetValue(name, out found))
				return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
			}
			methods[name] = found;
			return found;
		}

		private static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._started && mb._enabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
					Call(mb, method, null);
			}
		}

		/// <summary>
		/// Start for each enabled behaviour of an active object that has not started; again while
		/// those Starts make new ones.
		/// </summary>
		private static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in _behaviours.ToArray())
				{
					if (!mb._started && mb._awoken && mb._enabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
					{
						mb._started = true;
						any = true;
						Call(mb, "Start", null);
					}
				}
			}
		}

		private static void LogException(Exception e)
		{
			Debug.LogError(e.ToString());
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c._owner = mb;
			c._stack.Add(routine);
			_coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutine(Coroutine c)
		{
			if (c == null)
				return;
			c._done = true;
			_coroutines.Remove(c);
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (ReferenceEquals(c._owner, mb))
					StopCoroutine(c);
			}
		}

		/// <summary>
		/// Runs the coroutine up to its next yield. A yielded enumerator runs nested on top of it.
		/// </summary>
		private static void Step(Coroutine c)
		{
			while (!c._done)
			{
				IEnumerator top = c._stack[c._stack.Count - 1];
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					Finish(c);
					return;
				}
				if (c._done)
					return;
				if (!more)
				{
					c._stack.RemoveAt(c._stack.Count - 1);
					if (c._stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				IEnumerator nested = top.Current as IEnumerator;
				if (nested != null)
				{
					c._stack.Add(nested);
					continue;
				}
				c._wait = top.Current;
				c._waitFrame = Time._frameCount;
				WaitForSeconds seconds = c._wait as WaitForSeconds;
				if (seconds != null)
					c._waitUntil = Time._time + seconds._seconds;
				return;
			}
		}

		/// <summary>
		/// Ends the coroutine; those waiting for it go on at once.
		/// </summary>
		private static void Finish(Coroutine c)
		{
			StopCoroutine(c);
			foreach (Coroutine waiting in _coroutines.ToArray())
			{
				if (ReferenceEquals(waiting._wait, c) && !waiting._done)
					Step(waiting);
			}
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (!c._done && Ready(c, endOfFrame))
					Step(c);
			}
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c._wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (c._wait is WaitForSeconds)
				return Time._time >= c._waitUntil;
			Coroutine other = c._wait as Coroutine;
			if (other != null)
				return other._done;
			AsyncOperation op = c._wait as AsyncOperation;
			if (op != null)
				return op.isDone;
			return Time._frameCount > c._waitFrame;
		}

		// ---- Instantiate

		/// <summary>
		/// Clones a GameObject (or the object of a component) with its whole hierarchy; references
		/// into the original hierarchy point at the clones. Awake/OnEnable come once it is all built.
		/// </summary>
		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			Component comp = original as Component;
			GameObject source = comp != null ? comp.gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			_hold++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, map);
				foreach (KeyValuePair<object, object> pair in map)
				{
					Component from = pair.Key as Component;
					if (from != null && !(from is Transform))
						CopyComponent(from, (Component)pair.Value, map);
				}
				clone.name = source.name + "(Clone)";
				Transform t = clone.transform;
				if (parent != null)
				{
					t._parent = parent;
					parent._children.Add(t);
				}
				if (placed)
				{
					t.position = position;
					t.rotation = rotation;
				}
			}
			finally
			{
				_hold--;
			}
			Refresh(clone);
			return comp != null ? (Object)map[comp] : clone;
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			go._activeSelf = source._activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			Transform from = source.transform;
			Transform to = go.transform;
			to._localPosition = from._localPosition;
			to._localRotation = from._localRotation;
			to._localScale = from._localScale;
			map[source] = go;
			map[from] = to;
			foreach (Component c in source._components)
			{
				if (!(c is Transform))
					map[c] = Attach(go, c.GetType());
			}
			foreach (Transform child in from._children)
			{
				GameObject childClone = CloneTree(child.gameObject, map);
				childClone.transform._parent = to;
				to._children.Add(childClone.transform);
			}
			return go;
		}

		/// <summary>
		/// A script of the game gets its public and [SerializeField] fields; a stand-in component
		/// (its type in this assembly) gets all its fields. The engine's own fields stay.
		/// </summary>
		private static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
		{
			Behaviour b = from as Behaviour;
			if (b != null)
				((Behaviour)to)._enabled = b._enabled;
			CopyFields(from, to, map, from.GetType().Assembly == typeof(Object).Assembly);
		}

		private static void CopyFields(object from, object to, Dictionary<object, object> map, bool all)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!all && (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			}
		}

		/// <summary>
		/// References to objects of the cloned hierarchy become their clones; arrays, lists and
		/// dictionaries are copied; instances of [Serializable] classes and of stand-in classes are
		/// copied field by field; other values are shared.
		/// </summary>
		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
				return null;
			if (value is Object)
			{
				object clone;
				return map.TryGetValue(value, out clone) ? clone : value;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string || value is Delegate || depth > 10)
				return value;
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Array from = (Array)value;
				Array to = Array.CreateInstance(type.GetElementType(), from.Length);
				for (int i = 0; i < from.Length; i++)
					to.SetValue(CopyValue(from.GetValue(i), map, depth + 1), i);
				return to;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList to = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					to.Add(CopyValue(item, map, depth + 1));
				return to;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary to = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry entry in (IDictionary)value)
					to[entry.Key] = CopyValue(entry.Value, map, depth + 1);
				return to;
			}
			bool stand = type.Assembly == typeof(Object).Assembly;
			if (stand || (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map, stand);
				return copy;
			}
			return value;
		}
	}
}
