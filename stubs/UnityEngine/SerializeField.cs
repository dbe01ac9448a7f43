// Stand-in for the Unity engine (UnityEngine.SerializeField): not the engine, only what the library calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a private field that the host sets from the inspector's data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
