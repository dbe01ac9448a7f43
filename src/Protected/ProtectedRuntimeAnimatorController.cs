/*
 * Typed wrapper that exposes the protected asset as a RuntimeAnimatorController. The as cast
 * yields null if the loaded object is not one.
 */
using System;
using UnityEngine;

namespace ZALNENOR.AssetProtection.Protected
{
    [Serializable]
    public class ProtectedRuntimeAnimatorController : ProtectedAsset
    {
        public ProtectedRuntimeAnimatorController(string _Path) : base(_Path)
        {

        }

        public RuntimeAnimatorController RuntimeAnimatorController
        {
            get
            {
                return Asset as RuntimeAnimatorController;
            }
        }
    }
}
