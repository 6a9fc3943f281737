// Plain stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// objects belong to the loaded scene or are kept by DontDestroyOnLoad, and a destroyed one equals null.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool _destroyed;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Live objects of active GameObjects, earliest made first.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject._all.Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components.Prepend<Object>(g)).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is GameObject g ? g.transform : ((Component)target).transform;
            while (t.parent != null)
                t = t.parent;
            t.gameObject._kept = true;
        }

        /// <summary>
        /// Destruction takes effect at once and sends no OnDisable or OnDestroy. Unity sends both
        /// and finishes destroying only after the current Update loop.
        /// </summary>
        public static void Destroy(Object target)
        {
            if (IsNull(target))
                return;
            target._destroyed = true;
            if (target is Component c)
            {
                c.gameObject._components.Remove(c);
                return;
            }
            GameObject g = (GameObject)target;
            GameObject._all.Remove(g);
            g.transform.SetParent(null);
            foreach (Component component in g._components)
                component._destroyed = true;
            foreach (Transform child in g.transform._children.ToArray())
                Destroy(child.gameObject);
        }

        /// <summary>Clones the name and the place only: the project's prefabs are art with no scripts.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.SetParent(parent);
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> _all = new();
        internal List<Component> _components = new();
        internal bool _kept;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            _all.Add(this);
        }

        public static GameObject Find(string name) => _all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// Nothing is sent here, unlike Unity, whose AddComponent sends Awake and OnEnable at once
        /// on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children are left out, as Unity does by default.
            return _components.OfType<T>().Concat(transform._children.Where(c => c.gameObject.activeSelf)
                .SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>
        /// Turning an object off sends no OnDisable, unlike Unity, which sends it to each enabled
        /// behaviour that goes inactive.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!wasActive && activeInHierarchy && !SceneManagement.SceneManager._loading)
                Wake(false);
        }

        /// <summary>Awake the first time, then OnEnable, down the active hierarchy.</summary>
        internal void Wake(bool newOnly)
        {
            foreach (Component c in _components.ToArray())
            {
                if (newOnly && c._awoken)
                    continue;
                if (!c._awoken)
                {
                    c._awoken = true;
                    c.Send("Awake");
                }
                c.Send("OnEnable");
            }
            foreach (Transform child in transform._children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.Wake(newOnly);
            }
        }
    }

    public class Component : Object
    {
        internal bool _awoken, _started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        /// <summary>Messages are found by name, private ones too, as Unity does.</summary>
        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes)
                ?.Invoke(this, null);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this sends no OnEnable or OnDisable, and Wake ignores it. In Unity, a disabled
        /// behaviour gets no OnEnable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
