/*
 * Each frame, rescales and moves a side button to follow the PhoneDeformer. Its depth shrinks as
 * face and back edge rounding eat into the thickness, height and x/y follow the phone's size, z
 * sits between the two rounded faces, and sideRoundness pushes it outward.
 */
using UnityEngine;

public class SideButtonDeformer : MonoBehaviour
{
    public PhoneDeformer phoneDeformer;
    public float minScale = 1.5f;

    private Vector3 startScale;
    private Vector3 startPos;

    private void Awake()
    {
        startScale = transform.localScale;
        startPos = transform.localPosition;
    }

    private void Update()
    {
        var trans = transform;
        var scale = startScale;

        var radHorizontal = phoneDeformer.horizontalRoundnessFace * phoneDeformer.radHorizontalFace;
        
        var radHorizontalBack = phoneDeformer.horizontalRoundnessBack * phoneDeformer.radHorizontalBack;

        // For example, maxZ 1 with radHorizontal 0.4 and back 0.8 uses the smaller 0.4, giving (2
        // - 0.4) / 2 = 0.8.
        var scaleRatio = (PhoneDeformer.maxZ * 2 - Mathf.Min(radHorizontal, radHorizontalBack)) / (PhoneDeformer.maxZ * 2);
        scale.z *= scaleRatio;
        // A NaN depth falls back to minScale, which is also the lower bound.
        if (float.IsNaN(scale.z)) scale.z = minScale;
        scale.z = Mathf.Max(minScale, scale.z);

        scale.y = phoneDeformer.height;

        var position = startPos;

        position.x *= phoneDeformer.width;
        position.y *= phoneDeformer.height;
        position.z = (radHorizontalBack - radHorizontal) / 2;

        // Sign of the starting x, so roundness pushes outward on whichever side the button sits.
        var sign = startPos.x > 0 ? 1 : -1;

        position.x += phoneDeformer.sideRoundness * 0.1f * sign;
        
        trans.localScale = scale;
        trans.localPosition = position;
    }
}
