/*
 * Runs the library end to end outside the engine: it points Host at a Resources folder, prints
 * what the synchronous loads return, and then starts two asynchronous loads. Those finish only as
 * the loop calls Host.RunFrame, which advances each waiting coroutine by one yield. Last, it fills
 * a ProtectedAssetLoader's serialized fields while its GameObject is inactive and activates it.
 * Activation runs Awake, which sets the Player's properties.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using ZALNENOR.AssetProtection.Behaviour;
using ZALNENOR.AssetProtection.Protected;

namespace ZALNENOR.AssetProtection.Example
{
    /// <summary>
    /// Does Unity's part, its Resources and its frames, and calls the library as game code does.
    /// </summary>
    internal static class Program
    {
        static void Main()
        {
            // Resources.Load searches this folder for files by path without extension, so the
            // example needs a Resources folder next to its binaries.
            Host.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
            Settings.ShowLog = true;

            Console.WriteLine("Load: " + ProtectedResources.Load<Texture>("Textures/Hero").name);
            Console.WriteLine("LoadAll: " + string.Join(", ", ProtectedResources.LoadAll<Sprite>("Sprites/Sheet").Select(_Sprite => _Sprite.name)));
            Console.WriteLine("ProtectedTextAsset: " + new ProtectedTextAsset("Texts/Story").TextAsset.text);
            Console.WriteLine("LoadScenePath: " + ProtectedResources.LoadScenePath("Scenes/Level"));
            ProtectedResources.Unload();
            Console.WriteLine("Unload: the next load decrypts again");

            // Null means still loading; each callback sets its value once.
            string loadedAsset = null;
            string loadedScenePath = null;
            // StartCoroutine runs only to the first yield, so neither callback has fired when this
            // line returns.
            new ProtectedTexture("Textures/Hero").LoadAsync(_Asset => loadedAsset = _Asset.name);
            ProtectedResources.LoadScenePathAsync("Scenes/Level", _Path => loadedScenePath = _Path);
            // There is no frame cap: the loop ends only once both callbacks have run.
            for (int frame = 1; loadedAsset == null || loadedScenePath == null; frame++)
            {
                Host.RunFrame();
                Console.WriteLine("Frame " + frame + ": LoadAsync " + (loadedAsset ?? "loading") + ", LoadScenePathAsync " + (loadedScenePath ?? "loading"));
            }

            GameObject gameObject = new GameObject("Player");
            // AddComponent defers Awake on an inactive GameObject, so the loader's fields can be
            // set before its Awake reads them.
            gameObject.SetActive(false);
            Player player = gameObject.AddComponent<Player>();
            ProtectedAssetLoader loader = gameObject.AddComponent<ProtectedAssetLoader>();
            Serialize(loader, "typeArray", "Player", "Player");
            Serialize(loader, "propertyArray", "Picture", "Frames");
            Serialize(loader, "guidArray", "bc3e1be2d76bdf4a13f2d02c9628b3e8", "c2066cbae302160d0e48dd5e7987da18,f45f1bdb834ea513d47041a0e6ac7db7");
            // Activation calls Awake once on each component not yet woken, Player included.
            gameObject.SetActive(true);
            Console.WriteLine("ProtectedAssetLoader: Picture " + player.Picture.name + ", Frames " + string.Join(", ", player.Frames.Select(_Sprite => _Sprite.name)));

            ProtectedResources.Unload();
            Console.WriteLine("Unload: done");
        }

        /// <summary>
        /// Sets a serialized private field, as Unity does from the scene's data before Awake.
        /// </summary>
        static void Serialize(ProtectedAssetLoader _Loader, string _Field, params string[] _Values)
        {
            // A params call turns the values into a string[], which is assigned to the private
            // instance field with that name.
            typeof(ProtectedAssetLoader).GetField(_Field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_Loader, _Values);
        }
    }
}
