/*
 * Serializable camera shape values whose Range attributes bound the Inspector sliders.
 */
using System;
using UnityEngine;

namespace Beans
{
    [Serializable]
    public struct CameraAttr
    {
        [Range(0.5f, 2.3f)] public float lensScale;  //镜片尺寸
        [Range(0.5f, 5f)] public float totalScale;
        [Range(0f, 5f)] public float thickness;  //镜片厚度
    }
}
