/*
 * Asset that pairs each Unity SystemLanguage with a display string, stored as a serializable array
 * edited in the inspector.
 */
using UnityEngine;

namespace Beans
{
    [CreateAssetMenu(menuName = "Beans/LanguageData", fileName = "LanguageData", order = 0)]
    public class LanguageData : ScriptableObject
    {
        public LanguageItem[] languageData;

        [System.Serializable]
        public struct LanguageItem
        {
            public SystemLanguage language;
            public string languageText;
        }
    }
}
