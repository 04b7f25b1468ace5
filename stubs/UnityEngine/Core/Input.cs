// Stand-in for Unity's UnityEngine.Input and Touch; the player sets the mouse state with
// SetMousePosition/SetMouseButton, and Down/Up hold for the one frame after a change. No touches are set.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The stub offers only fingerId and position, and both are always default because nothing sets
    /// them; Unity's Touch also carries phase, deltaPosition, tapCount and more.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; }
        public Vector2 position { get; }
    }

    public static class Input
    {
        private static readonly bool[] _held = new bool[3];
        private static readonly bool[] _pressed = new bool[3];
        private static readonly bool[] _released = new bool[3];
        private static readonly bool[] _down = new bool[3];
        private static readonly bool[] _up = new bool[3];
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => _held[button];
        public static bool GetMouseButtonDown(int button) => _down[button];
        public static bool GetMouseButtonUp(int button) => _up[button];
        public static int touchCount => _touches.Length;
        public static Touch GetTouch(int index) => _touches[index];

        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        public static void SetMouseButton(int button, bool down)
        {
            if (_held[button] == down)
            {
                return;
            }
            _held[button] = down;
            if (down)
            {
                _pressed[button] = true;
            }
            else
            {
                _released[button] = true;
            }
        }

        // Frame start: the presses and releases since the last frame become this frame's Down/Up.
        internal static void NextFrame()
        {
            for (int b = 0; b < 3; b++)
            {
                _down[b] = _pressed[b];
                _up[b] = _released[b];
                _pressed[b] = _released[b] = false;
            }
        }

        internal static void ResetState()
        {
            Array.Clear(_held, 0, 3);
            Array.Clear(_pressed, 0, 3);
            Array.Clear(_released, 0, 3);
            Array.Clear(_down, 0, 3);
            Array.Clear(_up, 0, 3);
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
