// Stand-in for Unity's Input (read side as Unity) with a drive side for the host and tests; also Touch and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Touch carries only fingerId, position, deltaTime and phase here, while Unity's Touch also
    /// has members such as deltaPosition and tapCount.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only some of Unity's KeyCode members are declared, but each one listed keeps the numeric
    /// value Unity gives it.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static readonly bool[] s_held = new bool[3], s_down = new bool[3], s_up = new bool[3];
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static Touch[] s_touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => false;
        public static int touchCount => s_touches.Length;
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static Touch GetTouch(int index) => s_touches[index];
        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && s_held[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_up[button];
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);

        // ---- drive side (host, tests, EventSystems.Pointer) ----
        public static void SetMousePosition(Vector3 p) => mousePosition = p;
        /// <summary>
        /// The down and up flags stay set until EndFrame clears them, whereas Unity reports these
        /// from device state for a single frame.
        /// </summary>
        public static void PressMouse(int button) { s_down[button] = true; s_held[button] = true; }
        public static void ReleaseMouse(int button) { s_up[button] = true; s_held[button] = false; }
        public static void PressKey(KeyCode key) => s_keysDown.Add(key);
        public static void SetAcceleration(Vector3 a) => acceleration = a;

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) s_down[i] = s_up[i] = false;
            s_keysDown.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) s_held[i] = false;
            s_touches = new Touch[0];
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
            multiTouchEnabled = true;
        }
    }
}
