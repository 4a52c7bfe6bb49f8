using UnityEngine.SceneManagement;

/// <summary>
/// Registers a builder for each scene the scripts load, as Unity would find them in the build.
/// </summary>
public static class Scenes
{
	public static void RegisterAll()
	{
		SceneManager.Register("Intro", IntroScene.Build);
		SceneManager.Register("LevelLoader", LevelLoaderScene.Build);
		SceneManager.Register("Menu", MenuScene.Build);
		SceneManager.Register("IW_World", WorldScene.Build);
		SceneManager.Register(WorldScene.TrafficLevel, WorldScene.BuildTraffic);
	}
}
