// Stand-in for Unity's UnityEngine.Object: name, instance id, destroyed-counts-as-null, Instantiate,
// deferred Destroy, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int _lastId;

        [NonSerialized] private readonly int _instanceId = ++_lastId;
        [NonSerialized] private string _name = "";
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] private HideFlags _hideFlags;

        /// <summary>
        /// The stored name is still returned after destruction in this stub, unlike Unity, which
        /// throws MissingReferenceException for a destroyed object.
        /// </summary>
        public string name { get => GetName(); set => SetName(value); }
        public HideFlags hideFlags { get => _hideFlags; set => _hideFlags = value; }

        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => _instanceId;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        // Destroyed at the end of the current frame.
        public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (IsNull(go))
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._scene = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Live objects of the scenes (active ones only for components), never assets.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (Object o in EngineHost.LiveObjects())
            {
                if (o is T t && (!(o is Component c) || c.gameObject.activeInHierarchy))
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)SerializedCopy.Instantiate(original, parent, worldPositionStays, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)SerializedCopy.Instantiate(original, parent, false, (position, rotation));
        }
    }
}
