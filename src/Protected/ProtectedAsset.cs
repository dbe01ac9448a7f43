/*
 * Wraps a protected resource that is identified by a GUID, which the path constructor looks up
 * through ProtectedResources. The asset can be loaded in two ways: synchronously on first read of
 * Asset, or asynchronously through either LoadAsync overload. Both ways store the loaded object in
 * the same asset field, so later calls reuse it. An async request sets a busy flag. The flag
 * blocks further requests until OnLoadedAsync clears it, stores the result and calls the saved
 * callback.
 */
using System;
using UnityEngine;
using ZALNENOR.AssetProtection.Logging;

namespace ZALNENOR.AssetProtection.Protected
{
    [Serializable]
    public class ProtectedAsset
    {
        [SerializeField]
        string assetGuid;
        [SerializeField]
        string assetPath;
        /// <summary>
        /// Cache of the loaded object. It is not serialized, so it starts null after
        /// deserialization and is filled on demand.
        /// </summary>
        UnityEngine.Object asset = null;
        bool isLoadingAsync;

        internal Action<UnityEngine.Object> action;

        internal UnityEngine.Object Asset
        {
            get
            {
                if (asset == null)
                {
                    // A null result is not cached, so every later read of Asset tries the load
                    // again and logs the error again.
                    asset = ProtectedResources.LoadAssetFromGuid(assetGuid);
                    if (asset == null)
                    {
                        Logging.Logger.LogError("ProtectedAsset", assetPath + " got not marked as shall get protected!");
                    }
                }
                return asset;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ProtectedAsset()
        {

        }

        public ProtectedAsset(string _Path)
        {
            assetPath = _Path;
            assetGuid = ProtectedResources.GetGuidForPath(_Path);
            // A missing GUID is only logged. The object is still built, and later loads pass the
            // null GUID on.
            if (assetGuid == null)
            {
                Logging.Logger.LogError("ProtectedAsset", "There is no protected resource at path: " + _Path);
            }
        }

        public bool IsLoadingAync
        {
            get
            {
                return isLoadingAsync;
            }
        }

        public void LoadAsync(Action<UnityEngine.Object> _OnLoaded)
        {
            // While a load is pending, the new callback is dropped rather than queued, so only the
            // first caller is notified.
            if (isLoadingAsync)
            {
                return;
            }

            if (asset != null)
            {
                _OnLoaded(asset);
                return;
            }

            action = _OnLoaded;
            isLoadingAsync = true;
            ProtectedResources.LoadAssetFromGuidAsync(assetGuid, OnLoadedAsync);
        }

        /// <summary>
        /// Polling variant. It returns true only once the asset is cached, and returns false both
        /// when it starts a load and while one is running.
        /// </summary>
        public bool LoadAsync()
        {
            if (isLoadingAsync)
            {
                return false;
            }

            if (asset != null)
            {
                return true;
            }

            // Clears any callback left by an earlier request, so OnLoadedAsync does not call it.
            action = null;
            isLoadingAsync = true;
            ProtectedResources.LoadAssetFromGuidAsync(assetGuid, OnLoadedAsync);
            return false;
        }

        private void OnLoadedAsync(UnityEngine.Object _Object)
        {
            // The flag is cleared before the callback runs, so the callback may start another
            // load.
            isLoadingAsync = false;
            asset = _Object;
            if (action != null)
            {
                action(_Object);
            }
        }
    }
}
