// Stand-in for the Universal Render Pipeline's UnityEngine.Rendering.Universal types the scripts touch:
// post-processing volume components (settings only) and the per-camera URP data.
using System;
using UnityEngine;

namespace UnityEngine.Rendering.Universal
{

    public sealed class ColorAdjustments : VolumeComponent
    {
        public FloatParameter postExposure = new FloatParameter(0f);
    }
}
