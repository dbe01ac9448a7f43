// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): not the engine, only what the library calls.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// A script component.
    /// </summary>
    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the coroutine to its first yield now and on over the host's frames.
        /// </summary>
        public void StartCoroutine(IEnumerator _Routine)
        {
            Host.StartCoroutine(_Routine);
        }
    }
}
