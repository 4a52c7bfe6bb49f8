using UnityEngine;

public static class IntroScene
{
	public static void Build()
	{
	}
}
