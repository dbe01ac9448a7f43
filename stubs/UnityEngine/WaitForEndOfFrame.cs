// Stand-in for the Unity engine (UnityEngine.WaitForEndOfFrame): not the engine, only what the library calls.
namespace UnityEngine
{
    /// <summary>
    /// Yielded by a coroutine to go on in the next frame.
    /// </summary>
    public class WaitForEndOfFrame
    {
    }
}
