/*
 * Empty ScriptableObject base shared by the phone part attribute assets.
 */
using UnityEngine;

namespace ScriptableObjects
{
    public class MobileAttr : ScriptableObject
    {
    }
}
