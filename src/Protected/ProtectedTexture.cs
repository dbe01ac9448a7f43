using System;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Protected
{
    /// <summary>
    /// Protected Unity Asset Type for Texture. Such as <see cref="Texture"/>
    /// <para>This is a serializable class!</para>
    /// </summary>
    [Serializable]
    public class ProtectedTexture : ProtectedAsset
    {
        /// <summary>
        /// Creates a Protected Unity Asset Type for Texture. Such as <see cref="Texture"/>.
        /// <para>This is a serializable class!</para>
        /// <para>This has to get marked as Protected Asset, to get protected!</para>
        /// </summary>
        /// <param name="_Path">The path to the asset</param>
        public ProtectedTexture(string _Path) : base(_Path) { }

        /// <summary>
        /// The loaded Texture
        /// </summary>
        public Texture Texture { get { return Asset as Texture; } }
    }
}
