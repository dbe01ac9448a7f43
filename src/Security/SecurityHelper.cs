/*
 * Rebuilds the bytes of a protected asset from two Resources text assets: a metadata file for the
 * GUID and a data file in a folder for the platform. Optionally, the bytes are then loaded as an
 * AssetBundle. If the data is longer than the trailing RSA block, that block is decrypted, written
 * over the start of the data and then cut off. After that, sampled bytes are XORed with the four
 * bytes of the metadata Id. Both DecryptFromGuid overloads run the same steps and report failure
 * as false or null rather than throwing.
 */
using System;
using UnityEngine;
using ZALNENOR.AssetProtection.Asset;

namespace ZALNENOR.AssetProtection.Security
{
    internal static class SecurityHelper
    {
        /// <summary>
        /// Size of the trailing RSA block. Data of this length or shorter skips the RSA step and
        /// goes straight to the XOR pass.
        /// </summary>
        const int CRsaByteEncryptedLength = 256;

        /// <summary>
        /// Returns null if either resource is missing, if decoding fails, or if
        /// AssetBundle.LoadFromMemory throws.
        /// </summary>
        public static AssetBundle DecryptAssetBundleFromGuid(string _Guid)
        {
            byte[] FileBytes;
            ProtectedAssetInfo ProtectedAssetInfo;

            if (!DecryptFromGuid(_Guid, out FileBytes, out ProtectedAssetInfo))
            {
                return null;
            }

            try
            {
                return AssetBundle.LoadFromMemory(FileBytes);
            }
            catch (Exception Exception)
            {
                Debug.LogError(Exception.ToString());
                return null;
            }
        }

