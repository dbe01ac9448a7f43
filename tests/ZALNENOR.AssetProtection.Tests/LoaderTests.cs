using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZALNENOR.AssetProtection.Behaviour;

namespace ZALNENOR.AssetProtection.Tests
{
    /// <summary>
    /// The ProtectedAssetLoader component, set up as the inspector does and woken by the host.
    /// </summary>
    public class LoaderTests
    {
        public LoaderTests()
        {
            ProtectedFiles.Reset();
        }

        [Fact]
        public void Awake_FillsTheNamedPropertiesAndPassesOverAMissingComponent()
        {
            GameObject gameObject = new GameObject("Hero");
            gameObject.SetActive(false);
            Portrait portrait = gameObject.AddComponent<Portrait>();
            ProtectedAssetLoader loader = gameObject.AddComponent<ProtectedAssetLoader>();
            Serialize(loader, "typeArray", "Missing", "Portrait", "Portrait");
            Serialize(loader, "propertyArray", "Picture", "Picture", "Frames");
            Serialize(loader, "guidArray", "none", ProtectedFiles.GuidOf("Textures/Hero"), ProtectedFiles.GuidOf("Sprites/Icon") + "," + ProtectedFiles.GuidOf("Sprites/Sheet"));

            gameObject.SetActive(true);

            Assert.Equal("hero", portrait.Picture.name);
            Assert.Equal(new[] { "icon", "sheet" }, portrait.Frames.Select(_Sprite => _Sprite.name));
        }

        /// <summary>
        /// Sets a serialized private field, as the host does from the scene's data before Awake.
        /// </summary>
        static void Serialize(ProtectedAssetLoader _Loader, string _Field, params string[] _Values)
        {
            typeof(ProtectedAssetLoader).GetField(_Field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_Loader, _Values);
        }
    }
}
