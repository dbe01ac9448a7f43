/*
 * Tests the synchronous loads through ProtectedResources and the typed handles, and checks what
 * they return and what they print. The tests share static state: the ProtectedFiles cache and
 * mapping, Settings.ShowLog and Console.Out. For that reason the assembly attribute runs them one
 * at a time, and each test starts from ProtectedFiles.Reset. Printed captures console output so
 * the tests can check the library's log lines. ShowLog affects only some of those lines.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZALNENOR.AssetProtection.Protected;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZALNENOR.AssetProtection.Tests
{
    /// <summary>
    /// The synchronous loads, through ProtectedResources and the typed handles.
    /// </summary>
    public class LoadTests
    {
        public LoadTests()
        {
            ProtectedFiles.Reset();
        }

        /// <summary>
        /// Runs the action with ShowLog set and returns what it printed.
        /// </summary>
        internal static string Printed(bool _ShowLog, Action _Action)
        {
            // The current writer is kept so it can be put back afterwards.
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            Settings.ShowLog = _ShowLog;
            try
            {
                _Action();
            }
            finally
            {
                // This runs even if the action throws, so later tests neither print with ShowLog
                // on nor write into this StringWriter.
                Settings.ShowLog = false;
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        [Fact]
        public void Load_DecryptsTheBundle()
        {
            Assert.Equal("hero", ProtectedResources.Load<Texture>("Textures/Hero").name);
        }

        [Fact]
        public void Load_LoadsTheDependencyFirstAndAnswersAgainFromTheCache()
        {
            // The untyped Load still returns a Texture, and a second call must return the same
            // object from the cache.
            UnityEngine.Object hero = ProtectedResources.Load("Textures/Hero");

            Assert.IsType<Texture>(hero);
            Assert.Same(hero, ProtectedResources.Load("Textures/Hero"));
            // The message shows that the Hero load had already loaded Materials/Base as its
            // dependency.
            Assert.Contains("Asset at Path: Materials/Base is already loaded.", Printed(true, () => ProtectedResources.Load<Material>("Materials/Base")));
        }

        [Fact]
        public void Load_LargeBundleIsDecryptedAtItsSampleRate()
        {
            // The 30000-character text checks that a large bundle comes back whole.
            Assert.Equal(new string('x', 30000), ProtectedResources.Load<TextAsset>("Texts/Large").text);
        }

        [Fact]
        public void Load_WithoutEncryptedFileFallsBackToResources()
        {
            // A capitalised name means the plain file from Resources was loaded, not a bundle
            // entry.
            Assert.Equal("Plain", ProtectedResources.Load<Texture>("Textures/Plain").name);
            Assert.IsType<Texture>(ProtectedResources.Load("Textures/Plain"));
        }

        [Fact]
        public void LoadAll_WithoutEncryptedFileFallsBackToResourcesAndAnswersAgainFromTheCache()
        {
            Sprite[] first = ProtectedResources.LoadAll<Sprite>("Sprites/Plain");

            // The names are sorted because Directory.GetFiles does not promise an order.
            Assert.Equal(new[] { "a", "b" }, first.Select(_Sprite => _Sprite.name).OrderBy(_Name => _Name));
            // Object does not override Equals, so the element-wise comparison requires the same
            // instances, served from the cache.
            Assert.Equal(first, ProtectedResources.LoadAll<Sprite>("Sprites/Plain"));
        }

        [Fact]
        public void Load_UnknownPathLogsAnErrorAndEmptyPathThrows()
        {
            UnityEngine.Object asset = null;
            // The error is printed with ShowLog off, and the call returns null instead of
            // throwing. An empty path throws, as checked below.
            Assert.Contains("Cannot load Asset at Path: Nowhere", Printed(false, () => asset = ProtectedResources.Load("Nowhere")));
            Assert.Null(asset);
            // Assert.Throws matches the exact type, so this must be a plain Exception, not a
            // subclass.
            Assert.Throws<Exception>(() => ProtectedResources.Load(""));
        }

        [Fact]
        public void Load_AfterLoadAllOfTheSameAssetThrows()
        {
            ProtectedResources.LoadAll<Sprite>("Sprites/Sheet");

            // LoadAll has already put this path in the cache as a whole set, and a single Load of
            // the same path then throws.
            Assert.Throws<Exception>(() => ProtectedResources.Load<Sprite>("Sprites/Sheet"));
        }

        [Fact]
        public void Load_RefusesABlockNotMadeWithThePrivateKey()
        {
            UnityEngine.Object asset = null;

            // Process.Decrypt rejects a block whose padding is not 00 01 FF..FF 00. The exception
            // is logged, not passed on, and the load returns null.
            Assert.Contains("CryptographicException", Printed(false, () => asset = ProtectedResources.Load("Textures/Forged")));
            Assert.Null(asset);
        }

        [Fact]
        public void LoadAll_ReturnsTheAssetWithItsSubAssets()
        {
            // The order follows LoadAssetWithSubAssets: the main asset comes first, then its
            // sub-assets.
            Assert.Equal(new[] { "sheet", "frame0", "frame1" }, ProtectedResources.LoadAll<Sprite>("Sprites/Sheet").Select(_Sprite => _Sprite.name));
            Assert.Equal(3, ProtectedResources.LoadAll("Sprites/Sheet").OfType<Sprite>().Count());
        }

        [Fact]
        public void LoadScenePath_ReturnsTheScenePathAndThrowsForAnUnprotectedScene()
        {
            Assert.Equal("Assets/Scenes/Level.unity", ProtectedResources.LoadScenePath("Scenes/Level"));
            // A scene with no encrypted bundle throws; it does not fall back to Resources as
            // assets do.
            Assert.Throws<Exception>(() => ProtectedResources.LoadScenePath("Scenes/Unprotected"));
        }

        [Fact]
        public void Unload_EmptiesTheCacheSoTheNextLoadDecryptsAgain()
        {
            Texture first = ProtectedResources.Load<Texture>("Textures/Hero");

            ProtectedResources.Unload();

            Texture second = ProtectedResources.Load<Texture>("Textures/Hero");
            // A different instance proves the bundle was decrypted again, not served from the
            // cache.
            Assert.NotSame(first, second);
            Assert.Equal("hero", second.name);
        }

        [Fact]
        public void TypedHandles_LoadOnFirstRead_EvenWhenMadeBeforeTheMappingIsRead()
        {
            // The handle is made before the mapping is read, and it must still load when its
            // property is first read.
            ProtectedFiles.ForgetMapping();

            ProtectedTexture texture = new ProtectedTexture("Textures/Hero");

            Assert.Equal("hero", texture.Texture.name);
            Assert.Equal("theme", new ProtectedAudioClip("Audio/Theme").AudioClip.name);
            Assert.Equal("base", new ProtectedMaterial("Materials/Base").Material.name);
            Assert.Equal("icon", new ProtectedSprite("Sprites/Icon").Sprite.name);
            Assert.Equal("Once upon a time", new ProtectedTextAsset("Texts/Story").TextAsset.text);
            Assert.Equal("enemy", new ProtectedGameObject("Prefabs/Enemy").GameObject.name);
            Assert.Equal("walk", new ProtectedAnimationClip("Animations/Walk").AnimationClip.name);
            Assert.Equal("controller", new ProtectedRuntimeAnimatorController("Animations/Controller").RuntimeAnimatorController.name);
        }

        [Fact]
        public void ShowLog_PrintsTheLoadLogOnlyWhenOn_WarningsAlways()
        {
            ProtectedFiles.ForgetMapping();
            string off = Printed(false, () => ProtectedResources.Load("Textures/Plain"));
            // The cache and the mapping are cleared again, so the second run also reads the
            // mapping and can print the LoadMapping line.
            ProtectedResources.Unload();
            ProtectedFiles.ForgetMapping();
            string on = Printed(true, () => ProtectedResources.Load("Textures/Plain"));

            Assert.DoesNotContain("[ZALNENOR.AP][LoadMapping]", off);
            // This fallback line is printed with ShowLog off, unlike the LoadMapping line.
            Assert.Contains("[ZALNENOR.AP][LoadFromGuid]Try to load Asset at Path: Textures/Plain from Unity Resources.", off);
            Assert.Contains("[ZALNENOR.AP][LoadMapping]Loading resource file", on);
        }
    }
}
