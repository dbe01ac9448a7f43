using ZALNENOR.AssetProtection.Asset;
using ZALNENOR.AssetProtection.Behaviour;
using ZALNENOR.AssetProtection.Helper;
using ZALNENOR.AssetProtection.Logging;
using ZALNENOR.AssetProtection.Platform;
using ZALNENOR.AssetProtection.Security;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Logger = ZALNENOR.AssetProtection.Logging.Logger;

namespace ZALNENOR.AssetProtection.Protected
{
    /// <summary>
    /// The static helper class for loading protected Assets. This is normally equal to Unity's ResourceLoader
    /// </summary>
    public class ProtectedResources
    {
        // Map to know Asset Path by using Asset GUID
        private static Dictionary<string, string> guidToPathDictionary;

        // Map to know Asset GUID by using Asset Path
        private static Dictionary<string, string> pathToGuidDictionary;

        // To prevent spamming the log
        private static bool thrownMappingError;

        /// <summary>
        /// This loads the Protected Resources Mapping.
        /// </summary>
        private static void LoadMapping()
        {
            if (guidToPathDictionary == null)
            {
                guidToPathDictionary = new Dictionary<string, string>();
                pathToGuidDictionary = new Dictionary<string, string>();
            }
            else
                return;

            string resourcePath = "ZALNENOR/AssetProtection/ResourcesMapping";

            // First try to load it from project
            TextAsset mappingTextAsset = Resources.Load(resourcePath) as TextAsset;

            // If not available
            if (mappingTextAsset == null)
            {
                // Throw error if not thrown before
                if (thrownMappingError)
                    return;

                thrownMappingError = true;

                Logger.LogError("LoadMapping", "No resource file at " + resourcePath + "! Did you protect the Assets?");

                return;
            }

            try
            {
                // Load mapping
                Logger.Log("LoadMapping", "Loading resource file " + resourcePath);

                MemoryStream serializeStream = new MemoryStream(mappingTextAsset.bytes);
                StreamReader sr = new StreamReader(serializeStream);

                // Format: the first line holds the entry count, followed by that many pairs of
                // lines, a guid line then a path line. For example "2" followed by four lines
                // gives two entries.
                int count = int.Parse(sr.ReadLine());
                for (int i = 0; i < count; i++)
                {
                    string guid = sr.ReadLine();
                    string path = sr.ReadLine();

                    // Duplicates keep their first occurrence in each direction, so a repeated guid
                    // or path never throws from Add.
                    if (!guidToPathDictionary.ContainsKey(guid))
                    {
                        guidToPathDictionary.Add(guid, path);
                    }

                    if (!pathToGuidDictionary.ContainsKey(path))
                    {
                        pathToGuidDictionary.Add(path, guid);
                    }
                }

                sr.Close();
                serializeStream.Close();
            }
            catch (Exception ex)
            {
                // A parse error leaves any entries read before the failure in the dictionaries.
                Logger.LogError("LoadMapping", ex.ToString());
            }
        }

        /// <summary>
        /// Returns the Guid for the entered Asset.
        /// This only works for valid Protected Assets!
        /// </summary>
        internal static string GetGuidForPath(string _Path)
        {
            LoadMapping();

            string guid = null;
            pathToGuidDictionary.TryGetValue(_Path, out guid);
            return guid;
        }

        /// <summary>
        /// Returns the Path for the entered Asset.
        /// This only works for valid Protected Assets!
        /// </summary>
        internal static string GetPathForGuid(string _Guid)
        {
            string path = null;
            guidToPathDictionary.TryGetValue(_Guid, out path);
            return path;
        }


        // To prevent spamming the log
        private static bool thrownManifestError;

        // Present Asset Bundle Manifest
        private static AssetBundleManifest assetBundleManifest;

        /// <summary>
        /// This loads the Protected Resources Manifest for the current platform.
        /// </summary>
        private static void LoadManifest()
        {
            if (assetBundleManifest != null)
                return;

            // The platform name is used twice, as the folder and as the file name. For example,
            // Windows resolves to "ZALNENOR/AssetProtection/Windows/Windows".
            string resourcePath = "ZALNENOR/AssetProtection/" + PlatformHelper.RuntimePlatformToString(Application.platform) + "/" + PlatformHelper.RuntimePlatformToString(Application.platform);

            // First try to load it from project
            TextAsset manifestTextAsset = Resources.Load(resourcePath) as TextAsset;

            // If not available
            if (manifestTextAsset == null)
            {
                // Throw error if not thrown before
                if (thrownManifestError)
                    return;

                thrownManifestError = true;

                Logger.LogError("LoadManifest", "No resource file at " + resourcePath + "! Did you protect the Assets?");

                return;
            }

            try
            {
                // Load manifest
                Logger.Log("LoadManifest", "Loading resource file " + resourcePath);

                // The manifest is itself stored as an asset bundle in the text asset's bytes, and
                // the manifest object is read from it by its fixed name.
                assetBundleManifest = AssetBundle.LoadFromMemory(manifestTextAsset.bytes).LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            }
            catch (Exception ex)
            {
                Logger.LogError("LoadManifest", ex.ToString());
            }
        }

