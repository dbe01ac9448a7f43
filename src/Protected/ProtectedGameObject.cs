/*
 * Typed wrapper that returns the protected asset as a GameObject, or null when the loaded object
 * is of another type.
 */
using System;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Protected
{
    [Serializable]
    public class ProtectedGameObject : ProtectedAsset
    {
        public ProtectedGameObject(string _Path) : base(_Path)
        {

        }

        public GameObject GameObject
        {
            get
            {
                return Asset as GameObject;
            }
        }
    }
}
