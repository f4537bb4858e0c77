// Stand-in for the SimpleLocalization package's LocalizedTMP component: puts the translation of
// localizationKey into the TMP text on its GameObject at Start and whenever the language changes.
using TMPro;
using UnityEngine;

namespace Assets.SimpleLocalization.Scripts
{
    public class LocalizedTMP : MonoBehaviour
    {
        public string localizationKey;

        public void Start()
        {
            Localize();
            LocalizationManager.OnLocalizationChanged += Localize;
        }

        public void OnDestroy()
        {
            LocalizationManager.OnLocalizationChanged -= Localize;
        }

        private void Localize()
        {
            var text = GetComponent<TMP_Text>();
            if (text != null) text.text = LocalizationManager.Localize(localizationKey);
        }
    }
}
