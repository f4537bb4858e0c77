/*
 * Shows a text hint by setting its text and fading the object in over 0.2 s, and hides it by
 * fading out over the same time.
 */
using TMPro;
using UnityEngine;

namespace UI
{
    public class Hint : SingletonBehaviour<Hint>
    {
        public TextMeshProUGUI hintText;

        public void Show(string txt)
        {
            hintText.text = txt;
            Util.Fade(gameObject, 1f, 0.2f);
        }

        public void Hide()
        {
            Util.Fade(gameObject, 0f, 0.2f);
        }
    }
}
