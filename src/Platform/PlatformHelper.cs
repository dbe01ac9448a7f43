/*
 * Maps Unity's RuntimePlatform values to short platform names and lists the names that are
 * offered. The name from RuntimePlatformToString chooses the per-platform resource folder and file
 * that the manifest loader reads, so each returned name must match that folder.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Platform
{
    internal static class PlatformHelper
    {
        /// <summary>
        /// Editor and player values of the same desktop OS give one name, so the editor resolves
        /// the same path as a build; for example OSXEditor returns "OSX".
        /// </summary>
        public static string RuntimePlatformToString(RuntimePlatform _RuntimePlatform)
        {
            switch(_RuntimePlatform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";

                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "OSX";

                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.LinuxEditor:
                    return "Linux";

                case RuntimePlatform.IPhonePlayer:
                    return "iOS";

                case RuntimePlatform.Android:
                    return "Android";

                case RuntimePlatform.XboxOne:
                    return "XboxOne";

                case RuntimePlatform.PS4:
                    return "PS4";

                case RuntimePlatform.Switch:
                    return "Switch";

                // All three WSA architectures share one name.
                case RuntimePlatform.WSAPlayerARM:
                case RuntimePlatform.WSAPlayerX64:
                case RuntimePlatform.WSAPlayerX86:
                    return "WSA";
            }

            // Any value not listed, such as WebGL, falls through to "Unknown".
            return "Unknown";
        }

        /// <summary>
        /// A new list is built on each call, so callers may change it. Its eight names follow the
        /// switch's order, without "WSA" or "Unknown".
        /// </summary>
        public static List<string> GetAvailablePlatformNames()
        {
            List<string> platformNames = new List<string>();

            // This adds currently available platforms!
            platformNames.Add("Windows");
            platformNames.Add("OSX");
            platformNames.Add("Linux");
            platformNames.Add("iOS");
            platformNames.Add("Android");
            platformNames.Add("XboxOne");
            platformNames.Add("PS4");
            platformNames.Add("Switch");

            return platformNames;
        }
    }
}
