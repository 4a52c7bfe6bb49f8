using UnityEngine;

/// <summary>
/// The LevelLoader scene: the loading screen that loads Globals.NextLevelName, with its progress,
/// a hint and the loading light.
/// </summary>
public static class LevelLoaderScene
{
	public static void Build()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();

		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIPanel>();

		LevelLoader loader = Ui.Add<LevelLoader>(root.transform, "LevelLoader");
		loader.ProgressLabel = Ui.Label(root.transform, "Progress");
		loader.Hint = Ui.Label(root.transform, "Hint");
		loader.HintTexts = new string[] {
			"Stop next to a container to empty it into the truck.",
			"A full truck unloads at the depot, where the garbage burns into money.",
			"Furnace upgrades at the depot burn the garbage faster.",
			"Keep an eye on the fuel: the station fills the tank."
		};
		loader.FntCache = Ui.Child(root.transform, "FntCache");
		loader.LoadingLight = Ui.Add<Light>(root.transform, "LoadingLight");
	}
}
