// Stand-in for Unity's UnityEngine.Input (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The host sets keys, buttons and joystick names (SetKey, SetButton, SetJoystickNames);
	/// they hold until changed. A key or button counts as gone down (or up) in
	/// the first frame that starts after the change.
	/// </summary>
	public static class Input
	{
		static HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> _keysLastFrame = new HashSet<KeyCode>();
		static HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		static HashSet<string> _buttons = new HashSet<string>();
		static HashSet<string> _buttonsLastFrame = new HashSet<string>();
		static HashSet<string> _buttonsDown = new HashSet<string>();
		static HashSet<string> _buttonsUp = new HashSet<string>();
		static Dictionary<string, float> _axes = new Dictionary<string, float>();
		static string[] _joystickNames = new string[0];

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				_keys.Add(key);
			else
				_keys.Remove(key);
		}

		public static void SetButton(string name, bool down)
		{
			if (down)
				_buttons.Add(name);
			else
				_buttons.Remove(name);
		}

		public static void SetJoystickNames(params string[] names)
		{
			_joystickNames = names;
		}

		/// <summary>Called by the engine at the start of each frame.</summary>
		internal static void NextFrame()
		{
			_keysDown = new HashSet<KeyCode>(_keys);
			_keysDown.ExceptWith(_keysLastFrame);
			_keysLastFrame = new HashSet<KeyCode>(_keys);

			_buttonsDown = new HashSet<string>(_buttons);
			_buttonsDown.ExceptWith(_buttonsLastFrame);
			_buttonsUp = new HashSet<string>(_buttonsLastFrame);
			_buttonsUp.ExceptWith(_buttons);
			_buttonsLastFrame = new HashSet<string>(_buttons);
		}

		/// <summary>Called by Engine.Reset: nothing held, no axes, no joysticks.</summary>
		internal static void Reset()
		{
			_keys.Clear();
			_keysLastFrame.Clear();
			_keysDown.Clear();
			_buttons.Clear();
			_buttonsLastFrame.Clear();
			_buttonsDown.Clear();
			_buttonsUp.Clear();
			_axes.Clear();
			_joystickNames = new string[0];
		}

		public static bool GetKey(KeyCode key)
		{
			return _keysLastFrame.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _keysDown.Contains(key);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return _buttonsDown.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return _buttonsUp.Contains(buttonName);
		}

		public static float GetAxisRaw(string axisName)
		{
			float value;
			return _axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static string[] GetJoystickNames()
		{
			return _joystickNames;
		}
	}
}
