// Stand-in for the Unity engine (UnityEngine, TMPro): a scene of GameObjects, their components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;
using Il2CppInterop.Runtime.Injection;
using Il2CppInterop.Runtime.InteropTypes;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    public class Object : Il2CppObjectBase
    {
        public string name;

        /// <summary>
        /// Only unparents a GameObject or drops a component from its list, at once; Unity destroys
        /// the object with its components and children after the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                gameObject.transform.parent = null;
            else if (obj is Component component)
                component.gameObject.components.Remove(component);
        }

        /// <summary>
        /// Only a null check here; Unity's operator also gives false for an object that has been
        /// destroyed.
        /// </summary>
        public static implicit operator bool(Object exists) => exists is not null;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) && typeof(T).Assembly != typeof(GameObject).Assembly && !ClassInjector.RegisteredTypes.Contains(typeof(T)))
                throw new InvalidOperationException($"{typeof(T).FullName} is not registered in Il2Cpp");
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        private Transform m_parent;
        internal readonly List<Transform> children = new();
        public Vector3 position;

        public Transform parent
        {
            get => m_parent;
            set
            {
                m_parent?.children.Remove(this);
                m_parent = value;
                m_parent?.children.Add(this);
            }
        }

        public Transform FindChild(string name) => children.FirstOrDefault(child => child.gameObject.name == name);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour { }

    public class BoxCollider2D : Behaviour { }
}

namespace UnityEngine.Rendering
{
    public static class GraphicsSettings { }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }

        public void SetText(string sourceText, bool syncTextInputBox = true) => text = sourceText;
    }
}
