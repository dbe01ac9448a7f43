/*
 * Holds the state of one protected asset load: its GUID, the opened bundle, the requested type,
 * the loaded result and the bundles it depends on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Asset {
  internal class ProtectedAssetBundle {

    public string Guid { get; set; }
    
    public AssetBundle AssetBundle { get; set; }

    public Type AssetType { get; set; }
    
    public EAssetBundleType AssetBundleType { get; set; }

    public UnityEngine.Object Asset { get; set; }

    public UnityEngine.Object[] Assets { get; set; }

    public string ScenePath { get; set; }
    
    public List<ProtectedAssetBundle> Dependencies { get; set; } = new List<ProtectedAssetBundle>();

    public bool IsLoading { get; set; }

    public bool AllDependenciesLoaded() {
      
      // The check recurses depth-first. If A depends on B and B is still loading, A reports false
      // even after its own IsLoading is cleared.
      for( var var_I = 0; var_I < Dependencies.Count; var_I++ ) {
        if( !Dependencies[var_I].AllDependenciesLoaded() ) return false;
      }

      return !IsLoading;
    }
  }
}
