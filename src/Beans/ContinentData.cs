/*
 * Asset that lists per-continent tuning values edited in the inspector: a name, ratios for salary,
 * R&D duration and market size, and one market ratio per phone type.
 */
using UnityEngine;

namespace Beans
{
    [CreateAssetMenu(fileName = "ContinentData", menuName = "ScriptableObjects/ContinentData", order = 1)]
    public class ContinentData : ScriptableObject
    {
        public ContinentInfo[] allContinentData;
        [System.Serializable]
        public class ContinentInfo
        {
            public string continentName;
            public float salaryRatio;
            public float rdDurationRatio;
            public float marketSizeRatio;
            public float[] phoneTypeMarketRatios;
        }
    }
}
