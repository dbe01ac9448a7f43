// Stand-in for the Unity engine (UnityEngine.AssetBundle): not the engine's format. A stand-in bundle is a zip archive:
// one entry an asset, entries ending in ".unity" its scene paths, "<asset>/<sub>" the sub-assets of <asset>.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A bundle of assets loaded from memory.
    /// </summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

        /// <summary>
        /// Opens the bundle in the bytes, or null when they hold none.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] _Binary)
        {
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive archive = new ZipArchive(new MemoryStream(_Binary), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        MemoryStream content = new MemoryStream();
                        using (Stream stream = entry.Open()) stream.CopyTo(content);
                        bundle.entries[entry.FullName] = content.ToArray();
                    }
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            return bundle;
        }

        /// <summary>
        /// Opens the bundle in the bytes; the request is done when the coroutine goes on.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] _Binary)
        {
            return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(_Binary) };
        }

        /// <summary>
        /// The names of the assets, sub-assets and scenes left out.
        /// </summary>
        public string[] GetAllAssetNames()
        {
            return entries.Keys.Where(_Name => !_Name.Contains("/") && !_Name.EndsWith(".unity")).ToArray();
        }

        /// <summary>
        /// The paths of the scenes.
        /// </summary>
        public string[] GetAllScenePaths()
        {
            return entries.Keys.Where(_Name => _Name.EndsWith(".unity")).ToArray();
        }

        /// <summary>
        /// The named asset as the type, or null.
        /// </summary>
        public Object LoadAsset(string _Name, Type _Type)
        {
            return LoadAssetWithSubAssets(_Name, _Type).FirstOrDefault();
        }

        /// <summary>
        /// The named asset as the type, or null.
        /// </summary>
        public T LoadAsset<T>(string _Name) where T : Object
        {
            return LoadAsset(_Name, typeof(T)) as T;
        }

        /// <summary>
        /// The named asset followed by its sub-assets, all as the type.
        /// </summary>
        public Object[] LoadAssetWithSubAssets(string _Name, Type _Type)
        {
            return entries.Where(_Entry => _Entry.Key == _Name || _Entry.Key.StartsWith(_Name + "/"))
                .OrderBy(_Entry => _Entry.Key != _Name)
                .Select(_Entry => Create(_Type, Path.GetFileName(_Entry.Key), _Entry.Value)).ToArray();
        }

        /// <summary>
        /// The named asset followed by its sub-assets, all as the type.
        /// </summary>
        public T[] LoadAssetWithSubAssets<T>(string _Name) where T : Object
        {
            return LoadAssetWithSubAssets(_Name, typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>
        /// Loads the named asset; the request is done when the coroutine goes on.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string _Name, Type _Type)
        {
            return new AssetBundleRequest { asset = LoadAsset(_Name, _Type) };
        }

        /// <summary>
        /// Loads the named asset with its sub-assets; the request is done when the coroutine goes on.
        /// </summary>
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string _Name, Type _Type)
        {
            return new AssetBundleRequest { allAssets = LoadAssetWithSubAssets(_Name, _Type) };
        }

        /// <summary>
        /// Closes the bundle; nothing more can be loaded from it.
        /// </summary>
        public void Unload(bool _UnloadAllLoadedObjects)
        {
            entries.Clear();
        }
    }
}
