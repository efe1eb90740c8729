// Stand-in for the Unity engine, which can't be had here: only what src/ and the game's stand-in use.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        /// <summary>Every object created, as the engine keeps its loaded objects and prefabs.</summary>
        static readonly List<Object> created = new();

        public virtual string name { get; set; }

        public Object() {
            created.Add(this);
        }

        internal static T[] All<T>() => created.OfType<T>().ToArray();

        // false for null, as in the engine
        public static implicit operator bool(Object obj) => obj is not null;
    }

    public class GameObject : Object {
        readonly List<Component> m_components = new();
        readonly List<GameObject> m_children = new();

        public GameObject(string name, GameObject parent = null) {
            this.name = name;
            parent?.m_children.Add(this);
        }

        /// <summary>Creates the component, attaches it, then calls its Awake as the engine does.</summary>
        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            m_components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        internal T Find<T>(bool inChildren) where T : Component {
            T found = m_components.OfType<T>().FirstOrDefault();
            return found != null || !inChildren ? found : m_children.Select(c => c.Find<T>(true)).FirstOrDefault(c => c != null);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool TryGetComponent<T>(out T component) where T : Component {
            component = gameObject.Find<T>(false);
            return component != null;
        }

        public T GetComponentInChildren<T>() where T : Component => gameObject.Find<T>(true);
    }

    public class MonoBehaviour : Component {
    }

    public class ScriptableObject : Object {
    }

    public static class Resources {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.All<T>();
    }
}
