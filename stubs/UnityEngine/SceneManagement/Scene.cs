// Stand-in for the Unity engine (UnityEngine.SceneManagement.Scene): not the engine; the library only names the type.
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The engine's scene.
    /// </summary>
    public struct Scene
    {
    }
}
