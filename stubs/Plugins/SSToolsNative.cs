// Stand-in for the game's Android bridge SSToolsNative.StaticInterop (native plugin not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SSToolsNative
{
    /// <summary>
    /// Knows the apps installed on the device (none unless the host sets them) and prints the
    /// store and profile pages it would open.
    /// </summary>
    public class StaticInterop
    {
        static List<string> _installed = new List<string>();

        /// <summary>
        /// Stand-in API: the package names installed on the device.
        /// </summary>
        public static void SetInstalledApps(params string[] packages)
        {
            _installed = new List<string>(packages);
        }

        /// <summary>
        /// How many of the packages are installed.
        /// </summary>
        public static int AppsInstalled(string[] packages)
        {
            int count = 0;
            foreach (string p in packages)
            {
                if (_installed.Contains(p))
                    count++;
            }
            return count;
        }

        public static void ShowAppStorePage(string package, bool details)
        {
            Console.WriteLine("Open store page: market://details?id=" + package);
        }

        /// <summary>
        /// The store page of this game.
        /// </summary>
        public static void CallShowDetailStorePage()
        {
            Console.WriteLine("Open store page: market://details?id=" + Application.identifier);
        }

        public static void CallOpenFacebookProfile()
        {
            Console.WriteLine("Open Facebook profile page");
        }
    }
}
