/*
 * Asset listing buyable office items edited in the inspector, each with a title, the prefab to
 * place and an integer price.
 */
using UnityEngine;

namespace Beans
{
    [System.Serializable]
    public class OfficeItem
    {
        public string title;
        public GameObject prefab;
        public int price;
    }

    [CreateAssetMenu(fileName = "OfficeBuyData", menuName = "ScriptableObjects/OfficeBuyData", order = 1)]
    public class OfficeBuyData : ScriptableObject
    {
        public OfficeItem[] officeItems;
    }
}
