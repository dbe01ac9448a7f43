/*
 * Runs protected asset loads on one persistent MonoBehaviour that is created on first use.
 * LoadAsync decrypts the bundle bytes for a GUID and starts a coroutine. The coroutine opens the
 * decrypted bytes as an AssetBundle, or loads from Unity Resources by path when decryption gives
 * null. It fills the Asset, Assets or ScenePath slot that AssetBundleType selects and clears
 * IsLoading. Then it waits frame by frame until every dependency has done the same, and reports
 * completion to ProtectedResources.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using ZALNENOR.AssetProtection.Asset;
using ZALNENOR.AssetProtection.Logging;
using ZALNENOR.AssetProtection.Protected;
using ZALNENOR.AssetProtection.Security;
using UnityEngine;
using Logger = ZALNENOR.AssetProtection.Logging.Logger;

namespace ZALNENOR.AssetProtection.Behaviour {
  [EditorBrowsable( EditorBrowsableState.Never )]
  public class AssetProtection : MonoBehaviour {
    /// <summary>
    /// Singleton instance of the AssetProtection class.
    /// </summary>
    private static AssetProtection Singleton;

    /// <summary>
    /// Called when the script instance is being loaded.
    /// </summary>
    private void Awake() {
      
      // A second instance, such as one placed in a scene after Create ran, destroys its own
      // GameObject, so only the first one survives scene changes.
      if( Singleton != null ) {
        DestroyImmediate( gameObject );
        return;
      }
      
      Singleton = this;
      DontDestroyOnLoad( gameObject );
      
    }
    
    /// <summary>
    /// Creates an instance of the AssetProtection class if it doesn't already exist.
    /// </summary>
    static void Create() {
      if( Singleton == null ) {
        // AddComponent runs Awake immediately, so Singleton is already set when Create returns and
        // LoadAsync can use it.
        new GameObject( "AssetProtection" ).AddComponent<AssetProtection>();
      }
    }

    /// <summary>
    /// Load Async
    /// </summary>
    /// <param name="_ProtectedAssetBundle">Protected asset bundle to load.</param>
    internal static void LoadAsync( ProtectedAssetBundle _ProtectedAssetBundle ) {

      Create();

      var var_AssetPath = ProtectedResources.GetPathForGuid( _ProtectedAssetBundle.Guid );
      var var_MemoryBytes = SecurityHelper.DecryptFromGuid( _ProtectedAssetBundle.Guid );

      // A null result is only logged here; the coroutine takes it as the signal to load from
      // Resources instead.
      if( var_MemoryBytes == null ) {
        Logger.LogWarning("LoadAsync", "Could not decrypt: " + var_AssetPath + ". Mostly Asset got not encrypted!");
      }
      
      // StartCoroutine runs the body up to its first yield at once. On the Resources path with no
      // pending dependencies, FinishedLoadingAsset therefore fires before LoadAsync returns.
      Singleton.StartCoroutine(Singleton.LoadAsyncCoroutine( _ProtectedAssetBundle, var_MemoryBytes ) );
      
    }
    
    /// <summary>
    /// Coroutine that facilitates asynchronous loading of asset bundles.
    /// </summary>
    /// <param name="_ProtectedAssetBundle">Protected asset bundle to load.</param>
    /// <param name="_Bytes">Decrypted bytes.</param>
    /// <returns>Coroutine.</returns>
    IEnumerator LoadAsyncCoroutine( ProtectedAssetBundle _ProtectedAssetBundle, byte[] _Bytes ) {

      var var_Path = ProtectedResources.GetPathForGuid(_ProtectedAssetBundle.Guid);
      
      if( _Bytes == null ) {

        Logger.LogWarning( "LoadAsync", "Try to load from Unity Resources: " + var_Path );

        switch( _ProtectedAssetBundle.AssetBundleType ) {
          case EAssetBundleType.Single:
            _ProtectedAssetBundle.Asset = Resources.Load(var_Path, _ProtectedAssetBundle.AssetType );
            break;
          case EAssetBundleType.Array:
            _ProtectedAssetBundle.Assets = Resources.LoadAll(var_Path, _ProtectedAssetBundle.AssetType);
            break;
          case EAssetBundleType.Scene:
            // No scene is loaded here; only its Resources path is stored.
            _ProtectedAssetBundle.ScenePath = var_Path;
            break;
        }
        
      } else {
      
        var var_AssetBundleCreateRequest = AssetBundle.LoadFromMemoryAsync(_Bytes);

        yield return var_AssetBundleCreateRequest;

        // assetBundle is null when the bytes cannot be opened, and the null-conditional calls
        // below absorb that.
        _ProtectedAssetBundle.AssetBundle = var_AssetBundleCreateRequest.assetBundle;

        switch (_ProtectedAssetBundle.AssetBundleType) {
          case EAssetBundleType.Single:

            var var_AllAssetNames = var_AssetBundleCreateRequest.assetBundle?.GetAllAssetNames();

            if (var_AllAssetNames == null || var_AllAssetNames.Length == 0)
            {

              Logger.LogError("LoadAsync", var_Path + " seems to be empty or null?!");

            }
            else
            {

              // Only the first asset name is used, so any further assets in a Single bundle are
              // ignored.
              var var_AssetBundleRequest = var_AssetBundleCreateRequest.assetBundle.LoadAssetAsync(
                var_AllAssetNames[0], _ProtectedAssetBundle.AssetType);

              yield return var_AssetBundleRequest;

              _ProtectedAssetBundle.Asset = var_AssetBundleRequest.asset;
            }
            break;
          case EAssetBundleType.Array:

            var var_AllAssetNamesArray = var_AssetBundleCreateRequest.assetBundle?.GetAllAssetNames();

            if (var_AllAssetNamesArray == null || var_AllAssetNamesArray.Length == 0)
            {

              Logger.LogError("LoadAsync", var_Path + " seems to be empty or null?!");

            }
            else
            {
              // Loads the first asset together with its sub-assets, such as every sprite sliced
              // from one texture, into Assets.
              var var_AssetBundleRequest = var_AssetBundleCreateRequest.assetBundle.LoadAssetWithSubAssetsAsync(
                var_AllAssetNamesArray[0], _ProtectedAssetBundle.AssetType);

              yield return var_AssetBundleRequest;

              _ProtectedAssetBundle.Assets = var_AssetBundleRequest.allAssets;
            }
            break;
          case EAssetBundleType.Scene:

            // ScenePath becomes null if the bundle failed to open or holds no scene.
            _ProtectedAssetBundle.ScenePath = var_AssetBundleCreateRequest.assetBundle?.GetAllScenePaths().FirstOrDefault();

            break;
        }
              
      }
      
      // IsLoading is cleared before the wait, so parent bundles polling AllDependenciesLoaded see
      // this one as done while its own dependencies are still pending.
      _ProtectedAssetBundle.IsLoading = false;
      
      while( !_ProtectedAssetBundle.AllDependenciesLoaded() ) {
        // Polls once per frame until the whole dependency tree reports loaded.
        yield return new WaitForEndOfFrame();
      }
      
      ProtectedResources.FinishedLoadingAsset( _ProtectedAssetBundle.Guid );
    }
    
  }
}
