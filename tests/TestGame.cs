using System;
using System.IO;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Starts the game in a test as the start (example/) does: a fresh engine, an empty save in a
/// file of its own, the game's singletons new, and the scene builders of example/ registered.
/// </summary>
public static class TestGame
{
	public static string PrefsPath;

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
	/// Presses the visible control of that name and lets the game answer.
	/// </summary>
	public static void Click(string name, float seconds = 0.5f)
	{
		if (!Host.Click(name))
			throw new InvalidOperationException("no visible control '" + name + "'\n" + Host.Screen());
		Engine.Run(seconds);
	}
}
