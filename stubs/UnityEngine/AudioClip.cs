// Stand-in for the Unity engine (UnityEngine.AudioClip): not the engine; there is no renderer, so it has only a name.
namespace UnityEngine
{
    /// <summary>
    /// The engine's AudioClip asset.
    /// </summary>
    public class AudioClip : Object
    {
    }
}
