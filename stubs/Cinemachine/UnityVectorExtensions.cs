// Stand-in for the Cinemachine package: the vector helper Cinemachine.Utility.UnityVectorExtensions.IsNaN
// that src calls (src imports the Cinemachine namespace but uses no camera type from it).
using UnityEngine;

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        public static bool IsNaN(this Vector2 v) => float.IsNaN(v.x) || float.IsNaN(v.y);
    }
}
