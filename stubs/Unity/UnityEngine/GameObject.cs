// Stand-in for the engine's GameObject: a named scene object with a Transform, a tag, an active flag and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>The new object is in the scene at once, with a Transform.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.scene.Add(this);
        }

        public string tag { get; set; } = "Untagged";

        public Transform transform { get; }

        public bool activeSelf => active;

        /// <summary>False when this object or any of its parents is inactive.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active)
                    return false;
                Transform parent = transform.parentTransform;
                return parent is null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) => active = value;

        /// <summary>The first component assignable to T, or null.</summary>
        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T match)
                    return match;
            }
            return default(T);
        }

        /// <summary>All components assignable to T, in the order they were added.</summary>
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>The first component assignable to the type, or null.</summary>
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            return component;
        }

        /// <summary>The first active-in-hierarchy object with that name, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.scene)
            {
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        /// <summary>The first active-in-hierarchy object with that tag, or null.</summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.scene)
            {
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }
    }
}
