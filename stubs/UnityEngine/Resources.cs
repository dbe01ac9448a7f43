// Stand-in for the Unity engine (UnityEngine.Resources): not the engine; it reads the files under Host.ResourcesRoot.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads the game's Resources by path without extension.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The file at the path as a text asset, or null.
        /// </summary>
        public static Object Load(string _Path)
        {
            return Load(_Path, typeof(Object));
        }

        /// <summary>
        /// The file at the path as an asset of the type, or null.
        /// </summary>
        public static T Load<T>(string _Path) where T : Object
        {
            return Load(_Path, typeof(T)) as T;
        }

        /// <summary>
        /// The file at the path as an asset of the type, or null.
        /// </summary>
        public static Object Load(string _Path, Type _Type)
        {
            string file = Find(_Path);
            return file == null ? null : Create(file, _Type);
        }

        /// <summary>
        /// The files of the folder at the path, or the one file at it, as assets of the type.
        /// </summary>
        public static Object[] LoadAll(string _Path, Type _Type)
        {
            string folder = Path.Combine(Host.ResourcesRoot, _Path);
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new[] { Find(_Path) }.Where(_File => _File != null).ToArray();
            return files.Select(_File => Create(_File, _Type)).ToArray();
        }

        /// <summary>
        /// The files of the folder at the path, or the one file at it, as assets of the type.
        /// </summary>
        public static T[] LoadAll<T>(string _Path) where T : Object
        {
            return LoadAll(_Path, typeof(T)).Cast<T>().ToArray();
        }

        static string Find(string _Path)
        {
            string folder = Path.Combine(Host.ResourcesRoot, Path.GetDirectoryName(_Path));
            if (!Directory.Exists(folder)) return null;
            return Directory.GetFiles(folder).FirstOrDefault(_File => Path.GetFileNameWithoutExtension(_File) == Path.GetFileName(_Path));
        }

        static Object Create(string _File, Type _Type)
        {
            return Object.Create(_Type, Path.GetFileNameWithoutExtension(_File), File.ReadAllBytes(_File));
        }
    }
}
