// Stand-in for Unity's UnityEngine.SceneManagement: Scene handles, the active scene, LoadScene by build
// index (done at the end of the frame by running the builder the start registered) and sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int _handle;

        // Live root objects of this scene, inactive ones included.
        public GameObject[] GetRootGameObjects() => EngineHost.RootsOf(this).ToArray();

        public static bool operator ==(Scene a, Scene b) => a._handle == b._handle;
        public static bool operator !=(Scene a, Scene b) => a._handle != b._handle;
        public bool Equals(Scene other) => _handle == other._handle;
        public override bool Equals(object other) => other is Scene s && s._handle == _handle;
        public override int GetHashCode() => _handle;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, (string, Action)> _builders = new Dictionary<int, (string, Action)>();
        private static int _lastHandle;
        private static Scene _active;
        private static int? _pendingLoad;

        internal static Scene DontDestroyScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            ResetState();
        }

        public static Scene GetActiveScene() => _active;

        // Loads at the end of the frame, replacing every scene object but DontDestroyOnLoad ones.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!_builders.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            _pendingLoad = sceneBuildIndex;
        }

        internal static void Register(int buildIndex, string name, Action build) => _builders[buildIndex] = (name, build);

        /// <summary>
        /// The name and build index passed in are ignored, so a Scene here carries only its handle,
        /// while Unity's Scene reports its name and buildIndex.
        /// </summary>
        private static Scene NewScene(string name, int buildIndex)
        {
            _lastHandle++;
            return new Scene { _handle = _lastHandle };
        }

        internal static void ResetState()
        {
            _builders.Clear();
            _pendingLoad = null;
            sceneLoaded = null;
            DontDestroyScene = NewScene("DontDestroyOnLoad", -1);
            _active = NewScene("", -1);
        }

        internal static void LoadPending()
        {
            if (_pendingLoad == null)
            {
                return;
            }
            int index = _pendingLoad.Value;
            _pendingLoad = null;
            foreach (GameObject root in EngineHost.RootsOf(null))
            {
                if (root._scene != DontDestroyScene)
                {
                    EngineHost.DestroyNow(root);
                }
            }
            (string name, Action build) = _builders[index];
            _active = NewScene(name, index);
            EngineHost.Build(build);
            if (sceneLoaded == null)
            {
                return;
            }
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try
                {
                    handler(_active, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
