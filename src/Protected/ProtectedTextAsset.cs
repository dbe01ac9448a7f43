/*
 * Typed wrapper that returns the protected asset as a TextAsset, or null when the loaded object is
 * another type.
 */
using System;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Protected
{
    [Serializable]
    public class ProtectedTextAsset : ProtectedAsset
    {
        public ProtectedTextAsset(string _Path) : base (_Path)
        {

        }

        public TextAsset TextAsset
        {
            get
            {
                return Asset as TextAsset;
            }
        }
    }
}
