// Stand-in for the Unity engine (UnityEngine.Sprite): not the engine; there is no renderer, so it has only a name.
namespace UnityEngine
{
    /// <summary>
    /// The engine's Sprite asset.
    /// </summary>
    public class Sprite : Object
    {
    }
}
