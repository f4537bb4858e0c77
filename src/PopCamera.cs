/*
 * Rebuilds the roundness shaper whenever the deformer's side roundness moves beyond RoughEquals
 * tolerance, and copies the deformer's real side roundness into the shaper each time.
 */
using UnityEngine;

public class PopCamera : MonoBehaviour
{
    public PhoneDeformer phoneDeformer;
    public RoundnessShaper roundnessShaper;
    
    private float _lastFrameRoundness;
    
    private void Update()
    {
        if (!phoneDeformer.sideRoundness.RoughEquals(_lastFrameRoundness))
        {
            _lastFrameRoundness = phoneDeformer.sideRoundness;
            Refresh();
        }
    }

    public void Refresh()
    {
        roundnessShaper.sideRoundness = phoneDeformer.realSideRoundness;
        roundnessShaper.Refresh();
        
    }
}