        /// <summary>
        /// This loads the dependencies for the given guid from the Protected Resources Manifest.
        /// </summary>
        private static string[] LoadDependenciesFromManifest(string _Guid)
        {
            // Without a manifest every asset is treated as having no dependencies, so loading
            // continues without them.
            if (assetBundleManifest == null)
            {
                return new string[0];
            }

            // Only direct dependencies are returned. Deeper levels are reached because each
            // dependency is loaded through the same recursive path.
            return assetBundleManifest.GetDirectDependencies(_Guid);
        }

        // Cache the loaded Protected Asset Bundles
        private static Dictionary<string, ProtectedAssetBundle> guidToAssetBundleDictionary = new Dictionary<string, ProtectedAssetBundle>();

        /// <summary>
        /// Unloads all open Protected Assets!
        /// </summary>
        public static void Unload()
        {
            foreach (var kv in guidToAssetBundleDictionary)
            {
                // Entries that fell back to Resources, or that are still loading, have no
                // AssetBundle and are skipped.
                if (kv.Value.AssetBundle != null)
                    kv.Value.AssetBundle.Unload(true);
            }

            guidToAssetBundleDictionary = new Dictionary<string, ProtectedAssetBundle>();
        }


        // Cache the Asset Type for faster loading
        private static Dictionary<string, Type> guidToAssetTypeDictionary = new Dictionary<string, Type>();

        /// <summary>
        /// This gets the Asset Type for the given Asset Guid.
        /// </summary>
        private static Type GetAssetType(string _Guid)
        {
            // First try to get from cache
            if (guidToAssetTypeDictionary.ContainsKey(_Guid))
            {
                return guidToAssetTypeDictionary[_Guid];
            }

            string resourcePath = "ZALNENOR/AssetProtection/" + _Guid;

            // First try to load it from project
            TextAsset assetInfoTextAsset = Resources.Load(resourcePath) as TextAsset;

            // If not available
            if (assetInfoTextAsset == null)
            {
                Logger.LogError("GetAssetType", "No resource file at " + resourcePath);
                return null;
            }

            try
            {
                // Load asset info file
                ProtectedAssetInfo assetInfo = FileHelper.Load<ProtectedAssetInfo>(assetInfoTextAsset.bytes);

                Logger.Log("GetAssetType", assetInfo.AssetType.ToString());

                // Cache the information
                if (!guidToAssetTypeDictionary.ContainsKey(_Guid))
                    guidToAssetTypeDictionary.Add(_Guid, assetInfo.AssetType);

                return assetInfo.AssetType;
            }
            catch (Exception ex)
            {
                Logger.LogError("GetAssetType", ex.ToString());
                return null;
            }
        }


        /// <summary>
        /// Uses the mapping system to exchange the GUID with the Path for loading
        /// </summary>
        private static ProtectedAssetBundle Internal_LoadProtectedAssetBundleFromGuid(string _Guid)
        {
            // A null or empty guid throws here, because the Dictionary lookup below would throw on
            // null anyway.
            if (string.IsNullOrEmpty(_Guid))
                throw new Exception("[ZALNENOR.AP][LoadFromGuid] Entered Guid is null or empty!");


            // First load the mapping!
            LoadMapping();

            // After loading the Mapping, load the Manifest!
            LoadManifest();

            ProtectedAssetBundle protectedAssetBundle = null;
            // First try to get from already loaded assets
            if (guidToAssetBundleDictionary.TryGetValue(_Guid, out protectedAssetBundle))
            {
                // Returns the loaded asset
                return protectedAssetBundle;
            }

            return null;

        }

        /// <summary>
        /// Always creates a new entry and adds it to the cache. Dictionary.Add throws if the guid
        /// is already present, so callers only reach this after the cache lookup returned null.
        /// </summary>
        private static ProtectedAssetBundle Internal_CreateProtectedAssetBundleFromGuid(string _Guid)
        {
            ProtectedAssetBundle protectedAssetBundle = Internal_LoadProtectedAssetBundleFromGuid(_Guid);

            // The result of the lookup above is replaced on purpose, and the guid is stored on the
            // bundle so later code can identify it.
            protectedAssetBundle = new ProtectedAssetBundle();
            protectedAssetBundle.Guid = _Guid;

            // Cache the loaded Protected Asset Bundle. This is to enhance the loading time!
            guidToAssetBundleDictionary.Add(_Guid, protectedAssetBundle);

            return protectedAssetBundle;
        }

        // Try to load from Unity Resources
        private static T LoadAssetFromUnityResources<T>(string _Guid) where T : UnityEngine.Object
        {
            string pathFromGuid = GetPathForGuid(_Guid);

            if (pathFromGuid == null)
                return null;

            return Resources.Load<T>(pathFromGuid);
        }

        private static UnityEngine.Object LoadAssetFromUnityResources(string _Guid, Type _Type)
        {
            string pathFromGuid = GetPathForGuid(_Guid);

            if (pathFromGuid == null)
                return null;

            return Resources.Load(pathFromGuid, _Type);
        }

