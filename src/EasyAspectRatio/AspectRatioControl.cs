/*
 * On start, fits the attached camera's viewport to the target ratio, centred, and adds a
 * black-clearing camera beneath to fill the bars.
 */
using UnityEngine;

namespace EasyAspectRatio
{
    [AddComponentMenu("Easy Aspect Ratio/Aspect Ratio Control")]
    public class AspectRatioControl : MonoBehaviour
    {
        public Vector2 targetAspectRatio = new Vector2(16, 9);

        Camera blackBarCamera;

        void Start()
        {
            float target = targetAspectRatio.x / targetAspectRatio.y;
            float window = (float)Screen.width / Screen.height;
            // Below 1 the window is narrower than the target: 4:3 against 16:9 gives 1.333/1.778 =
            // 0.75.
            float inset = window / target;

            Camera cam = GetComponent<Camera>();

            if (inset < 1f)
            {
                Rect rect = cam.rect;
                rect.width = 1.0f;
                rect.height = inset;
                rect.x = 0;
                // Centres the letterbox: height 0.75 leaves 0.125 above and below.
                rect.y = (1.0f - inset) / 2.0f;
                cam.rect = rect;
            }
            else
            {
                // A 21:9 window gives inset 1.3125, so width about 0.762, offset 0.119.
                float insetOpposite = 1f / inset;
                Rect rect = cam.rect;
                rect.width = insetOpposite;
                rect.height = 1.0f;
                rect.x = (1.0f - insetOpposite) / 2.0f;
                rect.y = 0;
                cam.rect = rect;
            }

            blackBarCamera = new GameObject("BlackBar Camera").AddComponent<Camera>();
            blackBarCamera.clearFlags = CameraClearFlags.SolidColor;
            blackBarCamera.backgroundColor = Color.black;
            // Lower depth than Camera.main, so its black clear draws first and shows only in the
            // bars.
            blackBarCamera.depth = Camera.main.depth - 1;
            blackBarCamera.transform.SetParent(Camera.main.transform);
            blackBarCamera.transform.position = Vector3.zero;
        }
    }
}
