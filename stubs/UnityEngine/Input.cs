// Stand-in for Unity's UnityEngine.Input (legacy input manager): fed by the host (UnityHost.PressKey,
// HoldKey, PressMouse, mousePosition, Scroll). A press is down for one frame, up the next.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304,
        RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_tapped = new HashSet<KeyCode>();   // pressed last frame, released this one
        static readonly List<KeyCode> s_queuedTap = new List<KeyCode>();
        static readonly List<KeyCode> s_queuedHold = new List<KeyCode>();
        static readonly List<KeyCode> s_queuedRelease = new List<KeyCode>();
        static readonly Dictionary<string, float> s_axisOverride = new Dictionary<string, float>();
        internal static Vector3 s_mousePosition;
        static Vector3 s_lastMouse, s_mouseDelta;
        static float s_queuedScroll, s_scroll;
        internal static void QueueScroll(float notches) => s_queuedScroll += notches;

        internal static void QueueTap(KeyCode k) => s_queuedTap.Add(k);
        internal static void QueueHold(KeyCode k) => s_queuedHold.Add(k);
        internal static void QueueRelease(KeyCode k) => s_queuedRelease.Add(k);

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (var k in s_tapped) if (s_held.Remove(k)) s_up.Add(k);
            s_tapped.Clear();
            foreach (var k in s_queuedRelease) if (s_held.Remove(k)) s_up.Add(k);
            foreach (var k in s_queuedTap)
                if (s_held.Add(k)) { s_down.Add(k); s_tapped.Add(k); }
            foreach (var k in s_queuedHold)
                if (s_held.Add(k)) s_down.Add(k);
            s_queuedTap.Clear();
            s_queuedHold.Clear();
            s_queuedRelease.Clear();
            s_mouseDelta = s_mousePosition - s_lastMouse;
            s_lastMouse = s_mousePosition;
            s_scroll = s_queuedScroll;
            s_queuedScroll = 0f;
        }

        internal static void EndFrame() { }

        internal static void ResetAll()
        {
            s_held.Clear(); s_down.Clear(); s_up.Clear(); s_tapped.Clear();
            s_queuedTap.Clear(); s_queuedHold.Clear(); s_queuedRelease.Clear();
            s_axisOverride.Clear();
            s_mousePosition = s_lastMouse = s_mouseDelta = Vector3.zero;
            s_queuedScroll = s_scroll = 0f;
        }

        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => s_mousePosition;

        static float KeyAxis(KeyCode pos, KeyCode pos2, KeyCode neg, KeyCode neg2) =>
            (GetKey(pos) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg) || GetKey(neg2) ? 1f : 0f);

        /// <summary>The default input-manager axes: Horizontal/Vertical from the arrow and WASD keys,
        /// Mouse X/Y from the mouse movement this frame (0.1 per pixel), Mouse ScrollWheel (0.1 per notch).</summary>
        public static float GetAxis(string axisName)
        {
            if (s_axisOverride.TryGetValue(axisName, out var v)) return v;
            switch (axisName)
            {
                // This returns only -1, 0 or 1, changing at once as GetAxisRaw would. Unity's
                // GetAxis eases keyboard axes toward that value by the axis gravity and
                // sensitivity. With D and A both held, for example, the two sides cancel to 0.
                case "Horizontal": return KeyAxis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return KeyAxis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
                case "Mouse X": return s_mouseDelta.x * 0.1f;
                case "Mouse Y": return s_mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return s_scroll * 0.1f;
                case "Fire1": case "Fire2": case "Fire3": case "Jump": case "Submit": case "Cancel":
                    return GetButton(axisName) ? 1f : 0f;
                default:
                    throw new ArgumentException($"Input Axis {axisName} is not setup.");
            }
        }

        static KeyCode[] ButtonKeys(string name) => name switch
        {
            "Fire1" => new[] { KeyCode.Mouse0, KeyCode.LeftControl },
            "Fire2" => new[] { KeyCode.Mouse1, KeyCode.LeftAlt },
            "Fire3" => new[] { KeyCode.Mouse2, KeyCode.LeftShift },
            "Jump" => new[] { KeyCode.Space },
            "Submit" => new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space },
            "Cancel" => new[] { KeyCode.Escape },
            _ => throw new ArgumentException($"Input Button {name} is not setup."),
        };

        /// <summary>
        /// Unity's Input also has GetButtonDown, GetButtonUp, GetAxisRaw, anyKey and GetKey by key
        /// name, none of which exist in this stub.
        /// </summary>
        public static bool GetButton(string buttonName) => Array.Exists(ButtonKeys(buttonName), GetKey);
    }
}
