// Stand-in for the Unity engine (UnityEngine.Application): not the engine, only what the library calls.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>
    /// Facts about the running game.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// The player of the operating system this process runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }
    }
}
