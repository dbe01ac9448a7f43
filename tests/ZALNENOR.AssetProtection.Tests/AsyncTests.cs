/*
 * Tests the asynchronous loads by ending frames with Host.RunFrame, which plays the engine's
 * player loop. Until a frame ends, each coroutine stays at its first yield, so callbacks and poll
 * results show the in-progress state. xUnit builds a new instance for every test, so the
 * constructor resets ProtectedFiles before each one.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZALNENOR.AssetProtection.Protected;

namespace ZALNENOR.AssetProtection.Tests
{
    /// <summary>
    /// The loads in the AssetProtection coroutine, over frames that the test runs as the host.
    /// </summary>
    public class AsyncTests
    {
        public AsyncTests()
        {
            ProtectedFiles.Reset();
        }

        /// <summary>
        /// Ends frames as the host does, enough for a load with a dependency to finish.
        /// </summary>
        static void RunFrames()
        {
            // Five frames are a fixed margin. A load that needed more would leave its result null
            // and fail the asserts below.
            for (int frame = 0; frame < 5; frame++) Host.RunFrame();
        }

        [Fact]
        public void LoadAsync_CallsBackWithTheAssetOnceTheDependencyHasLoaded()
        {
            ProtectedTexture texture = new ProtectedTexture("Textures/Hero");
            Object loaded = null;
            Material dependency = null;

            // The callback loads the dependency synchronously and checks that it is ready by the
            // time the asset is handed over.
            texture.LoadAsync(_Asset =>
            {
                loaded = _Asset;
                dependency = ProtectedResources.Load<Material>("Materials/Base");
            });
            Assert.Null(loaded);
            RunFrames();

            Assert.Equal("hero", loaded.name);
            // The handle's property holds the very object passed to the callback.
            Assert.Same(loaded, texture.Texture);
            Assert.Equal("base", dependency.name);
        }

        [Fact]
        public void LoadAsync_PollReturnsFalseWhileLoadingAndTrueOnceLoaded()
        {
            ProtectedSprite sprite = new ProtectedSprite("Sprites/Icon");

            // Called without a callback, LoadAsync works as a poll: false starts or continues the
            // load, and true means it is done.
            Assert.False(sprite.LoadAsync());
            Assert.True(sprite.IsLoadingAync);
            RunFrames();

            Assert.False(sprite.IsLoadingAync);
            Assert.True(sprite.LoadAsync());
            Assert.Equal("icon", sprite.Sprite.name);
        }

        [Fact]
        public void LoadAsync_WithoutEncryptedFileFallsBackToResources()
        {
            Object loaded = null;

            new ProtectedTexture("Textures/Plain").LoadAsync(_Asset => loaded = _Asset);
            RunFrames();

            // The capital P is the file name in Resources, not a bundle entry name, so it shows
            // the fallback was taken.
            Assert.Equal("Plain", loaded.name);
        }

        [Fact]
        public void LoadScenePathAsync_CallsBackWithTheScenePath_AlsoForASecondRequest()
        {
            List<string> paths = new List<string>();

            ProtectedResources.LoadScenePathAsync("Scenes/Level", paths.Add);
            // A second request made before any frame ends must also be answered, not dropped.
            ProtectedResources.LoadScenePathAsync("Scenes/Level", paths.Add);
            Assert.Empty(paths);
            RunFrames();
            // This one comes after the load has finished. The assertion expects its callback
            // without another frame.
            ProtectedResources.LoadScenePathAsync("Scenes/Level", paths.Add);

            Assert.Equal(new[] { "Assets/Scenes/Level.unity", "Assets/Scenes/Level.unity", "Assets/Scenes/Level.unity" }, paths);
        }

        [Fact]
        public void LoadScenePathAsync_GoesOnWithADependencyLoadedSynchronouslyBefore()
        {
            string path = null;
            // The dependency is already cached, so the asynchronous scene load has to go on
            // without waiting for it.
            ProtectedResources.Load("Materials/Base");

            ProtectedResources.LoadScenePathAsync("Scenes/Level", _Path => path = _Path);
            RunFrames();

            Assert.Equal("Assets/Scenes/Level.unity", path);
        }
    }
}
