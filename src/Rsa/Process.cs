namespace ZALNENOR.Rsa
{
    using System;
    using System.Numerics;
    using System.Security.Cryptography;
    using UnityEngine;

    /// <summary>
    /// Public half of the RSA: reads the public key and opens blocks that the protecting side made with the private key.
    /// </summary>
    public static class Process
    {
        /// <summary>
        /// Returns the public key XML held by the text file PublicKey in the given Resources folder, or null.
        /// </summary>
        public static string LoadPublicKey(string _Folder)
        {
            TextAsset publicKeyTextAsset = Resources.Load<TextAsset>(_Folder + "/PublicKey");
            return publicKeyTextAsset == null ? null : publicKeyTextAsset.text;
        }

        /// <summary>
        /// Raises the block to the public exponent and returns the data behind its PKCS#1 v1.5 type 1
        /// padding (00 01 FF .. FF 00).
        /// </summary>
        public static byte[] Decrypt(string _PublicKeyXml, ERsaStrength _Strength, byte[] _Block)
        {
            RSAParameters publicKey;
            using (RSA rsa = RSA.Create())
            {
                rsa.FromXmlString(_PublicKeyXml);
                publicKey = rsa.ExportParameters(false);
            }

            BigInteger modulus = new BigInteger(publicKey.Modulus, true, true);
            BigInteger exponent = new BigInteger(publicKey.Exponent, true, true);
            byte[] number = BigInteger.ModPow(new BigInteger(_Block, true, true), exponent, modulus).ToByteArray(true, true);

            // The number drops the leading zero bytes; padded back to the block size they start the padding.
            int blockLength = (int)_Strength / 8;
            byte[] padded = new byte[blockLength];
            Array.Copy(number, 0, padded, blockLength - number.Length, number.Length);

            int index = 2;
            while (index < blockLength && padded[index] == 0xFF)
            {
                index++;
            }

            if (padded[0] != 0 || padded[1] != 1 || index == blockLength || padded[index] != 0)
            {
                throw new CryptographicException("The block is not padded as one encrypted with the private key.");
            }

            byte[] data = new byte[blockLength - index - 1];
            Array.Copy(padded, index + 1, data, 0, data.Length);
            return data;
        }
    }
}
