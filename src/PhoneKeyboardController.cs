/*
 * Keeps a keyboard part matched to the front deformer each frame by copying its corner roundness
 * and width; it refreshes or rescales only when RoughEquals reports a difference.
 */
using UnityEngine;

public class PhoneKeyboardController : MonoBehaviour
{
    public PhoneDeformer front;
    public RoundnessShaper roundnessShaper;

    void Update()
    {
        if (!Util.RoughEquals(roundnessShaper.frontRoundness, front.frontRoundness))
        {
            roundnessShaper.frontRoundness = front.frontRoundness;
            roundnessShaper.Refresh();
        }

        if (!Util.RoughEquals(transform.localScale.x, front.width))
        {
            transform.localScale = new Vector3(front.width, transform.localScale.y, transform.localScale.z);
        }
    }
}
