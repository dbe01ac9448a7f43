// Stand-in for the Unity engine (UnityEngine.GameObject): not the engine, only what the library calls.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// An object in the game that holds components.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        bool active = true;

        /// <summary>
        /// Makes an empty, active GameObject; a prefab asset is made this way.
        /// </summary>
        public GameObject()
        {
        }

        /// <summary>
        /// Makes an empty, active GameObject with the given name.
        /// </summary>
        public GameObject(string _Name)
        {
            name = _Name;
        }

        /// <summary>
        /// Adds a new component; it gets its Awake now, or when an inactive GameObject is activated.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (active) Awake(component);
            return component;
        }

        /// <summary>
        /// Activates or deactivates the GameObject; activation wakes the components that have not been woken.
        /// </summary>
        public void SetActive(bool _Value)
        {
            active = _Value;
            if (!active) return;
            foreach (Component component in components.ToArray()) Awake(component);
        }

        /// <summary>
        /// Calls the component's own Awake, private or public, once, as the engine does.
        /// </summary>
        static void Awake(Component _Component)
        {
            if (_Component.awoken) return;
            _Component.awoken = true;
            MethodInfo awake = _Component.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (awake != null) awake.Invoke(_Component, null);
        }
    }
}
