/*
 * Decrypts byte blocks with RSA at 2048-bit strength, using a key that is loaded from a fixed
 * relative path and kept in a static field.
 */
namespace ZALNENOR.AssetProtection.Rsa
{
    using ZALNENOR.Rsa;

    internal class RsaHelper
    {
        static string relativePathToRsaKeyPublicDirectory = "ZALNENOR/AssetProtection/RsaKey";
        static string publicKeyXml;

        public static byte[] Decrypt(byte[] _Value)
        {
            // A null or empty key leaves the cache empty, so the next call tries loading again.
            if (string.IsNullOrEmpty(publicKeyXml))
            {
                publicKeyXml = Process.LoadPublicKey(relativePathToRsaKeyPublicDirectory);
            }

            return Process.Decrypt(publicKeyXml, ERsaStrength.cRsa2048, _Value);
        }
    }
}
