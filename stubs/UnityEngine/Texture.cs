// Stand-in for the Unity engine (UnityEngine.Texture): not the engine; there is no renderer, so it has only a name.
namespace UnityEngine
{
    /// <summary>
    /// The engine's Texture asset.
    /// </summary>
    public class Texture : Object
    {
    }
}
