/*
 * Editor-created asset that holds a list pairing attribute types with a weight, limited to 0..1 in
 * the inspector, and an animation curve for quality decay.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Beans
{
    [CreateAssetMenu(fileName = "AttrImportance", menuName = "ScriptableObjects/AttrImportance", order = 1)]
    public class AttrTypeData : ScriptableObject
    {
        [System.Serializable]
        public struct TypeToWeight
        {
            public AttrType attrType;

            [Range(0, 1)] public float weight;

            public AnimationCurve qualityDecayCurve;
        }

        public List<TypeToWeight> attrTypeToWeights;
    }
}
