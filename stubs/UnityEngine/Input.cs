// Stand-in for Unity's Input (no device here): nothing is pressed or touched; the mouse position, acceleration and
// gyroscope keep the values they are given.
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
        private static readonly List<Touch> _touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static int touchCount => _touches.Count;
        public static Touch[] touches => _touches.ToArray();
        public static Touch GetTouch(int index) => _touches[index];

        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static float GetAxis(string axisName) => 0f;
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
