// Stand-in for Unity's UnityEngine.Screen, Resolution and Cursor: plain settings a
// 1920x1080 display starts with; setters just record the new values.
using System;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public struct Resolution : IEquatable<Resolution>
    {
        public int width;
        public int height;
        int m_RefreshRate;

        public int refreshRate
        {
            get => m_RefreshRate;
            set => m_RefreshRate = value;
        }

        public bool Equals(Resolution o) => width == o.width && height == o.height && m_RefreshRate == o.m_RefreshRate;
        public override bool Equals(object obj) => obj is Resolution r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(width, height, m_RefreshRate);
        public override string ToString() => $"{width} x {height} @ {m_RefreshRate}Hz";
    }

    public static class Screen
    {
        /// <summary>
        /// This list is fixed and is the same on every machine, whereas Unity lists the full-screen
        /// resolutions the connected monitor supports.
        /// </summary>
        static readonly Resolution[] s_resolutions =
        {
            R(800, 600), R(1024, 768), R(1280, 720), R(1280, 1024), R(1366, 768), R(1600, 900), R(1920, 1080),
        };

        static Resolution R(int w, int h) => new Resolution { width = w, height = h, refreshRate = 60 };

        static int s_width, s_height;
        static FullScreenMode s_mode;

        static Screen() => ResetAll();

        internal static void ResetAll()
        {
            s_width = 1920;
            s_height = 1080;
            s_mode = FullScreenMode.FullScreenWindow;
            orientation = ScreenOrientation.LandscapeLeft;
            sleepTimeout = -1;
            Cursor.ResetAll();
        }

        public static int width => s_width;
        public static int height => s_height;
        /// <summary>
        /// This is always 1920x1080 at 60 Hz, whatever SetResolution has set, while Unity reports
        /// the resolution in use when the player runs full screen.
        /// </summary>
        public static Resolution currentResolution => R(1920, 1080);
        public static Resolution[] resolutions => (Resolution[])s_resolutions.Clone();
        public static ScreenOrientation orientation { get; set; }
        public static int sleepTimeout { get; set; }

        public static FullScreenMode fullScreenMode
        {
            get => s_mode;
            set => s_mode = value;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            // The new size shows in width and height at once, whereas Unity applies a resolution
            // switch only after the current frame has finished.
            s_width = width;
            s_height = height;
            s_mode = fullscreenMode;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }

        /// <summary>The texture last given to SetCursor (null = system cursor).</summary>
        public static Texture2D currentTexture { get; private set; }
        public static Vector2 currentHotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            currentTexture = texture;
            currentHotspot = hotspot;
        }

        internal static void ResetAll()
        {
            visible = true;
            lockState = CursorLockMode.None;
            currentTexture = null;
            currentHotspot = Vector2.zero;
        }
    }
}
