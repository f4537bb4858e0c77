/*
 * A single shared hint that is given text, moved to a position and faded in over 0.2 s, or faded
 * out. isShowing3D records whether the current hint was opened for a 3D target and is cleared by
 * Hide.
 */
using TMPro;
using UnityEngine;

namespace UI
{
    public class ButtonHint : SingletonBehaviour<ButtonHint>
    {
        public bool isShowing3D;
        public TextMeshProUGUI text;

        public void Show(Vector3 pos, string txt, bool is3D = false)
        {
            text.text = txt;
            transform.position = pos;

            // Moving the hint to the last sibling draws it above the other children of its parent.
            transform.SetAsLastSibling();

            Util.Fade(gameObject, 1f, 0.2f);

            isShowing3D = is3D;
        }

        public void Hide()
        {
            Util.Fade(gameObject, 0f, 0.2f);
            isShowing3D = false;
        }
    }
}
