// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): a destroyed object equals null, Instantiate clones a hierarchy with its
// references re-pointed, and activation changes send the lifecycle messages through World.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name = "";
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => _id;

        /// <summary>
        /// Gives the name alone, unlike Unity, whose ToString adds the type in brackets after the
        /// name.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f) => World.Destroy(obj, t);

        /// <summary>
        /// A child object is moved to the root and kept here, unlike Unity, which keeps only root
        /// objects and warns for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.SetParent(null);
            go._dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)World.Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)World.Clone(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)World.Clone(original, null, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)World.Clone(original, parent, position, rotation);

    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _inWorld;
        internal bool _dontDestroy;

        public Transform transform { get; }
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _inWorld = !World.MakingPrefab;
            transform = new Transform();
            transform._gameObject = this;
            _components.Add(transform);
            World.AddRoot(this);
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            World.Refresh(this);
        }

        public Component AddComponent(Type type) => World.AddComponent(this, type);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault(c => !(c as Object)._destroyed);
        public T[] GetComponents<T>() => _components.OfType<T>().Where(c => !(c as Object)._destroyed).ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform._children)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                // Components on inactive objects are returned here, unlike Unity's
                // GetComponentInParent without includeInactive, which skips inactive objects.
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        /// <summary>
        /// Unlike Unity's GameObject.Find, a name containing '/' is not read as a path through the
        /// hierarchy; it is matched whole.
        /// </summary>
        public static GameObject Find(string name) => World.Hierarchy().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }

        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                World.Refresh(_gameObject, false);
            }
        }

        public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _enableSent;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => World.StopCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => World.StopCoroutine(this, routine);

        public void StopAllCoroutines() => World.StopCoroutine(this, null);
    }
}
