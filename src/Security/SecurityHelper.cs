using System;
using UnityEngine;
using ZALNENOR.AssetProtection.Asset;

namespace ZALNENOR.AssetProtection.Security
{
    internal static class SecurityHelper
    {
        const int CRsaByteEncryptedLength = 256;

        /// <summary>
        /// Returns null when either resource is missing, decryption fails, or Unity cannot load the
        /// bytes as a bundle.
        /// </summary>
        public static AssetBundle DecryptAssetBundleFromGuid(string _Guid)
        {
            byte[] _FileBytes;
            ProtectedAssetInfo _ProtectedAssetInfo;

            // The decrypted meta info is not used here; only the bytes matter.
            if (!DecryptFromGuid(_Guid, out _FileBytes, out _ProtectedAssetInfo))
            {
                return null;
            }

            try
            {
                return AssetBundle.LoadFromMemory(_FileBytes);
            }
            catch (Exception Exception)
            {
                Debug.LogError(Exception.ToString());
                return null;
            }
        }

        /// <summary>
        /// Looks up the meta file shared by all platforms and the data file under the current
        /// platform's folder; both must exist.
        /// </summary>
        private static bool DecryptFromGuid(string _Guid, out byte[] _FileBytes, out ProtectedAssetInfo _ProtectedAssetInfo)
        {
            _FileBytes = null;
            _ProtectedAssetInfo = null;

            string MetaResourcePath = "ZALNENOR/AssetProtection/" + _Guid;
            string ResourcePath = "ZALNENOR/AssetProtection/" + Platform.PlatformHelper.RuntimePlatformToString(Application.platform) + "/" + _Guid;

            TextAsset MetaTextAsset = Resources.Load(MetaResourcePath) as TextAsset;
            if (MetaTextAsset == null)
            {
                return false;
            }

            TextAsset TextAsset = Resources.Load(ResourcePath) as TextAsset;
            if (TextAsset == null)
            {
                return false;
            }

            try
            {

                ProtectedAssetInfo _ProtectedAssetMeta = Helper.FileHelper.Load<ProtectedAssetInfo>(MetaTextAsset.bytes);
                byte[] __ProtectedAssetBytes = TextAsset.bytes;

                // Files of 256 bytes or fewer carry no RSA block and skip straight to the id
                // scramble.
                if (__ProtectedAssetBytes.Length > CRsaByteEncryptedLength)
                {
                    byte[] RsaBytes = new byte[CRsaByteEncryptedLength];
                    // The last 256 bytes hold an RSA block; its decrypted output overwrites the
                    // start of the data and the block is then cut off.
                    Array.Copy(__ProtectedAssetBytes, __ProtectedAssetBytes.Length - CRsaByteEncryptedLength, RsaBytes, 0, CRsaByteEncryptedLength);
                    byte[] DecryptedRsaBytes = Rsa.RsaHelper.Decrypt(RsaBytes);
                    for (int __Index = 0; __Index < DecryptedRsaBytes.Length; __Index++)
                    {
                        __ProtectedAssetBytes[__Index] = DecryptedRsaBytes[__Index];
                    }
                    // Trimming must come after the copy back, since the block is read from the
                    // tail before it is removed.
                    Array.Resize(ref __ProtectedAssetBytes, __ProtectedAssetBytes.Length - CRsaByteEncryptedLength);
                }

                // The XOR stride grows with file size: under 10000 bytes every byte, e.g. 2500000
                // bytes gives Log10 = 6, minus 3, so every 1000th byte.
                int SampleRate = (int)Math.Log10(__ProtectedAssetBytes.Length);
                // Clamped at zero so small files get a stride of 1, never a fraction that would
                // truncate to 0 and loop forever.
                SampleRate = Math.Max(0, SampleRate - 3);
                SampleRate = (int)Math.Pow(10, SampleRate);

                // Id split into four bytes, lowest first, used as a repeating XOR key.
                byte[] IdEncrypted = new byte[4]
                {
                (byte) (_ProtectedAssetMeta.Id ),
                (byte) (_ProtectedAssetMeta.Id >> 8 ),
                (byte) (_ProtectedAssetMeta.Id >> 16 ),
                (byte) (_ProtectedAssetMeta.Id >> 24 ),
                };

                int IxB = 0;
                // The key index advances per touched byte, not per array position, so it cycles
                // 0..3 across sampled bytes only.
                for (int i = 0; i < __ProtectedAssetBytes.Length; i += SampleRate)
                {
                    if (IxB == 4)
                    {
                        IxB = 0;
                    }
                    __ProtectedAssetBytes[i] = (byte)(__ProtectedAssetBytes[i] ^ IdEncrypted[IxB]);
                    IxB++;
                }

                _FileBytes = __ProtectedAssetBytes;
                _ProtectedAssetInfo = _ProtectedAssetMeta;
                return true;
            }
            catch (Exception Exception)
            {
                Debug.LogError(Exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Same steps as the overload above but returns just the bytes, or null on any failure.
        /// </summary>
        internal static byte[] DecryptFromGuid(string _Guid)
        {
            string MetaResourcePath = "ZALNENOR/AssetProtection/" + _Guid;
            string ResourcePath = "ZALNENOR/AssetProtection/" + Platform.PlatformHelper.RuntimePlatformToString(Application.platform) + "/" + _Guid;

            TextAsset MetaTextAsset = Resources.Load(MetaResourcePath) as TextAsset;
            if (MetaTextAsset == null)
            {
                return null;
            }

            TextAsset TextAsset = Resources.Load(ResourcePath) as TextAsset;
            if (TextAsset == null)
            {
                return null;
            }

            try
            {

                ProtectedAssetInfo _ProtectedAssetMeta = Helper.FileHelper.Load<ProtectedAssetInfo>(MetaTextAsset.bytes);
                byte[] __ProtectedAssetBytes = TextAsset.bytes;

                if (__ProtectedAssetBytes.Length > CRsaByteEncryptedLength)
                {
                    byte[] RsaBytes = new byte[CRsaByteEncryptedLength];
                    Array.Copy(__ProtectedAssetBytes, __ProtectedAssetBytes.Length - CRsaByteEncryptedLength, RsaBytes, 0, CRsaByteEncryptedLength);
                    byte[] DecryptedRsaBytes = Rsa.RsaHelper.Decrypt(RsaBytes);
                    for (int __Index = 0; __Index < DecryptedRsaBytes.Length; __Index++)
                    {
                        __ProtectedAssetBytes[__Index] = DecryptedRsaBytes[__Index];
                    }
                    Array.Resize(ref __ProtectedAssetBytes, __ProtectedAssetBytes.Length - CRsaByteEncryptedLength);
                }

                int SampleRate = (int)Math.Log10(__ProtectedAssetBytes.Length);
                SampleRate = Math.Max(0, SampleRate - 3);
                SampleRate = (int)Math.Pow(10, SampleRate);

                byte[] IdEncrypted = new byte[4]
                {
                (byte) (_ProtectedAssetMeta.Id ),
                (byte) (_ProtectedAssetMeta.Id >> 8 ),
                (byte) (_ProtectedAssetMeta.Id >> 16 ),
                (byte) (_ProtectedAssetMeta.Id >> 24 ),
                };

                int IxB = 0;
                for (int i = 0; i < __ProtectedAssetBytes.Length; i += SampleRate)
                {
                    if (IxB == 4)
                    {
                        IxB = 0;
                    }
                    __ProtectedAssetBytes[i] = (byte)(__ProtectedAssetBytes[i] ^ IdEncrypted[IxB]);
                    IxB++;
                }

                return __ProtectedAssetBytes;
            }
            catch (Exception Exception)
            {
                Debug.LogError(Exception.ToString());
                return null;
            }
        }
    }
}
