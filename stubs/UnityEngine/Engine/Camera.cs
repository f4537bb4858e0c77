// Stand-in for Unity's UnityEngine.Camera: camera settings plus a plain pinhole projection (perspective or
// orthographic) from the camera's transform, fieldOfView (vertical) and Screen.width/height. Rendering is not done.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture { get; set; }
        public float depth { get; set; }
        /// <summary>Viewport rectangle in normalized screen coordinates.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var cams = allCameras;
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        /// <summary>Enabled cameras on active objects of the scene.</summary>
        public static Camera[] allCameras =>
            FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();

        private float ScreenW => targetTexture != null ? targetTexture.width : Math.Max(1, Screen.width);
        private float ScreenH => targetTexture != null ? targetTexture.height : Math.Max(1, Screen.height);

        public Rect pixelRect
        {
            get => new Rect(rect.x * ScreenW, rect.y * ScreenH, rect.width * ScreenW, rect.height * ScreenH);
            set => rect = new Rect(value.x / ScreenW, value.y / ScreenH, value.width / ScreenW, value.height / ScreenH);
        }

        private float? _aspect;
        public float aspect
        {
            get => _aspect ?? (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f);
            set => _aspect = value;
        }

        private Vector3 Pos => transform.position;
        private Quaternion Rot => transform.rotation;

        // Camera space here: +z forward (depth along transform.forward), +x right, +y up.
        private Vector3 ToCameraSpace(Vector3 world) => Quaternion.Inverse(Rot) * (world - Pos);
        private Vector3 FromCameraSpace(Vector3 local) => Pos + Rot * local;

        private float HalfHeightAt(float depthZ) =>
            orthographic ? orthographicSize : depthZ * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

        /// <summary>Viewport (0..1 across the camera's rect) and z = distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCameraSpace(position);
            float hh = HalfHeightAt(c.z);
            if (hh == 0f) hh = 1e-6f;
            float hw = hh * aspect;
            return new Vector3(c.x / hw * 0.5f + 0.5f, c.y / hh * 0.5f + 0.5f, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeightAt(position.z), hw = hh * aspect;
            return FromCameraSpace(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
        }
        public Vector3 ViewportToScreenPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (p.x - r.x) / r.width : 0f, r.height != 0f ? (p.y - r.y) / r.height : 0f, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        /// <summary>A ray from the near plane through the viewport point (perspective), or along forward (orthographic).</summary>
        public Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            Vector3 dir = orthographic ? Rot * Vector3.forward : origin - Pos;
            return new Ray(origin, dir);
        }
        public Ray ScreenPointToRay(Vector3 pos) => ViewportPointToRay(ScreenToViewportPoint(pos));
        public Ray ScreenPointToRay(Vector2 pos) => ScreenPointToRay((Vector3)pos);
    }
}
