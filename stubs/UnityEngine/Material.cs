// Stand-in for the Unity engine (UnityEngine.Material): not the engine; there is no renderer, so it has only a name.
namespace UnityEngine
{
    /// <summary>
    /// The engine's Material asset.
    /// </summary>
    public class Material : Object
    {
    }
}
