// Stand-in for the Lean Touch package (namespace Lean.Touch): one simulated finger from the mouse, as Lean
// Touch does on desktop. While the left mouse button is held the finger exists; its ScreenDelta is the mouse
// movement since the previous frame. LeanSelectableByFinger only carries its selected state.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;
        public bool StartedOverGui;

        public Vector2 ScreenDelta => ScreenPosition - LastScreenPosition;

        public Ray GetStartRay(Camera camera = null)
        {
            camera = camera ? camera : Camera.main;
            return camera.ScreenPointToRay(StartScreenPosition);
        }
    }

    /// <summary>Keeps the simulated mouse finger; its last position is taken after each frame's Updates.</summary>
    internal static class MouseFinger
    {
        private static LeanFinger _finger;
        private static bool _hooked;

        public static LeanFinger Current()
        {
            if (!_hooked)
            {
                _hooked = true;
                UnityHost.onUpdate += EndOfUpdates;
                UnityHost.onReset += () => _finger = null;
            }
            if (!Input.GetMouseButton(0))
            {
                _finger = null;
                return null;
            }
            Vector2 pos = Input.mousePosition;
            if (_finger == null)
            {
                _finger = new LeanFinger { StartScreenPosition = pos, LastScreenPosition = pos };
                var es = EventSystem.current;
                _finger.StartedOverGui = es != null && es.IsPointerOverGameObject();
            }
            _finger.ScreenPosition = pos;
            return _finger;
        }

        private static void EndOfUpdates()
        {
            if (_finger == null) return;
            if (!Input.GetMouseButton(0)) { _finger = null; return; }
            _finger.ScreenPosition = Input.mousePosition;
            _finger.LastScreenPosition = _finger.ScreenPosition;
        }
    }

    [Serializable]
    public class LeanFingerFilter
    {
        [NonSerialized] private List<LeanFinger> _fingers;

        public List<LeanFinger> UpdateAndGetFingers(bool ignoreUpdateIn = false)
        {
            _fingers ??= new List<LeanFinger>();
            _fingers.Clear();
            var f = MouseFinger.Current();
            if (f != null) _fingers.Add(f);
            return _fingers;
        }
    }

    public static class LeanGesture
    {
        /// <summary>The fingers' average movement since the previous frame.</summary>
        public static Vector2 GetScreenDelta(List<LeanFinger> fingers)
        {
            if (fingers == null || fingers.Count == 0) return Vector2.zero;
            Vector2 sum = Vector2.zero;
            foreach (var f in fingers) sum += f.ScreenDelta;
            return sum / fingers.Count;
        }
    }

    public class LeanSelectableByFinger : MonoBehaviour
    {
        public bool IsSelected { get; private set; }
    }
}
