/*
 * Makes a button ask for a second click. The first click tints it and shows the confirm text, a
 * second click within confirmDuration seconds restores it and fires onClicked, and Update reverts
 * it when the time runs out.
 */
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ConfirmableButton : MonoBehaviour
    {
        public float confirmDuration = 5f;

        public string localizeKey;
        public Button button;
        public TextMeshProUGUI text;
        public Color confirmColor;
        public string confirmText;

        public UnityEngine.Events.UnityEvent onClicked;

        private bool _isConfirming;

        private Color _defaultColor;
        private string _defaultText;

        private float _timer;

        private void Awake()
        {
            _defaultColor = button.image.color;
            _defaultText = text.text;
            // When the label is localized, the text restored later is the localized string for its
            // key rather than whatever the label held at Awake.
            if (text.GetComponent<LocalizedTMP>())
                _defaultText = LocalizationManager.Localize(text.GetComponent<LocalizedTMP>().localizationKey);
            // A non-empty localizeKey replaces the inspector confirm text with its localized
            // string.
            if (localizeKey.Length > 0)
                confirmText = LocalizationManager.Localize(localizeKey);
        }

        public void OnClicked()
        {
            if (!_isConfirming)
            {
                button.image.DOColor(confirmColor, 0.25f);
                text.text = confirmText;
                _isConfirming = true;
                _timer = confirmDuration;
            }
            else
            {
                Resume();
                onClicked?.Invoke();
            }
        }

        private void Update()
        {
            if (_timer > 0)
            {
                _timer -= Time.deltaTime;
                if (_timer <= 0)
                {
                    Resume();
                }
            }
        }

        public void Resume()
        {
            _timer = 0;
            // _isConfirming is cleared only once the 0.25 s fade back ends, so a click during that
            // fade still counts as the confirming click.
            button.image.DOColor(_defaultColor, 0.25f).OnComplete(() => _isConfirming = false);
            text.text = _defaultText;
        }
    }
}