        private static bool DecryptFromGuid(string _Guid, out byte[] _FileBytes, out ProtectedAssetInfo _ProtectedAssetInfo)
        {
            _FileBytes = null;
            _ProtectedAssetInfo = null;

            // The metadata path is shared, while the data path adds a platform folder, so each
            // platform ships its own data under the same metadata.
            string MetaResourcePath = "ZALNENOR/AssetProtection/" + _Guid;
            string ResourcePath = "ZALNENOR/AssetProtection/" + Platform.PlatformHelper.RuntimePlatformToString(Application.platform) + "/" + _Guid;

            // A missing metadata or data resource returns false without logging anything.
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

                ProtectedAssetInfo ProtectedAssetMeta = Helper.FileHelper.Load<ProtectedAssetInfo>(MetaTextAsset.bytes);
                byte[] ProtectedAssetBytes = TextAsset.bytes;

                // Example: for a 1,000-byte file, bytes 744 to 999 are decrypted, the result
                // overwrites the data from index 0, and the array is cut to 744 bytes. Bytes past
                // the decrypted length keep their stored values.
                if (ProtectedAssetBytes.Length > CRsaByteEncryptedLength)
                {
                    byte[] RsaBytes = new byte[CRsaByteEncryptedLength];
                    Array.Copy(ProtectedAssetBytes, ProtectedAssetBytes.Length - CRsaByteEncryptedLength, RsaBytes, 0, CRsaByteEncryptedLength);
                    byte[] DecryptedRsaBytes = Rsa.RsaHelper.Decrypt(RsaBytes);
                    for (int Index = 0; Index < DecryptedRsaBytes.Length; Index++)
                    {
                        ProtectedAssetBytes[Index] = DecryptedRsaBytes[Index];
                    }
                    Array.Resize(ref ProtectedAssetBytes, ProtectedAssetBytes.Length - CRsaByteEncryptedLength);
                }

                // Stride of the XOR pass, computed as 10 to the power of (number of digits in the
                // length minus 4), with a minimum of 1. Example: 744 bytes gives Log10 2, then 0,
                // so the stride is 1 and every byte is XORed. 2,500,000 bytes gives Log10 6, then
                // 3, so the stride is 1000.
                int SampleRate = (int)Math.Log10(ProtectedAssetBytes.Length);
                SampleRate = Math.Max(0, SampleRate - 3);
                SampleRate = (int)Math.Pow(10, SampleRate);

                // Splits the Id lowest byte first. The XOR pass cycles through these four bytes in
                // this order.
                byte[] IdBytes = new byte[4]
                {
                (byte) (ProtectedAssetMeta.Id ),
                (byte) (ProtectedAssetMeta.Id >> 8 ),
                (byte) (ProtectedAssetMeta.Id >> 16 ),
                (byte) (ProtectedAssetMeta.Id >> 24 ),
                };

                int IdByteIndex = 0;
                // Each sampled byte is XORed with the next Id byte in turn. Example with stride
                // 1000 and Id bytes a, b, c, d: byte 0 gets a, 1000 gets b, 2000 gets c, 3000 gets
                // d, and 4000 gets a again.
                for (int i = 0; i < ProtectedAssetBytes.Length; i += SampleRate)
                {
                    if (IdByteIndex == IdBytes.Length)
                    {
                        IdByteIndex = 0;
                    }
                    ProtectedAssetBytes[i] = (byte)(ProtectedAssetBytes[i] ^ IdBytes[IdByteIndex]);
                    IdByteIndex++;
                }

                // The out values are set only here, so on any failure both stay null.
                _FileBytes = ProtectedAssetBytes;
                _ProtectedAssetInfo = ProtectedAssetMeta;
                return true;
            }
            catch (Exception Exception)
            {
                // Any exception from parsing the metadata, from the RSA step or from the XOR pass
                // is logged and reported as false.
                Debug.LogError(Exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs the same steps as the private overload but returns the bytes directly, or null on
        /// any failure, and discards the parsed metadata.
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

                ProtectedAssetInfo ProtectedAssetMeta = Helper.FileHelper.Load<ProtectedAssetInfo>(MetaTextAsset.bytes);
                byte[] ProtectedAssetBytes = TextAsset.bytes;

                if (ProtectedAssetBytes.Length > CRsaByteEncryptedLength)
                {
                    byte[] RsaBytes = new byte[CRsaByteEncryptedLength];
                    Array.Copy(ProtectedAssetBytes, ProtectedAssetBytes.Length - CRsaByteEncryptedLength, RsaBytes, 0, CRsaByteEncryptedLength);
                    byte[] DecryptedRsaBytes = Rsa.RsaHelper.Decrypt(RsaBytes);
                    for (int Index = 0; Index < DecryptedRsaBytes.Length; Index++)
                    {
                        ProtectedAssetBytes[Index] = DecryptedRsaBytes[Index];
                    }
                    Array.Resize(ref ProtectedAssetBytes, ProtectedAssetBytes.Length - CRsaByteEncryptedLength);
                }

                int SampleRate = (int)Math.Log10(ProtectedAssetBytes.Length);
                SampleRate = Math.Max(0, SampleRate - 3);
                SampleRate = (int)Math.Pow(10, SampleRate);

                byte[] IdBytes = new byte[4]
                {
                (byte) (ProtectedAssetMeta.Id ),
                (byte) (ProtectedAssetMeta.Id >> 8 ),
                (byte) (ProtectedAssetMeta.Id >> 16 ),
                (byte) (ProtectedAssetMeta.Id >> 24 ),
                };

                int IdByteIndex = 0;
                for (int i = 0; i < ProtectedAssetBytes.Length; i += SampleRate)
                {
                    if (IdByteIndex == IdBytes.Length)
                    {
                        IdByteIndex = 0;
                    }
                    ProtectedAssetBytes[i] = (byte)(ProtectedAssetBytes[i] ^ IdBytes[IdByteIndex]);
                    IdByteIndex++;
                }

                return ProtectedAssetBytes;
            }
            catch (Exception Exception)
            {
                // Failures are logged here, but a missing resource above returns null silently.
                Debug.LogError(Exception.ToString());
                return null;
            }
        }
    }
}
