/*
 * Two-state button. OnClicked flips the state and SetIsOn sets it directly. Both write the
 * localized label, tween the image color over 0.25 s and raise onToggled.
 */
using System;
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ToggleButton : MonoBehaviour
    {
        public Action<bool> onToggled;
        /// <summary>
        /// Starts off; the label and color are not applied until the first click or SetIsOn.
        /// </summary>
        private bool _isOn;
        public Image image;
        public TextMeshProUGUI text;
        public string onText;
        public string offText;
        public Color onColor;
        public Color offColor;

        public void OnClicked()
        {
            _isOn = !_isOn;
            text.text = LocalizationManager.Localize(_isOn ? onText : offText);
            image.DOColor(_isOn ? onColor : offColor, 0.25f);
            onToggled?.Invoke(_isOn);
        }

        /// <summary>
        /// Also raises onToggled when the state does not change, so listeners receive the current
        /// value again.
        /// </summary>
        public void SetIsOn(bool isOn)
        {
            _isOn = isOn;
            text.text = LocalizationManager.Localize(_isOn ? onText : offText);
            image.DOColor(_isOn ? onColor : offColor, 0.25f);
            onToggled?.Invoke(_isOn);
        }
    }
}
