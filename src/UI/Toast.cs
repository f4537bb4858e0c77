/*
 * One-message banner. Show sets the text and a countdown and fades in only when the banner is
 * hidden. Update counts down and fades out at zero. A Show while the banner is visible replaces
 * the text and restarts the timer without fading in again.
 */
using TMPro;
using UnityEngine;

namespace UI
{
    public class Toast : MonoBehaviour
    {
        public static Toast instance;
        [SerializeField]
        private TextMeshProUGUI text;

        private float timer;
        private bool isShowing;

        private void Awake()
        {
            // The last Toast to run Awake becomes the shared instance.
            instance = this;
        }

        public void Show(string txt, float duration = 3)
        {
            text.text = txt;
            timer = duration;
            if (!isShowing)
            {
                isShowing = true;
                Util.Fade(gameObject, 1, 0.2f);
            }
        }

        private void Update()
        {
            // A duration of zero or less leaves the banner shown until a later Show with a
            // positive duration.
            if (isShowing && timer > 0)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    Util.Fade(gameObject, 0, 0.2f);
                    isShowing = false;
                }
            }
        }
    }
}
