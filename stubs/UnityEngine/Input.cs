// Stand-in for Unity's Input (no device here): nothing is pressed or touched unless a host that plays the
// device's part (a test) sets the state through Input.Simulate*; the state holds for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRate { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly List<Touch> _touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static int touchCount => _touches.Count;
        public static Touch[] touches => _touches.ToArray();
        public static Touch GetTouch(int index) => _touches[index];

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => _held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => _down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => _up.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axisName) => 0f;

        /// <summary>For a host playing the device: presses (true) or releases (false) a key or mouse button this frame.</summary>
        public static void SimulateKey(KeyCode key, bool pressed)
        {
            if (pressed) { _held.Add(key); _down.Add(key); } else { _held.Remove(key); _up.Add(key); }
            EngineLoop.EndOfFrame -= ClearFrame;
            EngineLoop.EndOfFrame += ClearFrame;
        }

        private static void ClearFrame() { _down.Clear(); _up.Clear(); }
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32, Plus = 43, Minus = 45, BackQuote = 96,
        A = 97, F = 102, O = 111, R = 114, S = 115, W = 119, Y = 121, Z = 122,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        F1 = 282, F6 = 287, F10 = 291,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }
}
