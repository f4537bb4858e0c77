/*
 * Lets the player pick a language. Start detects one, shows it, and wires each child button under
 * languages to the entry at the same index in LanguageManager's list. Choosing a language saves it
 * and closes the toggle, but it is applied at once only when no GameManager exists.
 */
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

public class ChangeLanguageUI : MonoBehaviour
{
    public Toggle languageToggle;
    public TextMeshProUGUI warningUI;
    public TextMeshProUGUI languageText;
    public Transform languages;

    void Start()
    {
        LocalizationManager.AutoLanguage();
        languageText.text = LocalizationManager.Language;
        for (int i = 0;i < LanguageManager.languageData.languageData.Length; i++)
        {
            var item = LanguageManager.languageData.languageData[i];
            // Copying the element into item gives each lambda its own entry rather than the shared
            // loop index; there must be at least as many children as entries.
            languages.GetChild(i).GetComponent<Button>().onClick.AddListener(()=>SetLanguage(item.languageText));
        }
    }

    public void SetLanguage(string language)
    {
        languageText.text = language;
        if (!GameManager.singleton)
        {
            LocalizationManager.Language = language;
            if (warningUI)
            {
                LocalizationManager.ChangeLanguageWithoutNotify(language);
                warningUI.text = Util.Loc("restartToApply");
                warningUI.gameObject.SetActive(true);
            }
        }
        // Saved in every case, even when the language is not applied now.
        Util.SetString("language", language); 
        languageToggle.isOn = false;
    }
}
