using UnityEngine;

public static class WorldScene
{
	public const string TrafficLevel = "Traffic";

	public static void Build()
	{
	}

	public static void BuildTraffic()
	{
	}
}
