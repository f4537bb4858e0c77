/*
 * A shared cancel button that hides itself on Start. When shown, it stores one callback and a
 * label, which defaults to the localized cancel text. A click runs the stored callback, hides the
 * button and then clears the callback, so a later click cannot run it again.
 */
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;

namespace UI
{
    public class CancelButton : SingletonBehaviour<CancelButton>
    {
        public TextMeshProUGUI text;

        private System.Action _onClickAction;

        private void Start()
        {
            gameObject.SetActive(false);
        }

        public void Show(System.Action onClick, string txt = null)
        {
            txt ??= LocalizationManager.Localize("cancel");
            gameObject.SetActive(true);
            text.text = txt;
            _onClickAction = onClick;
        }

        private void Update()
        {
        }

        public void OnClicked()
        {
            _onClickAction?.Invoke();
            Hide();
            _onClickAction = null;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
