// Stand-in for the Unity engine (UnityEngine.Debug): not the engine; its console is the process's standard output.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes to the console.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Writes a message.
        /// </summary>
        public static void Log(object _Message)
        {
            Console.WriteLine(_Message);
        }

        /// <summary>
        /// Writes a warning.
        /// </summary>
        public static void LogWarning(object _Message)
        {
            Console.WriteLine("Warning: " + _Message);
        }

        /// <summary>
        /// Writes an error.
        /// </summary>
        public static void LogError(object _Message)
        {
            Console.WriteLine("Error: " + _Message);
        }
    }
}