        /// <summary>
        /// Synchronous single-asset load. A cached bundle is returned as it is if it was loaded as
        /// Single. A bundle that is still loading, or that was loaded as another type, throws
        /// instead.
        /// </summary>
        internal static T LoadAssetFromGuid<T>(string _Guid) where T : UnityEngine.Object
        {
            ProtectedAssetBundle protectedAssetBundle = Internal_LoadProtectedAssetBundleFromGuid(_Guid);

            if (protectedAssetBundle != null)
            {
                if (protectedAssetBundle.IsLoading)
                    throw new Exception("[ZALNENOR.AP][LoadFromGuid] The asset is already loading! New loading is not possible! Check if you try to load the same Protected Asset multiple times!");

                if (protectedAssetBundle.AssetBundleType != EAssetBundleType.Single)
                    throw new Exception("[ZALNENOR.AP][LoadFromGuid] The asset is loaded! But not loaded as single asset! Use ProtectedResources.LoadAll for an array! Or use ProtectedResources.LoadScene to load the scene and path.");

                Logger.Log("LoadFromGuid", "Asset at Path: " + GetPathForGuid(_Guid) + " is already loaded.");

                // Returns the loaded asset
                return protectedAssetBundle.Asset as T;
            }

            // Create an Protected Asset Bundle. This is to prevent mutliple loadings of the same Protected Asset Bundle!
            protectedAssetBundle = Internal_CreateProtectedAssetBundleFromGuid(_Guid);
            protectedAssetBundle.IsLoading = true;

            Type assetType = GetAssetType(_Guid);

            if (assetType == null)
            {
                guidToAssetBundleDictionary.Remove(_Guid);
                throw new Exception("[ZALNENOR.AP][LoadFromGuid] Cannot load the Protected Asset. It got not marked as shall get protected!");
            }

            AssetBundle assetBundle = SecurityHelper.DecryptAssetBundleFromGuid(_Guid);

            // Decryption returned no bundle, so the load falls back to plain Resources under the
            // mapped path. For the non-generic call the type read from the asset info is passed
            // through, so the fallback can match it.
            if (assetBundle == null)
            {
                Logger.LogWarning("LoadFromGuid", "Try to load Asset at Path: " + GetPathForGuid(_Guid) + " from Unity Resources.");

                if (typeof(T) == typeof(UnityEngine.Object))
                {
                    protectedAssetBundle.IsLoading = false;
                    protectedAssetBundle.Asset = LoadAssetFromUnityResources(_Guid, assetType);
                    return protectedAssetBundle.Asset as T;
                }
                else
                {
                    protectedAssetBundle.IsLoading = false;
                    protectedAssetBundle.Asset = LoadAssetFromUnityResources<T>(_Guid);
                    return protectedAssetBundle.Asset as T;
                }
            }

            // Direct dependencies are loaded synchronously before the main asset. Each one goes
            // through the single-asset path, and an already cached dependency is reused.
            string[] dependencies = LoadDependenciesFromManifest(_Guid);
            for (int x = 0; x < dependencies.Length; x++)
            {
                Logger.Log("LoadFromGuid", GetPathForGuid(_Guid) + " has dependency on " + GetPathForGuid(dependencies[x]));
                LoadAssetFromGuid(dependencies[x]);
            }

            string[] allAssetNames = assetBundle.GetAllAssetNames();

            // An empty bundle returns default(T), which is null for these reference types. The
            // bundle is unloaded and the entry dropped, so a later load tries again.
            if (allAssetNames == null || allAssetNames.Length <= 0)
            {
                assetBundle.Unload(true);
                guidToAssetBundleDictionary.Remove(_Guid);
                return default(T);
            }

            Logger.Log("LoadFromGuid", "Load Asset at Path: " + GetPathForGuid(_Guid) + " from Protected Resources.");

            UnityEngine.Object obj;
            // When T is exactly UnityEngine.Object, the concrete asset type from the asset info is
            // used, because LoadAsset<UnityEngine.Object> would not narrow by type.
            if (typeof(T) == typeof(UnityEngine.Object))
            {
                // Only the first asset name is used, so each protected bundle is expected to hold
                // one main asset.
                obj = assetBundle.LoadAsset(allAssetNames[0], assetType);
            }
            else
            {
                obj = assetBundle.LoadAsset<T>(allAssetNames[0]);
            }

            // The bundle's type, handle and asset are stored before IsLoading is cleared, so no
            // reader sees a finished flag with empty fields.
            protectedAssetBundle.AssetBundleType = EAssetBundleType.Single;
            protectedAssetBundle.AssetBundle = assetBundle;
            protectedAssetBundle.AssetType = assetType;
            protectedAssetBundle.Asset = obj;

            protectedAssetBundle.IsLoading = false;

            return obj as T;
        }

        internal static UnityEngine.Object LoadAssetFromGuid(string _Guid)
        {
            return LoadAssetFromGuid<UnityEngine.Object>(_Guid);
        }

