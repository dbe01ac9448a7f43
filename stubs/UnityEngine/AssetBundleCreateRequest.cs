// Stand-in for the Unity engine (UnityEngine.AssetBundleCreateRequest): not the engine, only what the library calls.
namespace UnityEngine
{
    /// <summary>
    /// The bundle of an asynchronous load from memory.
    /// </summary>
    public class AssetBundleCreateRequest
    {
        /// <summary>
        /// The opened bundle, or null.
        /// </summary>
        public AssetBundle assetBundle { get; internal set; }
    }
}
