/*
 * Typed wrapper that returns the protected asset as a Sprite, or null for any other loaded type.
 */
using System;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Protected
{
    [Serializable]
    public class ProtectedSprite : ProtectedAsset
    {
        public ProtectedSprite(string _Path) : base(_Path)
        {

        }

        public Sprite Sprite
        {
            get
            {
                return Asset as Sprite;
            }
        }
    }
}
