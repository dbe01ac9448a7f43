// Stand-in for the Unity engine's host side: not engine API but the part the engine itself plays,
// the project's Resources folder and the player loop that runs one frame after another.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does around the game: where Resources are and when a frame ends.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// The folder that stands for the game's Resources; its files are found by path without extension.
        /// </summary>
        public static string ResourcesRoot = "Resources";

        static List<IEnumerator> coroutines = new List<IEnumerator>();

        /// <summary>
        /// Runs the coroutine to its first yield; the rest waits for the frames.
        /// </summary>
        internal static void StartCoroutine(IEnumerator _Routine)
        {
            if (_Routine.MoveNext()) coroutines.Add(_Routine);
        }

        /// <summary>
        /// Runs one frame: every waiting coroutine goes on to its next yield.
        /// </summary>
        public static void RunFrame()
        {
            List<IEnumerator> waiting = coroutines;
            coroutines = new List<IEnumerator>();
            foreach (IEnumerator routine in waiting)
            {
                if (routine.MoveNext()) coroutines.Add(routine);
            }
        }
    }
}