        // Try to load from Unity Resources
        private static T[] LoadAssetsFromUnityResources<T>(string _Guid) where T : UnityEngine.Object
        {
            string pathFromGuid = GetPathForGuid(_Guid);

            if (pathFromGuid == null)
                return null;

            return Resources.LoadAll<T>(pathFromGuid);
        }

        private static UnityEngine.Object[] LoadAssetsFromUnityResources(string _Guid, Type _Type)
        {
            string pathFromGuid = GetPathForGuid(_Guid);

            if (pathFromGuid == null)
                return null;

            return Resources.LoadAll(pathFromGuid, _Type);
        }

        /// <summary>
        /// Array variant of LoadAssetFromGuid. It returns the main asset together with its
        /// sub-assets, for example the sprites inside a texture, and caches them as Array.
        /// </summary>
        internal static T[] LoadAssetsFromGuid<T>(string _Guid) where T : UnityEngine.Object
        {
            ProtectedAssetBundle protectedAssetBundle = Internal_LoadProtectedAssetBundleFromGuid(_Guid);

            if (protectedAssetBundle != null)
            {
                if (protectedAssetBundle.IsLoading)
                    throw new Exception("[ZALNENOR.AP][LoadFromGuid] The asset is already loading! New loading is not possible! Check if you try to load the same Protected Asset multiple times!");

                if (protectedAssetBundle.AssetBundleType != EAssetBundleType.Array)
                    throw new Exception("[ZALNENOR.AP][LoadFromGuid] The asset is loaded! But not loaded as array of assets! Use ProtectedResources.Load to load a single asset! Or use ProtectedResources.LoadScene to load the scene and path.");

                Logger.Log("LoadFromGuid", "Assets at Path: " + GetPathForGuid(_Guid) + " are already loaded.");

                // Returns the loaded asset
                return protectedAssetBundle.Assets.Cast<T>().ToArray();
            }

            // This is to prevent mutliple loadings of the same Protected Asset
            protectedAssetBundle = Internal_CreateProtectedAssetBundleFromGuid(_Guid);
            protectedAssetBundle.IsLoading = true;

            Type assetType = GetAssetType(_Guid);

            if (assetType == null)
            {
                guidToAssetBundleDictionary.Remove(_Guid);
                throw new Exception("[ZALNENOR.AP][LoadFromGuid] Cannot load the Protected Assets. It got not marked as shall get protected!");
            }

            AssetBundle assetBundle = SecurityHelper.DecryptAssetBundleFromGuid(_Guid);

            if (assetBundle == null)
            {
                Logger.LogWarning("LoadFromGuid", "Try to load Asset at Path: " + GetPathForGuid(_Guid) + " from Unity Resources.");

                protectedAssetBundle.AssetBundleType = EAssetBundleType.Array;
                if (typeof(T) == typeof(UnityEngine.Object))
                {
                    protectedAssetBundle.IsLoading = false;
                    // The Resources fallback returns null when the guid has no mapped path. Cast
                    // would then throw on that null.
                    protectedAssetBundle.Assets = LoadAssetsFromUnityResources(_Guid, assetType);
                    return protectedAssetBundle.Assets.Cast<T>().ToArray();
                }
                else
                {
                    protectedAssetBundle.IsLoading = false;
                    protectedAssetBundle.Assets = LoadAssetsFromUnityResources<T>(_Guid);
                    return protectedAssetBundle.Assets as T[];
                }
            }

            string[] dependencies = LoadDependenciesFromManifest(_Guid);
            for (int x = 0; x < dependencies.Length; x++)
            {
                Logger.Log("LoadFromGuid", GetPathForGuid(_Guid) + " has dependency on " + GetPathForGuid(dependencies[x]));
                LoadAssetFromGuid(dependencies[x]);
            }

            string[] allAssetNames = assetBundle.GetAllAssetNames();

            if (allAssetNames == null || allAssetNames.Length <= 0)
            {
                Logger.LogError("LoadFromGuid", GetPathForGuid(_Guid) + " seems to be empty or null?!");
                assetBundle.Unload(true);
                guidToAssetBundleDictionary.Remove(_Guid);
                return null;
            }


            Logger.Log("LoadFromGuid", "Load Asset at Path: " + GetPathForGuid(_Guid) + " from Protected Resources.");

            UnityEngine.Object[] obj;
            if (typeof(T) == typeof(UnityEngine.Object))
            {
                // LoadAssetWithSubAssets returns the main asset plus every sub-asset of the first
                // asset name in the bundle.
                obj = assetBundle.LoadAssetWithSubAssets(allAssetNames[0], assetType);
            }
            else
            {
                obj = assetBundle.LoadAssetWithSubAssets<T>(allAssetNames[0]);
            }

            protectedAssetBundle.AssetBundleType = EAssetBundleType.Array;
            protectedAssetBundle.AssetBundle = assetBundle;
            protectedAssetBundle.AssetType = assetType;
            protectedAssetBundle.Assets = obj;

            protectedAssetBundle.IsLoading = false;

            return obj.Cast<T>().ToArray();
        }

        internal static UnityEngine.Object[] LoadAssetsFromGuid(string _Guid)
        {
            return LoadAssetsFromGuid<UnityEngine.Object>(_Guid);
        }

