// Stand-in for the Unity engine's Input (touches, mouse buttons, keys and axes), Touch, TouchPhase
// and KeyCode. Nothing is read from a device: the host sets the input through EngineHost (SetTouches,
// SetMouseButton, SetKey, SetAxis). Touches and the "down this frame" state last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public float deltaTime { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122
    }

    public sealed class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<int> s_MouseHeld = new HashSet<int>();
        static readonly HashSet<int> s_MouseDown = new HashSet<int>();
        static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static int touchCount
        {
            get { return s_Touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return s_MouseHeld.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_MouseDown.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            // Unlike Unity, which throws an ArgumentException for an axis the Input Manager does
            // not define, an axis the host never set reads 0 here, and a set value comes back
            // exactly as given, with none of the sensitivity and gravity smoothing Unity applies
            // to key and button axes.
            return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        internal static void SetTouches(Touch[] touches)
        {
            s_Touches.Clear();
            s_Touches.AddRange(touches);
        }

        internal static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && s_MouseHeld.Add(button))
            {
                s_MouseDown.Add(button);
            }
            else if (!pressed)
            {
                s_MouseHeld.Remove(button);
            }
        }

        internal static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_KeysHeld.Add(key))
            {
                s_KeysDown.Add(key);
            }
            else if (!pressed)
            {
                s_KeysHeld.Remove(key);
            }
        }

        internal static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        // What lasts one frame ends with it.
        internal static void EndFrame()
        {
            // In Unity a finger still on the screen stays in the touch list across frames with
            // phase Moved or Stationary; here every touch is dropped at the end of the frame, so
            // the host must set held touches again each frame.
            s_Touches.Clear();
            s_MouseDown.Clear();
            s_KeysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_MouseHeld.Clear();
            s_KeysHeld.Clear();
            s_Axes.Clear();
        }
    }
}
