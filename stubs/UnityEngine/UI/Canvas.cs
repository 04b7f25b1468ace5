// Stand-in for Unity's UnityEngine.Canvas, RenderMode and CanvasGroup (alpha only). A screen-space root
// canvas covers the screen: its rect is Screen/scaleFactor, scaled by scaleFactor, so world units are pixels.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    /// <summary>
    /// Unity rebuilds only the layouts marked dirty, but this stub rebuilds the whole tree of each
    /// root canvas on every call.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode _renderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private float _scaleFactor = 1f;
        [SerializeField] private int _sortingOrder;
        [SerializeField] private Camera _worldCamera;

        public RenderMode renderMode
        {
            get => _renderMode;
            set
            {
                _renderMode = value;
                DriveRoot();
            }
        }

        public float scaleFactor
        {
            get => _scaleFactor;
            set
            {
                _scaleFactor = value;
                DriveRoot();
            }
        }

        public int sortingOrder
        {
            get => _sortingOrder;
            set => _sortingOrder = value;
        }

        // Screen-camera mode is run as overlay here (pixel world units), so only world-space canvases use it.
        public Camera worldCamera
        {
            get => _worldCamera;
            set => _worldCamera = value;
        }

        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        // Runs the layout of every live root canvas (the engine calls this once a frame after LateUpdate).
        public static void ForceUpdateCanvases()
        {
            foreach (Canvas canvas in LiveCanvases())
            {
                if (canvas.isRootCanvas)
                {
                    canvas.DriveRoot();
                    LayoutRebuilder.RebuildTree((RectTransform)canvas.transform, false);
                }
            }
        }

        internal static List<Canvas> LiveCanvases()
        {
            var result = new List<Canvas>();

            foreach (GameObject root in new List<GameObject>(EngineHost.Roots))
            {
                foreach (Canvas canvas in root.GetComponentsInChildren<Canvas>())
                {
                    if (canvas.isActiveAndEnabled)
                    {
                        result.Add(canvas);
                    }
                }
            }

            return result;
        }

        private void DriveRoot()
        {
            if (_renderMode == RenderMode.WorldSpace || !(transform is RectTransform rect) || !isRootCanvas)
            {
                return;
            }

            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.zero;
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.sizeDelta = new Vector2(Screen.width / _scaleFactor, Screen.height / _scaleFactor);
            rect.localScale = new Vector3(_scaleFactor, _scaleFactor, _scaleFactor);
            rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1f;

        public float alpha
        {
            get => _alpha;
            set => _alpha = Mathf.Clamp01(value);
        }
    }
}
