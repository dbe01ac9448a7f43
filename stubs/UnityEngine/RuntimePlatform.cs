// Stand-in for the Unity engine (UnityEngine.RuntimePlatform): not the engine, only the values the library names.
namespace UnityEngine
{
    /// <summary>
    /// The platform the game runs on.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        LinuxEditor,
        WSAPlayerX86,
        WSAPlayerX64,
        WSAPlayerARM,
        PS4,
        XboxOne,
        Switch,
    }
}
