using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The typed commands of the start, also used by the tests: what a player would see and press.
/// </summary>
public static class Host
{
	public const float FrameTime = 1f / 30f;

	/// <summary>
	/// Runs one command; returns the seconds of game time to run before the next, or -1 to quit.
	/// </summary>
	public static float Execute(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return 0f;
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0].ToLowerInvariant()) {
		case "screen":
			Console.Write(Screen());
			return 0f;
		case "click":
			Report(Click(arg), "click", arg);
			return 0f;
		case "slide":
			int space = arg.LastIndexOf(' ');
			Report(space > 0 && Slide(arg.Substring(0, space), float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture)), "slide", arg);
			return 0f;
		case "key":
			Key((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
			return 0f;
		case "wait":
			return float.Parse(arg, CultureInfo.InvariantCulture);
		case "drive":
			Report(Drive(arg), "drive", arg);
			return 0f;
		case "pause":
			Engine.SendApplicationPause(true);
			return 0f;
		case "resume":
			Engine.SendApplicationPause(false);
			return 0f;
		case "quit":
			return -1f;
		}
		Console.WriteLine("unknown command: " + line);
		return 0f;
	}

	static void Report(bool done, string command, string arg)
	{
		if (!done)
			Console.WriteLine("no visible " + (command == "drive" ? "object" : "control") + " '" + arg + "'");
	}

	static bool Visible(Component c)
	{
		Behaviour b = c as Behaviour;
		return c.gameObject.activeInHierarchy && (b == null || b.enabled);
	}

	static List<T> VisibleOf<T>() where T : Component
	{
		List<T> found = new List<T>();
		foreach (GameObject go in Engine.AllObjects()) {
			if (!go.activeInHierarchy)
				continue;
			foreach (T c in go.GetComponents<T>()) {
				if (Visible(c))
					found.Add(c);
			}
		}
		return found;
	}

	/// <summary>
	/// Whether the object is (in) the item a list is centred on: the one a sheet of items acts on.
	/// </summary>
	static bool Centred(GameObject go)
	{
		UICenterOnChild centre = NGUITools.FindInParents<UICenterOnChild>(go);
		return centre != null && centre.centeredObject != null && go.transform.IsChildOf(centre.centeredObject.transform);
	}

	/// <summary>
	/// The visible labels with their text (a list's centred item again as "centred"), buttons
	/// enabled or not, toggles and sliders.
	/// </summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in Engine.AllObjects()) {
			if (!go.activeInHierarchy)
				continue;
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && Visible(label) && !string.IsNullOrEmpty(label.text)) {
				sb.AppendLine("label  " + go.name + ": " + label.text);
				if (Centred(go))
					sb.AppendLine("centred " + go.name + ": " + label.text);
			}
			UIButton button = go.GetComponent<UIButton>();
			if (button != null && Visible(button))
				sb.AppendLine("button " + go.name + (button.isEnabled ? "" : " (disabled)"));
			UIToggle toggle = go.GetComponent<UIToggle>();
			if (toggle != null && Visible(toggle))
				sb.AppendLine("toggle " + go.name + (toggle.value ? " [x]" : " [ ]"));
			UISlider slider = go.GetComponent<UISlider>();
			if (slider != null && Visible(slider))
				sb.AppendLine("slider " + go.name + " " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Presses the visible button, or turns on the visible toggle, of that name.
	/// </summary>
	public static bool Click(string name)
	{
		foreach (UIButton b in VisibleOf<UIButton>()) {
			if (string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase) && b.isEnabled) {
				b.Click();
				return true;
			}
		}
		foreach (UIToggle t in VisibleOf<UIToggle>()) {
			if (string.Equals(t.name, name, StringComparison.OrdinalIgnoreCase)) {
				t.value = true;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Drags the slider to the value and keeps the finger on it: the steering and the accelerator
	/// stay there, and spring back to the middle only when let go.
	/// </summary>
	public static bool Slide(string name, float value)
	{
		foreach (UISlider s in VisibleOf<UISlider>()) {
			if (string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase)) {
				s.value = value;
				UIEventListener finger = s.GetComponent<UIEventListener>();
				if (finger != null)
					finger.Press(true);
				return true;
			}
		}
		return false;
	}

	public static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Frame(FrameTime);
		Input.SetKey(key, false);
	}

	/// <summary>
	/// Puts the truck at the named object of the loaded world, facing as it faces, standing in
	/// for driving there. Containers go by their number (Container3).
	/// </summary>
	public static bool Drive(string name)
	{
		GameObject target = null;
		IWManager world = IWManager.Instance;
		foreach (GameObject go in Engine.AllObjects()) {
			if (target == null && world != null && go.activeInHierarchy && go.transform.IsChildOf(world.transform)
				&& string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase))
				target = go;
		}
		foreach (IWTrashContainer c in VisibleOf<IWTrashContainer>()) {
			if (target == null && string.Equals("Container" + c.Number, name, StringComparison.OrdinalIgnoreCase))
				target = c.gameObject;
		}
		GTSGameManager gm = GameManager.Instance() as GTSGameManager;
		if (target == null || gm == null || gm.VIM == null)
			return false;
		gm.VIM.transform.position = target.transform.position;
		gm.VIM.transform.rotation = target.transform.rotation;
		return true;
	}

	/// <summary>
	/// Runs frames of game time, as the start does between commands.
	/// </summary>
	public static void Run(float seconds)
	{
		Engine.Run(seconds);
	}
}
