/*
 * Shapes a camera model from a CameraAttr. The body gets uniform totalScale with Z also multiplied
 * by thickness. The lens keeps its default thickness divided by any body thickness above 1, and
 * lensScale widens the lens.
 */
using Beans;
using UnityEngine;

public class CameraAttrController : MonoBehaviour
{
    [SerializeField]
    private Transform lens;

    public Vector3 defaultLensScale = Vector3.one * 0.04f;

    public CameraAttr cameraAttr;

    private void Reset()
    {
        lens = transform.Find("Lens");
        // Records the lens's current scale as its neutral size.
        defaultLensScale = lens.localScale;
    }

    public void Refresh()
    {
        transform.localScale = new Vector3(1, 1, cameraAttr.thickness) * cameraAttr.totalScale;
        float lensYScale = defaultLensScale.y;
        if (cameraAttr.thickness > 1)
        {
            // For example, 0.04 at thickness 2 becomes 0.02. Thickness of 1 or less leaves it
            // unchanged.
            lensYScale /= cameraAttr.thickness;
        }

        lens.localScale = new Vector3(defaultLensScale.x * cameraAttr.lensScale, lensYScale,
            defaultLensScale.z * cameraAttr.lensScale);
    }

    void OnValidate()
    {
        Refresh();
    }
}
