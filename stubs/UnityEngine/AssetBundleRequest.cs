// Stand-in for the Unity engine (UnityEngine.AssetBundleRequest): not the engine, only what the library calls.
namespace UnityEngine
{
    /// <summary>
    /// The assets of an asynchronous load from a bundle.
    /// </summary>
    public class AssetBundleRequest
    {
        /// <summary>
        /// The loaded asset.
        /// </summary>
        public Object asset { get; internal set; }

        /// <summary>
        /// The loaded asset with its sub-assets.
        /// </summary>
        public Object[] allAssets { get; internal set; }
    }
}
