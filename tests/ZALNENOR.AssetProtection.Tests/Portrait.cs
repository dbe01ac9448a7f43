using UnityEngine;

namespace ZALNENOR.AssetProtection.Tests
{
    /// <summary>
    /// A game's component with asset properties for a ProtectedAssetLoader to fill.
    /// </summary>
    public class Portrait : MonoBehaviour
    {
        public Texture Picture { get; set; }

        public Sprite[] Frames { get; set; }
    }
}
