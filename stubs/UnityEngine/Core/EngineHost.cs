// Stand-in for the Unity player loop (no Unity counterpart by this name): object registry, lifecycle
// dispatch, the frame, deferred destroys, scene loads and the game-thread SynchronizationContext.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<ScriptableObject> _scriptables = new List<ScriptableObject>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<GameObject> _pending = new List<GameObject>();
        private static readonly HashSet<GameObject> _pendingSet = new HashSet<GameObject>();
        private static readonly HashSet<MethodInfo> _booted = new HashSet<MethodInfo>();
        private static int _buildDepth;
        private static int _lastSerial;
        private static GameThreadContext _context;

        // True from the start of a frame until its end-of-frame step.
        internal static bool BeforeEndOfFrame;

        // Debug.Log* lines go to Console.Out and, when set, here too.
        public static Action<string> LogSink;

        // Live root objects (scene and DontDestroyOnLoad), in creation order.
        public static IReadOnlyList<GameObject> Roots => RootsOf(null);

        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go._destroyed && go.transform._parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (ScriptableObject so in _scriptables.ToArray())
            {
                DestroyNow(so);
            }
            _objects.Clear();
            _components.Clear();
            _behaviours.Clear();
            _scriptables.Clear();
            _destroyQueue.Clear();
            _pending.Clear();
            _pendingSet.Clear();
            _booted.Clear();
            _buildDepth = 0;
            BeforeEndOfFrame = false;
            Coroutines.Clear();
            SceneManager.ResetState();
            Time.ResetState();
            Input.ResetState();
            PlayerPrefs.Drop();
            EventSystems.EventSystem.current = null;
            _context = new GameThreadContext();
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => SceneManager.Register(buildIndex, name, build);

        // Installs the game-thread context and runs the [RuntimeInitializeOnLoadMethod] methods once.
        public static void Boot(params Assembly[] assemblies)
        {
            InstallContext();
            var methods = new List<(int, MethodInfo)>();
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type == null)
                    {
                        continue;
                    }
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null && _booted.Add(m))
                        {
                            methods.Add((BootRank(attr.loadType), m));
                        }
                    }
                }
            }
            // Every rank runs within this call, AfterSceneLoad included, so those methods run
            // before any scene that is loaded later; Unity runs AfterSceneLoad methods only after
            // the first scene has loaded and its objects have been awakened.
            methods.Sort((a, b) => a.Item1.CompareTo(b.Item1));
            foreach ((int _, MethodInfo m) in methods)
            {
                try
                {
                    m.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        private static int BootRank(RuntimeInitializeLoadType type)
        {
            switch (type)
            {
                case RuntimeInitializeLoadType.SubsystemRegistration: return 0;
                case RuntimeInitializeLoadType.AfterAssembliesLoaded: return 1;
                case RuntimeInitializeLoadType.BeforeSplashScreen: return 2;
                case RuntimeInitializeLoadType.BeforeSceneLoad: return 3;
                default: return 4;
            }
        }

        // Objects made inside get Awake/OnEnable after build returns, in creation order.
        public static void Build(Action build)
        {
            _buildDepth++;
            try
            {
                build();
            }
            finally
            {
                if (--_buildDepth == 0)
                {
                    var list = new List<GameObject>(_pending);
                    _pending.Clear();
                    _pendingSet.Clear();
                    list.Sort((a, b) => a._serial.CompareTo(b._serial));
                    foreach (GameObject go in list)
                    {
                        if (!go._destroyed && go.activeInHierarchy)
                        {
                            Lifecycle.Activate(go);
                        }
                    }
                }
            }
        }

        // A prefab root: outside every scene, never awakened or updated, kept across loads.
        public static GameObject CreateAsset(string name) => new GameObject(name, typeof(Transform), true);

        public static void Frame()
        {
            InstallContext();
            Time.Advance();
            Input.NextFrame();
            BeforeEndOfFrame = true;
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && !mb._started && mb._awakened && mb.isActiveAndEnabled)
                {
                    Lifecycle.RunStart(mb);
                }
            }
            SendMouseDown();
            // Only Update and LateUpdate are sent each frame; Unity also calls FixedUpdate at a
            // fixed timestep, which never happens in this loop.
            RunMessage("Update");
            Coroutines.Step(false);
            // Unity runs posted tasks after the Update coroutines (ScriptRunDelayedTasks).
            _context.Drain();
            RunMessage("LateUpdate");
            Canvas.ForceUpdateCanvases();
            BeforeEndOfFrame = false;
            Coroutines.Step(true);
            // Queued destroys are carried out here, after the end-of-frame coroutines; Unity
            // carries out a Destroy after the current Update loop and before rendering.
            for (int i = 0; i < _destroyQueue.Count; i++)
            {
                DestroyNow(_destroyQueue[i]);
            }
            _destroyQueue.Clear();
            SceneManager.LoadPending();
            Compact();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        // Frames until that much game time passed (a frame count at time scale 0).
        public static void RunSeconds(float seconds)
        {
            if (Time.timeScale <= 0f)
            {
                RunFrames(Mathf.CeilToInt(seconds * 60f));
                return;
            }
            float end = Time.time + seconds;
            while (Time.time < end && Time.timeScale > 0f)
            {
                Frame();
            }
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent; on quitting, Unity then also disables and destroys
            // the objects, calling OnDisable and OnDestroy, which this method does not do.
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && !mb.gameObject.IsAsset)
                {
                    Lifecycle.Call(mb, "OnApplicationQuit");
                }
            }
        }

        private static void InstallContext()
        {
            _context ??= new GameThreadContext();
            if (SynchronizationContext.Current != _context)
            {
                SynchronizationContext.SetSynchronizationContext(_context);
            }
        }

        private static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && mb._started && Lifecycle.Has(mb, name) && mb.isActiveAndEnabled)
                {
                    Lifecycle.Call(mb, name);
                }
            }
        }

        // A press of the left button over a BoxCollider2D (the one nearest the camera) calls OnMouseDown.
        private static void SendMouseDown()
        {
            // Only OnMouseDown and only BoxCollider2D are handled; Unity also sends OnMouseUp,
            // OnMouseDrag, OnMouseEnter, OnMouseOver and OnMouseExit, and works with any collider
            // type.
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }
            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }
            Vector3 point = camera.ScreenToWorldPoint(Input.mousePosition);
            BoxCollider2D hit = null;
            foreach (Component c in _components)
            {
                if (c is BoxCollider2D box && !box._destroyed && box.isActiveAndEnabled && box.OverlapPoint(point)
                    && (hit == null || box.transform.position.z <= hit.transform.position.z))
                {
                    hit = box;
                }
            }
            if (hit == null)
            {
                return;
            }
            foreach (Component c in hit.gameObject._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
                {
                    Lifecycle.Call(mb, "OnMouseDown");
                }
            }
        }

        internal static int Register(GameObject go)
        {
            _objects.Add(go);
            return ++_lastSerial;
        }

        internal static void RegisterComponent(Component c)
        {
            _components.Add(c);
            if (c is MonoBehaviour mb)
            {
                _behaviours.Add(mb);
            }
        }

        internal static void RegisterScriptable(ScriptableObject so) => _scriptables.Add(so);

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go._destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> LiveObjects()
        {
            foreach (Component c in _components.ToArray())
            {
                if (!c._destroyed)
                {
                    yield return c;
                }
            }
            foreach (ScriptableObject so in _scriptables.ToArray())
            {
                if (!so._destroyed)
                {
                    yield return so;
                }
            }
        }

        // Live roots of one scene, or of every scene when scene is null.
        internal static List<GameObject> RootsOf(Scene? scene)
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in _objects)
            {
                if (!go._destroyed && go.transform._parent == null && !go._isAssetRoot && (scene == null || go._scene == scene.Value))
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour && c.gameObject.activeInHierarchy)
            {
                if (_buildDepth > 0)
                {
                    AddPending(c.gameObject);
                }
                else
                {
                    Lifecycle.Activate(c.gameObject);
                }
            }
        }

        private static void AddPending(GameObject go)
        {
            if (_pendingSet.Add(go))
            {
                _pending.Add(go);
            }
        }

        // After a change of activeSelf or parent: awaken/enable or disable the subtree as needed.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                ActivateTree(go);
            }
            else if (!now && wasActive)
            {
                DeactivateTree(go);
            }
        }

        private static void ActivateTree(GameObject go)
        {
            if (!go._activeSelf || go._destroyed)
            {
                return;
            }
            if (_buildDepth > 0)
            {
                AddPending(go);
            }
            else
            {
                Lifecycle.Activate(go);
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            Lifecycle.Deactivate(go);
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child.gameObject._activeSelf)
                {
                    DeactivateTree(child.gameObject);
                }
            }
        }

        internal static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t._gameObject = go;
            t.CopyLocalsFrom(old);
            t._parent = old._parent;
            if (old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = t;
            }
            foreach (Transform child in old._children)
            {
                child._parent = t;
                t._children.Add(child);
            }
            old._children.Clear();
            go._components[0] = t;
            old._destroyed = true;
            RegisterComponent(t);
            t.localPosition = old.localPosition;
            return t;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsNull(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        // Immediate destroy: OnDisable, then OnDestroy for awakened behaviours (children too).
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    DeactivateTree(go);
                }
                DestroyTree(go);
                go.transform._parent?._children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb._enabledState)
                    {
                        mb._enabledState = false;
                        Lifecycle.Call(mb, "OnDisable");
                    }
                    Coroutines.Stop(r => r._owner == mb);
                    if (mb._awakened)
                    {
                        Lifecycle.Call(mb, "OnDestroy");
                    }
                }
                c._gameObject._components.Remove(c);
                c._destroyed = true;
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Lifecycle.Call(obj, "OnDisable");
                    Lifecycle.Call(obj, "OnDestroy");
                }
                obj._destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._awakened && !mb._destroyed)
                {
                    Lifecycle.Call(mb, "OnDestroy");
                }
            }
            Coroutines.StopOwnedBy(go);
            foreach (Transform child in go.transform._children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go._components)
            {
                c._destroyed = true;
            }
            go._destroyed = true;
        }

        private static void Compact()
        {
            _objects.RemoveAll(o => o._destroyed);
            _components.RemoveAll(o => o._destroyed);
            _behaviours.RemoveAll(o => o._destroyed);
            _scriptables.RemoveAll(o => o._destroyed);
        }

        // Posts run on the frame thread in the next frame.
        private sealed class GameThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            /// <summary>
            /// Send is not overridden, so it runs the callback at once on the calling thread;
            /// Unity's game-thread context queues a Send from another thread for the main thread
            /// and waits for it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));

            // Runs the callbacks queued before this call; later ones wait for the next frame.
            internal void Drain()
            {
                for (int n = _queue.Count; n > 0 && _queue.TryDequeue(out (SendOrPostCallback, object) item); n--)
                {
                    try
                    {
                        item.Item1(item.Item2);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
