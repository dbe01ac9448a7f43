// Stand-in for the Unity engine (UnityEngine.TextAsset): not the engine, only what the library calls.
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// An asset that carries the raw bytes of its file.
    /// </summary>
    public class TextAsset : Object
    {
        /// <summary>
        /// The content of the file.
        /// </summary>
        public byte[] bytes { get; private set; }

        /// <summary>
        /// The content of the file as UTF-8 text.
        /// </summary>
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        internal override void SetBytes(byte[] _Bytes)
        {
            bytes = _Bytes;
        }
    }
}
