/*
 * Tells a bundle load to fill one asset, an asset array, or a scene path.
 */
namespace ZALNENOR.AssetProtection.Asset {
  internal enum EAssetBundleType {
    Single,
    Array,
    Scene,
  }
}
