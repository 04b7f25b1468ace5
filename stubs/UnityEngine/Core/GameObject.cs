// Stand-in for Unity's UnityEngine.GameObject: components, active state, scene membership, messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>
        /// Unity has no _isAssetRoot, _scene or _serial fields; this stub uses them to model
        /// assets, scene membership and registration.
        /// </summary>
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool _isAssetRoot;
        [NonSerialized] internal Scene _scene;
        [NonSerialized] internal readonly int _serial;
        [NonSerialized] private string _goName;
        [NonSerialized] private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        // The bare object with its transform; Instantiate and CreateAsset build from here.
        internal GameObject(string name, Type transformType, bool isAsset)
        {
            _goName = name;
            _isAssetRoot = isAsset;
            _scene = isAsset ? default : SceneManager.GetActiveScene();
            _serial = EngineHost.Register(this);
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t._gameObject = this;
            _components.Add(t);
            EngineHost.RegisterComponent(t);
        }

        internal override string GetName() => _goName;
        internal override void SetName(string value) => _goName = value;

        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        /// <summary>
        /// Any string is kept as the tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value; }

        // False for assets: they are in no scene.
        public bool activeInHierarchy
        {
            get
            {
                Transform t = transform;
                while (true)
                {
                    if (!t.gameObject._activeSelf)
                    {
                        return false;
                    }
                    if (t._parent == null)
                    {
                        return !t.gameObject._isAssetRoot;
                    }
                    t = t._parent;
                }
            }
        }

        internal bool IsAsset => transform.root.gameObject._isAssetRoot;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                // Only the first type of each RequireComponent is added here, while Unity also
                // adds the second and third types that the attribute can name.
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform))
                {
                    return null;
                }
                return EngineHost.ReplaceTransform(this, type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            EngineHost.RegisterComponent(c);
            EngineHost.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        // Depth first, this object included; inactive objects only with includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(transform, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in t.gameObject._components)
            {
                if (c is T found)
                {
                    result.Add(found);
                }
            }
            foreach (Transform child in t._children.ToArray())
            {
                CollectInChildren(child, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t._parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        // Calls the named method (no parameter, or one taking value) on every MonoBehaviour here.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed)
                {
                    received |= Lifecycle.SendMessage(mb, methodName, value);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // The first active live object with that name.
        public static GameObject Find(string name)
        {
            // Only an exact name match is found here; Unity's GameObject.Find also takes a
            // hierarchy path with slashes, such as "Parent/Child".
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (go._goName == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
