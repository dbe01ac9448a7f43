using System;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Protected
{
    /// <summary>
    /// Protected Unity Asset Type for AudioClip. Such as <see cref="AudioClip"/>
    /// <para>This is a serializable class!</para>
    /// </summary>
    [Serializable]
    public class ProtectedAudioClip : ProtectedAsset
    {
        /// <summary>
        /// Creates a Protected Unity Asset Type for AudioClip. Such as <see cref="AudioClip"/>.
        /// <para>This is a serializable class!</para>
        /// <para>This has to get marked as Protected Asset, to get protected!</para>
        /// </summary>
        /// <param name="_Path">The path to the asset</param>
        public ProtectedAudioClip(string _Path) : base(_Path) { }

        /// <summary>
        /// The loaded AudioClip
        /// </summary>
        public AudioClip AudioClip { get { return Asset as AudioClip; } }
    }
}
