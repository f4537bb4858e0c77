/*
 * Declares an empty MonoBehaviour with no members in the Office namespace.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

namespace Office
{
    public class Furniture : MonoBehaviour
    {
    }
}