        /// <summary>
        /// Scenes have no plain Resources fallback, so a missing decrypted bundle throws.
        /// </summary>
        internal static string LoadScenePathFromGuid(string _Guid)
        {
            ProtectedAssetBundle protectedAssetBundle = Internal_LoadProtectedAssetBundleFromGuid(_Guid);

            if (protectedAssetBundle != null)
            {
                if (protectedAssetBundle.IsLoading)
                    throw new Exception("[ZALNENOR.AP][LoadFromGuid] The asset is already loading! New loading is not possible! Check if you try to load the same Protected Asset multiple times!");

                if (protectedAssetBundle.AssetBundleType != EAssetBundleType.Scene)
                    throw new Exception("[ZALNENOR.AP][LoadFromGuid] The asset is loaded! But not loaded as scene! Use ProtectedResources.Load to load a single asset! Or use ProtectedResources.LoadAll to load all assets.");

                Logger.Log("LoadFromGuid", "Assets at Path: " + GetPathForGuid(_Guid) + " are already loaded.");

                // Returns the loaded asset
                return protectedAssetBundle.ScenePath;
            }

            // This is to prevent mutliple loadings of the same Protected Asset
            protectedAssetBundle = Internal_CreateProtectedAssetBundleFromGuid(_Guid);
            protectedAssetBundle.IsLoading = true;

            Type assetType = GetAssetType(_Guid);

            if (assetType == null)
            {
                guidToAssetBundleDictionary.Remove(_Guid);
                throw new Exception("[ZALNENOR.AP][LoadFromGuid] Cannot load the Protected Assets. It got not marked as shall get protected!");
            }

            AssetBundle assetBundle = SecurityHelper.DecryptAssetBundleFromGuid(_Guid);

            if (assetBundle == null)
            {
                guidToAssetBundleDictionary.Remove(_Guid);
                throw new Exception("[ZALNENOR.AP][LoadFromGuid] The scene got not protected yet!");
            }

            string[] dependencies = LoadDependenciesFromManifest(_Guid);
            for (int x = 0; x < dependencies.Length; x++)
            {
                Logger.Log("LoadFromGuid", GetPathForGuid(_Guid) + " has dependency on " + GetPathForGuid(dependencies[x]));
                // Dependencies are loaded as single assets before the scene path is read, so their
                // bundles are already open when the scene is loaded by path.
                LoadAssetFromGuid(dependencies[x]);
            }

            Logger.Log("LoadFromGuid", "Load Asset at Path: " + GetPathForGuid(_Guid) + " from Protected Resources.");

            // Only the first scene path is used, so a scene bundle is expected to contain exactly
            // one scene.
            string[] allScenePaths = assetBundle.GetAllScenePaths();

            if (allScenePaths.Length <= 0)
            {
                Logger.LogError("LoadFromGuid", GetPathForGuid(_Guid) + " seems to be empty or null?!");
                assetBundle.Unload(true);
                guidToAssetBundleDictionary.Remove(_Guid);
                return null;
            }

            string scenePath = allScenePaths[0];

            protectedAssetBundle.AssetBundleType = EAssetBundleType.Scene;
            protectedAssetBundle.AssetBundle = assetBundle;
            protectedAssetBundle.AssetType = assetType;
            protectedAssetBundle.ScenePath = scenePath;

            protectedAssetBundle.IsLoading = false;

            return scenePath;
        }

        /// <summary>
        /// Loads a Protected Asset. It only works for Protected Assets!
        /// <para>This is a non generic method, if you don't know the type. The path doesn't need a extension such as ".prefab"</para>
        /// <para>It can also load a unencrypted asset from Unity's Resources folder as fallback</para>
        /// </summary>
        /// <param name="_Path">The Path of the asset (example: "MyFolder/MyProtectedAsset")</param>
        public static UnityEngine.Object Load(string _Path)
        {
            return Load<UnityEngine.Object>(_Path);
        }

        /// <summary>
        /// Loads a Protected Asset. It only works for Protected Assets!
        /// <para>This is a generic method, if you know the type (such as "Sprite"). The path doesn't need a extension such as ".png"</para>
        /// 
        /// It can also load a default (including the extension) asset from Unity's Resources folder as fallback
        /// </summary>
        /// <typeparam name="T">The type of the Protected Asset (<see cref="T"/> derives from <see cref="UnityEngine.Object"/>)</typeparam>
        /// <param name="_Path">The Path of the asset (example: "MyFolder/MyProtectedAsset")</param>
        public static T Load<T>(string _Path) where T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(_Path))
                throw new Exception("[ZALNENOR.AP][Load] Entered Path is null or empty!");


            // First load the mapping!
            LoadMapping();

            // After loading the Mapping, load the Manifest!
            LoadManifest();


            string guid = GetGuidForPath(_Path);

            if (guid != null)
            {
                return LoadAssetFromGuid<T>(guid);
            }

