using UnityEngine;

/// <summary>
/// Game-wide settings and the scene hand-over between loads.
/// </summary>
public static class Globals
{
    /// <summary>
    /// The scene LevelLoader loads next.
    /// </summary>
    public static string NextLevelName;

    /// <summary>
    /// Set once the store has initialised.
    /// </summary>
    public static bool BillerReady;

    public static bool Beta = false;

    /// <summary>
    /// When not empty, replaces APIManager's server address.
    /// </summary>
    public static string API_URL = string.Empty;

    public static string VERSION = "1.0";

    public static string PRIVACY_URL = "https://example.com/privacy";

    public static int WorldId = 0;

    /// <summary>
    /// The store's licence key goes here; none is held.
    /// </summary>
    public static string GooglePlayKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    public static bool ShowFPS = false;

    /// <summary>
    /// Devices with 1 GB of memory or less start on low quality without traffic.
    /// </summary>
    public static bool IsLowMemory()
    {
        return SystemInfo.systemMemorySize <= 1024;
    }
}
