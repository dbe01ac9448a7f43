using System;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Protected
{
    /// <summary>
    /// Protected Unity Asset Type for AnimationClip. Such as <see cref="AnimationClip"/>
    /// <para>This is a serializable class!</para>
    /// </summary>
    [Serializable]
    public class ProtectedAnimationClip : ProtectedAsset
    {
        /// <summary>
        /// Creates a Protected Unity Asset Type for AnimationClip. Such as <see cref="AnimationClip"/>.
        /// <para>This is a serializable class!</para>
        /// <para>This has to get marked as Protected Asset, to get protected!</para>
        /// </summary>
        /// <param name="_Path">The path to the asset</param>
        public ProtectedAnimationClip(string _Path) : base(_Path) { }

        /// <summary>
        /// The loaded AnimationClip
        /// </summary>
        public AnimationClip AnimationClip { get { return Asset as AnimationClip; } }
    }
}
