using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Shared helpers: the callback delegates, typed reads from parsed JSON dictionaries, time,
/// request signing, transform search and colours.
/// </summary>
public static class SSTools
{
    public delegate void Callback();
    public delegate void CallbackArg(object arg);

    public static Color darkgreen = new Color(0f, 0.5f, 0f, 1f);
    public static Color orange = new Color(1f, 0.5f, 0f, 1f);

    /// <summary>
    /// Values come as int from dictionaries the game builds and as long or double from parsed
    /// JSON. A missing key, or text that is not a number, gives 0.
    /// </summary>
    public static int GetDictInt(string key, IDictionary dict)
    {
        if (!dict.Contains(key))
            return 0;

        object o = dict[key];
        string s = o as string;
        if (s != null)
        {
            int i;
            int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
            return i;
        }
        return System.Convert.ToInt32(o);
    }

    public static long GetDictLong(string key, IDictionary dict)
    {
        if (!dict.Contains(key))
            return 0;

        object o = dict[key];
        string s = o as string;
        if (s != null)
        {
            long l;
            long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l);
            return l;
        }
        return System.Convert.ToInt64(o);
    }

    public static float GetDictFloat(string key, IDictionary dict)
    {
        if (!dict.Contains(key))
            return 0;

        object o = dict[key];
        string s = o as string;
        if (s != null)
        {
            float f;
            float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
            return f;
        }
        return System.Convert.ToSingle(o);
    }

    public static bool GetDictBool(string key, IDictionary dict)
    {
        if (!dict.Contains(key))
            return false;

        object o = dict[key];
        string s = o as string;
        if (s != null)
        {
            bool b;
            bool.TryParse(s, out b);
            return b;
        }
        return System.Convert.ToBoolean(o);
    }

    /// <summary>
    /// A missing key gives null; a number is given as its text.
    /// </summary>
    public static string GetDictString(string key, IDictionary dict)
    {
        if (!dict.Contains(key))
            return null;

        object o = dict[key];
        if (o == null)
            return null;
        string s = o as string;
        if (s != null)
            return s;
        return System.Convert.ToString(o, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Unix time in seconds.
    /// </summary>
    public static int Seconds()
    {
        return (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// MD5 of the text's UTF-8 bytes.
    /// </summary>
    public static byte[] GetMD5(string text)
    {
        return MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
    }

    public static string GetBase64(byte[] data)
    {
        return System.Convert.ToBase64String(data);
    }

    /// <summary>
    /// Base64 for an address: APIManager puts the request and its serial into the path as
    /// segments, so '+' and '/' become '-' and '_' and the '=' padding is dropped.
    /// </summary>
    public static string GetBase64dux(byte[] data)
    {
        return GetBase64(data).Replace('+', '-').Replace('/', '_').TrimEnd('=');
    }

    /// <summary>
    /// Depth first, each child before its own children; inactive children and their subtrees are
    /// skipped unless includeInactive.
    /// </summary>
    public static Transform FindChildTransform(string name, Transform parent, bool includeInactive)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (!includeInactive && !child.gameObject.activeSelf)
                continue;

            if (child.name == name)
                return child;

            Transform found = FindChildTransform(name, child, includeInactive);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// The device as the server records it: model and operating system.
    /// </summary>
    public static string GetDeviceDescription()
    {
        return SystemInfo.deviceModel + ", " + SystemInfo.operatingSystem;
    }
}
