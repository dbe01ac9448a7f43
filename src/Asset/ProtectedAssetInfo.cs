using System;

namespace ZALNENOR.AssetProtection.Asset {
  /// <summary>
  /// Represents information about a protected asset.
  /// </summary>
  [Serializable]
  public class ProtectedAssetInfo {
    
    /// <summary>
    /// Indicates whether the asset requires protection.
    /// </summary>
    public bool NeedProtection;
    
    /// <summary>
    /// Type of the asset as integer 32.
    /// </summary>
    public int AssetTypeInt32;
    
    /// <summary>
    /// Represents the identifier of an asset.
    /// </summary>
    public int Id;

    /// <summary>
    /// Gets the asset type based on the stored asset type integer.
    /// </summary>
    public EAssetType EAssetType { 
      // The cast is unchecked, so an int outside the enum gives an unnamed value that AssetType
      // maps to null.
      get => (EAssetType) AssetTypeInt32;
      set => AssetTypeInt32 = (int) value;
    }

    /// <summary>
    /// Retrieves the Type of asset based on the value of EAssetType.
    /// </summary>
    public System.Type AssetType
    {
      get
      {
        // NotSupported, NotFound and unknown values return null. Scene maps to the
        // SceneManagement.Scene struct, which is not a UnityEngine.Object. Scene bundles are
        // resolved by path, never loaded by this type.
        switch (EAssetType) {
          case EAssetType.Audio:
            return typeof(UnityEngine.AudioClip);
          case EAssetType.Texture:
            return typeof(UnityEngine.Texture);
          case EAssetType.Material:
            return typeof(UnityEngine.Material);
          case EAssetType.Text:
            return typeof(UnityEngine.TextAsset);
          case EAssetType.Prefab:
            return typeof(UnityEngine.GameObject);
          case EAssetType.Sprite:
            return typeof(UnityEngine.Sprite);
          case EAssetType.AnimationClip:
            return typeof(UnityEngine.AnimationClip);
          case EAssetType.RuntimeAnimatorController:
            return typeof(UnityEngine.RuntimeAnimatorController);
          case EAssetType.Scene:
            return typeof(UnityEngine.SceneManagement.Scene);
          default:
            return null;
        }
      }
    }
  }
}
