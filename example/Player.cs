using UnityEngine;

namespace ZALNENOR.AssetProtection.Example
{
    /// <summary>
    /// The example game's component, filled by a ProtectedAssetLoader on the same GameObject.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public Texture Picture { get; set; }

        public Sprite[] Frames { get; set; }
    }
}
