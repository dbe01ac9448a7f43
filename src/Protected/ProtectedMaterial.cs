using System;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Protected
{
    /// <summary>
    /// Protected Unity Asset Type for Material. Such as <see cref="Material"/>
    /// <para>This is a serializable class!</para>
    /// </summary>
    [Serializable]
    public class ProtectedMaterial : ProtectedAsset
    {
        /// <summary>
        /// Creates a Protected Unity Asset Type for Material. Such as <see cref="Material"/>.
        /// <para>This is a serializable class!</para>
        /// <para>This has to get marked as Protected Asset, to get protected!</para>
        /// </summary>
        /// <param name="_Path">The path to the asset</param>
        public ProtectedMaterial(string _Path) : base(_Path) { }

        /// <summary>
        /// The loaded Material
        /// </summary>
        public Material Material { get { return Asset as Material; } }
    }
}
