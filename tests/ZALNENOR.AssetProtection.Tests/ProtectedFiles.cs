/*
 * Builds a throwaway Resources tree for the loader tests. It gives each path a lowercase MD5 guid,
 * a serialized meta file and, when it has content, a zip bundle that is XOR-scrambled and
 * RSA-sealed with a key made for this run. The static constructor writes every file once, then the
 * mapping, the platform manifest and the public key, and only then sets Host.ResourcesRoot. Tests
 * call Reset first, which triggers that constructor and unloads anything left from an earlier
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using ZALNENOR.AssetProtection.Asset;
using ZALNENOR.AssetProtection.Protected;

namespace ZALNENOR.AssetProtection.Tests
{
    /// <summary>
    /// Writes a Resources folder the way the protecting side does, with a key made for this run, and points the host at it.
    /// </summary>
    internal static class ProtectedFiles
    {
        /// <summary>
        /// A fresh GUID makes the root unique, so parallel or repeated runs never share files.
        /// </summary>
        static readonly string root = Path.Combine(Path.GetTempPath(), "ZALNENOR.AP." + Guid.NewGuid().ToString("N"));
        static readonly string folder = Path.Combine(root, "ZALNENOR", "AssetProtection");
        static readonly string platform = OperatingSystem.IsWindows() ? "Windows" : OperatingSystem.IsMacOS() ? "OSX" : "Linux";
        /// <summary>
        /// 2048 bits gives 256-byte RSA blocks, which is where the 256 in Encrypt comes from.
        /// </summary>
        static readonly RSA key = RSA.Create(2048);
        /// <summary>
        /// Holds guid and path pairs one after the other, so Count / 2 is the number of mapped
        /// paths.
        /// </summary>
        static readonly List<string> mapping = new List<string>();
        static readonly StringBuilder manifest = new StringBuilder();

        static ProtectedFiles()
        {
            Directory.CreateDirectory(Path.Combine(folder, platform));
            Directory.CreateDirectory(Path.Combine(folder, "RsaKey"));
            Protect("Materials/Base", EAssetType.Material, 0x01020304, null, ("base", "base material"));
            Protect("Textures/Hero", EAssetType.Texture, 0x7A5B3C1D, new[] { "Materials/Base" }, ("hero", "hero pixels"));
            Protect("Sprites/Sheet", EAssetType.Sprite, 42, null, ("sheet", "sheet"), ("sheet/frame0", "0"), ("sheet/frame1", "1"));
            Protect("Scenes/Level", EAssetType.Scene, 7, new[] { "Materials/Base" }, ("Assets/Scenes/Level.unity", "scene"));
            Protect("Texts/Story", EAssetType.Text, -123456789, null, ("story", "Once upon a time"));
            Protect("Texts/Large", EAssetType.Text, 99, null, ("large", new string('x', 30000)));
            Protect("Audio/Theme", EAssetType.Audio, 5, null, ("theme", "wave"));
            Protect("Sprites/Icon", EAssetType.Sprite, 6, null, ("icon", "icon"));
            Protect("Prefabs/Enemy", EAssetType.Prefab, 8, null, ("enemy", "prefab"));
            Protect("Animations/Walk", EAssetType.AnimationClip, 9, null, ("walk", "clip"));
            Protect("Animations/Controller", EAssetType.RuntimeAnimatorController, 10, null, ("controller", "states"));
            // With no entries, only the mapping line and meta file are written, with no bundle or
            // manifest line.
            Protect("Textures/Plain", EAssetType.Texture, 11, null);
            Protect("Scenes/Unprotected", EAssetType.Scene, 12, null);
            // A plain file beside the protected path, placed in the directory that Protect created
            // under root.
            File.WriteAllBytes(Path.Combine(root, "Textures", "Plain.png"), new byte[] { 1 });
            Protect("Sprites/Plain", EAssetType.Sprite, 14, null);
            Directory.CreateDirectory(Path.Combine(root, "Sprites", "Plain"));
            File.WriteAllBytes(Path.Combine(root, "Sprites", "Plain", "a.png"), new byte[] { 1 });
            File.WriteAllBytes(Path.Combine(root, "Sprites", "Plain", "b.png"), new byte[] { 2 });
            Protect("Textures/Forged", EAssetType.Texture, 13, null, ("forged", "forged"));
            string forged = Path.Combine(folder, platform, GuidOf("Textures/Forged") + ".bytes");
            // Every byte of the finished encrypted file is inverted, so its RSA block and contents
            // no longer match what Encrypt produced.
            File.WriteAllBytes(forged, File.ReadAllBytes(forged).Select(_Byte => (byte)~_Byte).ToArray());

            // The first line is the pair count, then each guid and path on its own line; 15
            // Protect calls give "15" followed by 30 lines.
            File.WriteAllText(Path.Combine(folder, "ResourcesMapping.bytes"), mapping.Count / 2 + "\n" + string.Join("\n", mapping));
            // The platform manifest bundle is zipped but not encrypted.
            File.WriteAllBytes(Path.Combine(folder, platform, platform + ".bytes"), Bundle(("AssetBundleManifest", manifest.ToString())));
            // Only the public half of the key is written; the private half never leaves this
            // process.
            File.WriteAllText(Path.Combine(folder, "RsaKey", "PublicKey.txt"), key.ToXmlString(false));
            Host.ResourcesRoot = root;
        }

        /// <summary>
        /// The guid the mapping gives the path.
        /// </summary>
        public static string GuidOf(string _Path)
        {
            // Deterministic, so tests can recompute a guid from a path without reading the
            // mapping.
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(_Path)));
        }

        /// <summary>
        /// Makes sure the folder is written and nothing is loaded yet.
        /// </summary>
        public static void Reset()
        {
            ProtectedResources.Unload();
        }

        /// <summary>
        /// Drops the mapping that was read, as in a new game where nothing has read it yet.
        /// </summary>
        public static void ForgetMapping()
        {
            // The field name must match the private static field in ProtectedResources, or
            // GetField returns null and this call throws.
            typeof(ProtectedResources).GetField("guidToPathDictionary", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Maps the path and writes its meta file; with entries, also its encrypted bundle and manifest line.
        /// </summary>
        static void Protect(string _Path, EAssetType _Type, int _Id, string[] _Dependencies, params (string Name, string Content)[] _Entries)
        {
            string guid = GuidOf(_Path);
            mapping.Add(guid);
            mapping.Add(_Path);
            MemoryStream meta = new MemoryStream();
            new BinaryFormatter().Serialize(meta, new ProtectedAssetInfo { NeedProtection = true, EAssetType = _Type, Id = _Id });
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, _Path)));
            File.WriteAllBytes(Path.Combine(folder, guid + ".bytes"), meta.ToArray());
            // Only paths with entries get a manifest line and a bundle.
            if (_Entries.Length == 0) return;

            // Each line is the guid followed by its dependency guids; Textures/Hero yields its
            // guid, a space, then the guid of Materials/Base.
            manifest.Append(guid + " " + string.Join(" ", Array.ConvertAll(_Dependencies ?? new string[0], GuidOf)) + "\n");
            File.WriteAllBytes(Path.Combine(folder, platform, guid + ".bytes"), Encrypt(Bundle(_Entries), _Id));
        }

        static byte[] Bundle(params (string Name, string Content)[] _Entries)
        {
            MemoryStream bundle = new MemoryStream();
            // The archive must be disposed before ToArray, because the zip's central directory is
            // written on dispose.
            using (ZipArchive archive = new ZipArchive(bundle, ZipArchiveMode.Create))
            {
                foreach ((string name, string content) in _Entries)
                {
                    using (Stream stream = archive.CreateEntry(name, CompressionLevel.NoCompression).Open())
                    {
                        stream.Write(Encoding.UTF8.GetBytes(content));
                    }
                }
            }
            return bundle.ToArray();
        }

        /// <summary>
        /// XORs every sampled byte with the id, then moves the head into an RSA block, made with the private key, at the tail.
        /// </summary>
        static byte[] Encrypt(byte[] _Bundle, int _Id)
        {
            // Bundles under 10,000 bytes get every byte XORed; a 30,150-byte bundle has
            // floor(log10) 4, so the rate is 10 and only bytes 0, 10, 20 and so on change.
            int sampleRate = (int)Math.Pow(10, Math.Max(0, (int)Math.Log10(_Bundle.Length) - 3));
            byte[] idBytes = BitConverter.GetBytes(_Id);
            for (int i = 0, ixB = 0; i < _Bundle.Length; i += sampleRate, ixB = (ixB + 1) % 4)
            {
                _Bundle[i] ^= idBytes[ixB];
            }

            // 245 leaves room for the minimum 11 padding bytes in a 256-byte block.
            int headLength = Math.Min(_Bundle.Length, 245);
            byte[] padded = new byte[256];
            padded[1] = 1;
            // This builds the PKCS#1 v1.5 type-1 layout 00 01 FF…FF 00 head; with a 245-byte head,
            // exactly 8 FF bytes are filled.
            Array.Fill(padded, (byte)0xFF, 2, 256 - 3 - headLength);
            Array.Copy(_Bundle, 0, padded, 256 - headLength, headLength);
            // The head is zeroed in place, so the file keeps zeros where the head was and carries
            // the real head only inside the RSA block.
            Array.Clear(_Bundle, 0, headLength);

            RSAParameters privateKey = key.ExportParameters(true);
            // Raw RSA with the private exponent: padded^D mod Modulus, with all numbers read as
            // unsigned big-endian.
            BigInteger block = BigInteger.ModPow(new BigInteger(padded, true, true), new BigInteger(privateKey.D, true, true), new BigInteger(privateKey.Modulus, true, true));
            byte[] blockBytes = block.ToByteArray(true, true);
            byte[] file = new byte[_Bundle.Length + 256];
            _Bundle.CopyTo(file, 0);
            // Right-aligned, so a result shorter than 256 bytes keeps its leading zeros in the
            // last 256-byte slot.
            blockBytes.CopyTo(file, file.Length - blockBytes.Length);
            return file;
        }
    }
}
