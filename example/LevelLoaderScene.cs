using UnityEngine;

public static class LevelLoaderScene
{
	public static void Build()
	{
	}
}
