// Stand-in for the Unity engine (UnityEngine.RuntimeAnimatorController): not the engine; there is no renderer, so it has only a name.
namespace UnityEngine
{
    /// <summary>
    /// The engine's RuntimeAnimatorController asset.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
    }
}