            Logger.LogError("Load", "Cannot load Asset at Path: " + _Path + ". It got not protected!");
            return default(T);
        }

        /// <summary>
        /// Loads all Protected Assets, in the given array. Also Scenes (works although they have not an array type). It only works for Protected Assets!
        /// <para>This is a non generic method, if you don't know the type. The path doesn't need a extension such as ".prefab"</para>
        /// 
        /// It can also load a unencrypted asset from Unity's Resources folder as fallback
        /// </summary>
        /// <param name="_Path">The Path of the asset (example: "MyFolder/MyProtectedAsset")</param>
        public static UnityEngine.Object[] LoadAll(string _Path)
        {
            return LoadAll<UnityEngine.Object>(_Path);
        }

        /// <summary>
        /// Loads all Protected Assets, in the given array. Also Scenes (works although they have not an array type). It only works for Protected Assets!
        /// <para>This is a generic method, if you know the type (such as ".prefab"). The path doesn't need a extension such as ".prefab"</para>
        /// 
        /// It can also load a unencrypted asset from Unity's Resources folder as fallback
        /// </summary>
        /// <typeparam name="T">The type of the Protected Asset (<see cref="T"/> derives from <see cref="UnityEngine.Object"/>)</typeparam>
        /// <param name="_Path">The Path of the asset (example: "MyFolder/MyProtectedAsset")</param>
        public static T[] LoadAll<T>(string _Path) where T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(_Path))
                throw new Exception("[ZALNENOR.AP][Load] Entered Path is null or empty!");


            // First load the mapping!
            LoadMapping();

            // After loading the Mapping, load the Manifest!
            LoadManifest();


            string guid = GetGuidForPath(_Path);

            if (guid != null)
            {
                return LoadAssetsFromGuid<T>(guid);
            }

            Logger.LogError("Load", "Cannot load Assets at Path: " + _Path + ". They got not protected!");
            return null;
        }

        /// <summary>
        /// Loads a scene path from a Protected Scene.
        /// <para> <see cref="LoadScenePath(string)"/> can only load scene paths from protected scene paths! To load unprotected scene paths use <see cref="ProtectedResources.Load(string)"/> </para>
        /// </summary>
        /// <param name="_Path">The Path of the scene (example: "MyFolder/MyProtectedScene")</param>
        public static string LoadScenePath(string _Path)
        {
            if (string.IsNullOrEmpty(_Path))
                throw new Exception("[ZALNENOR.AP][Load] Entered Path is null or empty!");


            // First load the mapping!
            LoadMapping();

            // After loading the Mapping, load the Manifest!
            LoadManifest();


            string guid = GetGuidForPath(_Path);

            if (guid != null)
            {
                return LoadScenePathFromGuid(guid);
            }

            Logger.LogError("Load", "Cannot load Scene Path at Path: " + _Path + ". It got not protected!");
            return null;
        }

        // Callbacks waiting for async loaded assets
        private static Dictionary<string, List<Action<UnityEngine.Object>>> asyncActionAssetDictionary = new Dictionary<string, List<Action<UnityEngine.Object>>>();

        // Callbacks waiting for async loaded scene paths
        private static Dictionary<string, List<Action<string>>> asyncActionScenePathDictionary = new Dictionary<string, List<Action<string>>>();

        /// <summary>
        /// False both when the guid was never requested and when its load has finished.
        /// </summary>
        internal static bool IsWaitingForLoadingObject(string _Guid)
        {
            ProtectedAssetBundle protectedAssetBundle;
            if (guidToAssetBundleDictionary.TryGetValue(_Guid, out protectedAssetBundle))
                return protectedAssetBundle.IsLoading;

            return false;
        }

        /// <summary>
        /// Called when an async load for this guid completes. It dispatches the queued callbacks
        /// according to the bundle type recorded when the load started.
        /// </summary>
        internal static void FinishedLoadingAsset(string _Guid)
        {
            Logger.Log("FinishedLoadingAsset", "Async Asset at Path: " + GetPathForGuid(_Guid) + " got loaded!");

            ProtectedAssetBundle protectedAssetBundle;
            if (!guidToAssetBundleDictionary.TryGetValue(_Guid, out protectedAssetBundle))
            {
                Logger.LogWarning("FinishedLoadingAsset", "Async Asset at Path: " + GetPathForGuid(_Guid) + " is not loading!?");
                return;
            }

            switch (protectedAssetBundle.AssetBundleType)
            {
                // Only Single and Scene have queued callbacks. For any other bundle type this
                // method does nothing, and any waiting lists stay in place.
                case EAssetBundleType.Single:
                    List<Action<UnityEngine.Object>> listAssetAction;
                    if (asyncActionAssetDictionary.TryGetValue(_Guid, out listAssetAction))
                    {
                        foreach (var action in listAssetAction)
                        {
                            // Every callback queued while the bundle was loading gets the same
                            // cached Asset instance, in the order they were added.
                            action(protectedAssetBundle.Asset);
                        }
                    }

                    // The list is removed even if it was never found, so each guid's waiting
                    // callbacks run at most once per completed load.
                    asyncActionAssetDictionary.Remove(_Guid);
                    break;
                case EAssetBundleType.Scene:
                    // Callbacks for a scene path receive ScenePath, and the list is removed
                    // afterwards so a later load of the same guid cannot fire them twice.
                    List<Action<string>> listScenePathAction;
                    if (asyncActionScenePathDictionary.TryGetValue(_Guid, out listScenePathAction))
                    {
                        foreach (var action in listScenePathAction)
                        {
                            action(protectedAssetBundle.ScenePath);
                        }
                    }

                    asyncActionScenePathDictionary.Remove(_Guid);
                    break;
            }
        }

        /// <summary>
        /// If the bundle is still loading, the callback is queued until FinishedLoadingAsset runs
        /// for this guid. Otherwise it runs right away, before this method returns. A null callback
        /// is accepted and simply not stored or called.
        /// </summary>
        internal static void LoadAssetFromGuidAsync(string _Guid, Action<UnityEngine.Object> _OnLoaded)
        {
            ProtectedAssetBundle protectedAssetBundle = Internal_LoadAssetFromGuidAsync(_Guid);

            if (protectedAssetBundle.IsLoading)
            {
                List<Action<UnityEngine.Object>> listAssetAction;
                if (asyncActionAssetDictionary.TryGetValue(_Guid, out listAssetAction))
                {
                    Logger.Log("LoadAssetFromGuidAsync", "Asset at Path: " + GetPathForGuid(_Guid) + " is already loading.");

                    if (_OnLoaded != null) listAssetAction.Add(_OnLoaded);
                }
                else
                {
                    // The first caller creates the waiting list even when its own callback is
                    // null, so later callers find the list and append to it.
                    listAssetAction = new List<Action<UnityEngine.Object>>();
                    if (_OnLoaded != null) listAssetAction.Add(_OnLoaded);

                    asyncActionAssetDictionary.Add(_Guid, listAssetAction);
                }
            }
            else
            {
                Logger.Log("LoadAssetFromGuidAsync", "Asset at Path: " + GetPathForGuid(_Guid) + " is already finished loading.");

                if (_OnLoaded != null) _OnLoaded(protectedAssetBundle.Asset);
            }
        }

        /// <summary>
        /// Registers the bundle in the cache before resolving its type and dependencies, so a
        /// second request for the same guid gets this entry instead of starting another load.
        /// </summary>
        private static ProtectedAssetBundle Internal_LoadAssetFromGuidAsync(string _Guid)
        {
            ProtectedAssetBundle protectedAssetBundle = Internal_LoadProtectedAssetBundleFromGuid(_Guid);

            if (protectedAssetBundle != null)
            {
                if (protectedAssetBundle.AssetBundleType != EAssetBundleType.Single)
                    throw new Exception("[ZALNENOR.AP][LoadFromGuidAsync] The asset is loaded! But not loaded as single asset!");

                Logger.Log("LoadAssetFromGuidAsync", "Asset at Path: " + GetPathForGuid(_Guid) + " is already loading or loaded!");

                // Returns the loaded asset
                return protectedAssetBundle;
            }

            // Create an Protected Asset Bundle. This is to prevent mutliple loadings of the same Protected Asset Bundle!
            protectedAssetBundle = Internal_CreateProtectedAssetBundleFromGuid(_Guid);
            protectedAssetBundle.IsLoading = true;

            Type type = GetAssetType(_Guid);

            if (type == null)
            {
                guidToAssetBundleDictionary.Remove(_Guid);
                throw new Exception("[ZALNENOR.AP][LoadFromGuidAsync] Cannot load the Protected Assets. It got not marked as shall get protected!");
            }


            Logger.Log("LoadAssetFromGuidAsync", "Start to load asset at Path: " + GetPathForGuid(_Guid) + " async!");


            // Each dependency is requested through this same method, so shared dependencies
            // resolve to one cached bundle. A dependency already in the cache is returned as it
            // is, whether or not it has finished loading.
            List<ProtectedAssetBundle> dependenciesProtectedAssetBundle = new List<ProtectedAssetBundle>();
            string[] dependencies = LoadDependenciesFromManifest(_Guid);
            for (int x = 0; x < dependencies.Length; x++)
            {
                ProtectedAssetBundle dependencyProtectedAssetBundle = Internal_LoadAssetFromGuidAsync(dependencies[x]);
                dependenciesProtectedAssetBundle.Add(dependencyProtectedAssetBundle);
            }

            protectedAssetBundle.AssetBundleType = EAssetBundleType.Single;
            protectedAssetBundle.AssetType = type;
            // Asset stays null until the async load fills it in. Callers must check IsLoading
            // before reading it.
            protectedAssetBundle.Asset = null;
            protectedAssetBundle.Dependencies = dependenciesProtectedAssetBundle;

            // Hands the prepared bundle, together with its dependency bundles, to the async
            // loader, which is expected to report back through FinishedLoadingAsset.
            ZALNENOR.AssetProtection.Behaviour.AssetProtection.LoadAsync(protectedAssetBundle);

            return protectedAssetBundle;
        }


        /// <summary>
        /// A callback is queued while the scene path is still loading and called at once when it is
        /// already set. A null callback is skipped.
        /// </summary>
        internal static void LoadScenePathFromGuidAsync(string _Guid, Action<string> _OnLoaded)
        {
            ProtectedAssetBundle protectedAssetBundle = Internal_LoadScenePathFromGuidAsync(_Guid);

            if (protectedAssetBundle.IsLoading)
            {
                List<Action<string>> listScenePathAction;
                if (asyncActionScenePathDictionary.TryGetValue(_Guid, out listScenePathAction))
                {
                    Logger.Log("LoadScenePathFromGuidAsync", "Scene Path at Path: " + GetPathForGuid(_Guid) + " is already loading.");

                    if (_OnLoaded != null) listScenePathAction.Add(_OnLoaded);
                }
                else
                {
                    listScenePathAction = new List<Action<string>>();
                    if (_OnLoaded != null) listScenePathAction.Add(_OnLoaded);

                    asyncActionScenePathDictionary.Add(_Guid, listScenePathAction);
                }
            }
            else
            {
                Logger.Log("LoadScenePathFromGuidAsync", "Scene Path at Path: " + GetPathForGuid(_Guid) + " is already finished loading.");

                if (_OnLoaded != null) _OnLoaded(protectedAssetBundle.ScenePath);
            }
        }

        /// <summary>
        /// Mirrors the async asset path, but the new bundle is marked as a Scene and its ScenePath
        /// is filled in later by the async loader.
        /// </summary>
        private static ProtectedAssetBundle Internal_LoadScenePathFromGuidAsync(string _Guid)
        {
            ProtectedAssetBundle protectedAssetBundle = Internal_LoadProtectedAssetBundleFromGuid(_Guid);

            if (protectedAssetBundle != null)
            {
                if (protectedAssetBundle.AssetBundleType != EAssetBundleType.Scene)
                    throw new Exception("[ZALNENOR.AP][LoadScenePathFromGuidAsync] The asset is loaded! But not loaded as scene!");

                Logger.Log("LoadScenePathFromGuidAsync", "Scene Path at Path: " + GetPathForGuid(_Guid) + " is already loading or loaded!");

                // Returns the loaded asset
                return protectedAssetBundle;
            }

            // Create an Protected Asset Bundle. This is to prevent mutliple loadings of the same Protected Asset Bundle!
            protectedAssetBundle = Internal_CreateProtectedAssetBundleFromGuid(_Guid);
            protectedAssetBundle.IsLoading = true;

            Type type = GetAssetType(_Guid);

            if (type == null)
            {
                guidToAssetBundleDictionary.Remove(_Guid);
                throw new Exception("[ZALNENOR.AP][LoadScenePathFromGuidAsync] Cannot load the Protected Assets. It got not marked as shall get protected!");
            }


            Logger.Log("LoadScenePathFromGuidAsync", "Start to load Scene Path at Path: " + GetPathForGuid(_Guid) + " async!");


            List<ProtectedAssetBundle> dependenciesProtectedAssetBundle = new List<ProtectedAssetBundle>();
            string[] dependencies = LoadDependenciesFromManifest(_Guid);
            for (int x = 0; x < dependencies.Length; x++)
            {
                ProtectedAssetBundle dependencyProtectedAssetBundle = Internal_LoadAssetFromGuidAsync(dependencies[x]);
                dependenciesProtectedAssetBundle.Add(dependencyProtectedAssetBundle);
            }

            // The bundle type is set here, after the dependency requests, so FinishedLoadingAsset
            // dispatches to scene path callbacks for this guid.
            protectedAssetBundle.AssetBundleType = EAssetBundleType.Scene;
            protectedAssetBundle.AssetType = type;
            protectedAssetBundle.ScenePath = null;
            protectedAssetBundle.Dependencies = dependenciesProtectedAssetBundle;

            ZALNENOR.AssetProtection.Behaviour.AssetProtection.LoadAsync(protectedAssetBundle);

            return protectedAssetBundle;
        }

        /// <summary>
        /// Loads a scene path from a Protected Scene asynchronously.
        /// <para> <see cref="LoadScenePathAsync(string, Action{string})"/> can only load scene paths from protected scene paths! To load unprotected scene paths use <see cref="ProtectedResources.Load(string)"/> </para>
        /// <para> This does only works for protected assets! Can lead to errors, if the given asset isn't protected! </para>
        /// </summary>
        /// <param name="_Path">The Path of the scene (example: "MyFolder/MyProtectedScene")</param>
        /// <param name="_OnScenePathLoaded">Function which gets called, when the load is finished</param>
        public static void LoadScenePathAsync(string _Path, Action<string> _OnScenePathLoaded)
        {
            if (string.IsNullOrEmpty(_Path))
                throw new Exception("[ZALNENOR.AP][LoadScenePathAsync] Entered Path is null or empty!");


            // First load the mapping!
            LoadMapping();

            // After loading the Mapping, load the Manifest!
            LoadManifest();


            string guid = GetGuidForPath(_Path);

            if (guid != null)
            {
                LoadScenePathFromGuidAsync(guid, _OnScenePathLoaded);
                return;
            }

            Logger.LogError("Load", "Cannot load Scene Path at Path: " + _Path + ". It got not protected!");
        }
    }
}
