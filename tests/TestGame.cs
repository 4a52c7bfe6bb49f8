using System;
using System.IO;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Starts the game in a test as the start (example/) does: a fresh engine, an empty save in a
/// file of its own, the game's singletons new, and the scene builders of example/ registered.
/// </summary>
public static class TestGame
{
	public static string PrefsPath;

	public static LocalPlayer Local
	{
		get { return LocalPlayer.Instance(); }
	}

	public static GameDataProperties Data
	{
		get { return GameObject.Find("_GameData_").GetComponent<GameDataProperties>(); }
	}

	/// <summary>
	/// The player's selected vehicle.
	/// </summary>
	public static VehicleProperties Vehicle
	{
		get { return Data.GetVehicle(Local.VehicleID); }
	}

	public static GTSGameManager Game
	{
		get { return GameManager.Instance() as GTSGameManager; }
	}

	/// <summary>
	/// The truck the world spawned.
	/// </summary>
	public static VehicleInputManager Truck
	{
		get { return Game.VIM; }
	}

	/// <summary>
	/// A first start on a new device. keepSave: the save of the last start stays (a later start).
	/// </summary>
	public static void Fresh(bool keepSave = false)
	{
		if (!keepSave || PrefsPath == null) {
			PrefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
		}
		Engine.Reset();
		ClearStatic(typeof(LocalPlayer), "_instance");
		ClearStatic(typeof(AchievementManager), "_instance");
		ClearStatic(typeof(IAPManager), "_instance");
		Globals.NextLevelName = null;
		Globals.BillerReady = false;
		WelcomeSheet.gbFirstTime = true;
		PlayGamesPlatform.ResetForTests();
		Advertisement.ResetForTests();
		IronSource.ResetForTests();
		Scenes.RegisterAll();
	}

	static void ClearStatic(Type type, string field)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	/// <summary>
	/// Loads a scene and runs frames of game time.
	/// </summary>
	public static void Load(string scene, float seconds = 1f)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		Engine.Run(seconds);
	}

	/// <summary>
	/// Runs from the intro until the menu's welcome sheet has faded in.
	/// </summary>
	public static void ToMenu()
	{
		Load("Intro", 1f);
		for (int i = 0; i < 60 && !(MenuGameManager.Instance != null && MenuGameManager.Instance.SheetManager.ActiveSheet != null); i++)
			Engine.Run(0.5f);
		Engine.Run(3f);
	}

	/// <summary>
	/// A start up to the welcome sheet; keepSave: a later start on the same device.
	/// </summary>
	public static void Start(bool keepSave = false)
	{
		Fresh(keepSave);
		ToMenu();
		// The first start greets with a message about device identifiers.
		Host.Click("OK");
	}

	/// <summary>
	/// Presses the visible control of that name and lets the game answer.
	/// </summary>
	public static void Click(string name, float seconds = 0.5f)
	{
		if (!Host.Click(name))
			throw new InvalidOperationException("no visible control '" + name + "'\n" + Host.Screen());
		Engine.Run(seconds);
	}

	/// <summary>
	/// From the welcome sheet: Start (the controls the first time, where gearbox is chosen,
	/// then Play) until the world has faded in with the truck spawned.
	/// </summary>
	public static void Drive(string gearbox = null)
	{
		Click("Start", 2f);
		if (gearbox != null)
			Click(gearbox);
		Host.Click("Play");
		for (int i = 0; i < 40 && !(Game != null && Truck != null && !OverlayManager.Instance.IsPlaying()
			&& !OverlayManager.Instance.Black.gameObject.activeSelf); i++)
			Engine.Run(0.5f);
		Assert.NotNull(Truck);
	}

	/// <summary>
	/// A start into the world with the truck spawned (Start, then Drive); keepSave: a later start
	/// on the same device.
	/// </summary>
	public static void Enter(bool keepSave = false, string gearbox = null)
	{
		Start(keepSave);
		Drive(gearbox);
	}

	/// <summary>
	/// Drives to the world object (Host.Drive) and stops there.
	/// </summary>
	public static void At(string name)
	{
		Assert.True(Host.Drive(name), "no object " + name + "\n" + Host.Screen());
		Engine.Run(1f);
	}

	/// <summary>
	/// The text of the label of that name; null when there is none.
	/// </summary>
	public static string Label(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null ? go.GetComponent<UILabel>().text : null;
	}

	/// <summary>
	/// Whether the notice comes up within 15 s (notices show one after another, 3 s each).
	/// </summary>
	public static bool Notified(string text)
	{
		for (int i = 0; i < 30; i++) {
			GameObject shown = GameObject.Find("Notification");
			if (shown != null && shown.GetComponent<UILabel>().text == text)
				return true;
			Engine.Run(0.5f);
		}
		return false;
	}

	/// <summary>
	/// The requests the game sends to its server while the action runs, as APIManager logs them
	/// in beta builds.
	/// </summary>
	public static string Requests(Action action)
	{
		TextWriter err = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		Globals.Beta = true;
		try {
			action();
		} finally {
			Globals.Beta = false;
			Console.SetError(err);
		}
		return log.ToString();
	}
}
