// Stand-in for the Unity engine (UnityEngine.AssetBundleManifest): not the engine's format. Its entry holds one line
// a bundle: the bundle's name, then the names of the bundles it depends on directly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// The dependencies between the bundles of a build.
    /// </summary>
    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();

        /// <summary>
        /// The bundles the named bundle depends on directly.
        /// </summary>
        public string[] GetDirectDependencies(string _AssetBundleName)
        {
            string[] names;
            return dependencies.TryGetValue(_AssetBundleName, out names) ? names : new string[0];
        }

        internal override void SetBytes(byte[] _Bytes)
        {
            foreach (string line in Encoding.UTF8.GetString(_Bytes).Split('\n'))
            {
                string[] names = line.Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (names.Length > 0) dependencies[names[0]] = names.Skip(1).ToArray();
            }
        }
    }
}
