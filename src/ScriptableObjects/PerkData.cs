/*
 * Data asset holding an array of perks, each with a numeric id, a name and an integer value.
 */
using UnityEngine;
namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "PerkData", menuName = "ScriptableObjects/PerkData", order = 1)]
    public class PerkData: ScriptableObject
    {
        [System.Serializable]
        public class PerkItem
        {
            public int id;
            public string perkName;
            public int perkValue;
        }
        public PerkItem[] perks;
    }
}
