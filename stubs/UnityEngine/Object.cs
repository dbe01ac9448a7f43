// Stand-in for the Unity engine (UnityEngine.Object): not the engine, only what the library calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object and asset.
    /// </summary>
    public class Object
    {
        /// <summary>
        /// The name of the object.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Keeps the object across scene loads; the stand-in loads no scenes, so there is nothing to keep.
        /// </summary>
        public static void DontDestroyOnLoad(Object _Target)
        {
        }

        /// <summary>
        /// Destroys the object; the stand-in holds no engine state for it.
        /// </summary>
        public static void DestroyImmediate(Object _Object)
        {
        }

        /// <summary>
        /// Makes an asset of the asked type, named after its file or entry; a plain Object is a text asset.
        /// </summary>
        internal static Object Create(Type _Type, string _Name, byte[] _Bytes)
        {
            Object asset = (Object)Activator.CreateInstance(_Type == typeof(Object) ? typeof(TextAsset) : _Type);
            asset.name = _Name;
            asset.SetBytes(_Bytes);
            return asset;
        }

        /// <summary>
        /// Takes the content of the file or entry the asset is made from; only some assets keep it.
        /// </summary>
        internal virtual void SetBytes(byte[] _Bytes)
        {
        }
    }
}
