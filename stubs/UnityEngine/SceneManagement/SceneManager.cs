// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Scenes are built by the host: a builder per name (names match ignoring case). A load is queued
	/// and happens at the start of the next frame; a single load first destroys every root not kept by
	/// DontDestroyOnLoad (or DontSave flags). Awake/OnEnable of the built objects come once the builder
	/// is done, as when Unity loads a scene file.
	/// </summary>
	public sealed class SceneManager
	{
		private class PendingLoad
		{
			public string Name;
			public LoadSceneMode Mode;
			public AsyncOperation Operation;
		}

		private static Dictionary<string, Action> _builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, string> _names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private static List<PendingLoad> _pending = new List<PendingLoad>();
		private static string _activeScene = string.Empty;

		/// <summary>
		/// Registers the builder of a scene (stand-in API for the host).
		/// </summary>
		public static void Register(string name, Action build)
		{
			_builders[name] = build;
			_names[name] = name;
		}

		public static Scene GetActiveScene()
		{
			Scene scene = new Scene();
			scene._name = _activeScene;
			return scene;
		}

		public static void LoadScene(string sceneName)
		{
			Queue(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Queue(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			return Queue(sceneName, mode);
		}

		private static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
		{
			if (sceneName == null || !_builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			PendingLoad load = new PendingLoad();
			load.Name = _names[sceneName];
			load.Mode = mode;
			load.Operation = new AsyncOperation();
			_pending.Add(load);
			return load.Operation;
		}

		/// <summary>
		/// Runs the queued loads (Engine.Frame, at the frame start).
		/// </summary>
		internal static void LoadPending()
		{
			while (_pending.Count > 0)
			{
				PendingLoad load = _pending[0];
				_pending.RemoveAt(0);
				if (load.Mode == LoadSceneMode.Single)
				{
					Engine.DestroyScene();
					_activeScene = load.Name;
				}
				Engine._hold++;
				try
				{
					_builders[load.Name]();
				}
				finally
				{
					Engine._hold--;
				}
				Engine.RefreshAll();
				load.Operation._isDone = true;
			}
		}

		/// <summary>
		/// Drops queued loads and the active scene name; the builders stay (Engine.Reset).
		/// </summary>
		internal static void Reset()
		{
			_pending.Clear();
			_activeScene = string.Empty;
		}
	}
}
