/*
 * Holds a static switch for log output that is off by default.
 */
using UnityEngine;

namespace ZALNENOR.AssetProtection
{
    public class Settings
    {
        public static bool ShowLog = false;
    }
}
