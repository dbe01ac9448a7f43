// Stand-in for the Unity engine (UnityEngine.AnimationClip): not the engine; there is no renderer, so it has only a name.
namespace UnityEngine
{
    /// <summary>
    /// The engine's AnimationClip asset.
    /// </summary>
    public class AnimationClip : Object
    {
    }
}
