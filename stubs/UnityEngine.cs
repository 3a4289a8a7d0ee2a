// Stand-in for the Unity engine's types: only what the plug-in and the example call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class MonoBehaviour : Object
    {
    }

    public class GameObject : Object
    {
        private readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        /// <summary>
        /// Unlike Unity, which calls Awake on a component added to an active GameObject, this stub
        /// only constructs the component and records it, so callers must run Awake themselves.
        /// </summary>
        public MonoBehaviour AddComponent(Type componentType)
        {
            var component = (MonoBehaviour)Activator.CreateInstance(componentType);
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (MonoBehaviour component in components)
                if (component is T found) return found;
            return default;
        }
    }
}
