// Stand-in for the Unity engine (UnityEngine.Component): not the engine, only what the library calls.
namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        /// <summary>
        /// The GameObject this component is on.
        /// </summary>
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// Whether the host has called Awake on it.
        /// </summary>
        internal bool awoken;

        /// <summary>
        /// The first component on the same GameObject whose class has the given name, or null.
        /// </summary>
        public Component GetComponent(string _Type)
        {
            return gameObject.components.Find(_Component => _Component.GetType().Name == _Type);
        }
    }
}
