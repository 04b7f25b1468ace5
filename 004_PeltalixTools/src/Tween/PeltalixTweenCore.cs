/*
 * Lazily creates one GameObject whose MonoBehaviour hosts every tween coroutine and survives scene
 * loads. Unity's null check treats a destroyed host as missing and rebuilds it. After
 * OnApplicationQuit, Core returns null so no host is built during shutdown.
 */
using UnityEngine;

namespace Peltalix.Tools.Tween
{
    public class PeltalixTweenCore : MonoBehaviour
    {
        private static PeltalixTweenCore _core;
        private static bool _isQuit;

        public static PeltalixTweenCore Core
        {
            get
            {
                if (_isQuit)
                {
                    return null;
                }

                if (_core == null)
                {
                    var obj = new GameObject("PeltalixTweenCore");
                    _core = obj.AddComponent<PeltalixTweenCore>();
                    DontDestroyOnLoad(obj);
                }

                return _core;
            }
        }

        void OnApplicationQuit()
        {
            _isQuit = true;
        }
    }
}
