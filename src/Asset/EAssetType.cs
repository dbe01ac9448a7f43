/*
 * Kinds of protected asset, with NotSupported and NotFound as non-asset results.
 */
namespace ZALNENOR.AssetProtection.Asset {
  public enum EAssetType {
    NotSupported,
    NotFound,
    Audio,
    Texture,
    Material,
    Text,
    Prefab,
    Sprite,
    AnimationClip,
    RuntimeAnimatorController,
    Scene
  }
}
