/*
 * One pop-up message slot. It scales in with a sound, counts down its duration, then shrinks,
 * frees its slot in MessageUI, moves to the end of its siblings and deactivates.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace UI
{
    public class MessageItemUI : MonoBehaviour
    {
        public TextMeshProUGUI text;

        private float _timer;

        public void Show(string txt, float duration)
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            transform.DOKill();
            transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            text.text = txt;
            // A duration of zero or less never starts the countdown, so the message stays until
            // Hide is called.
            _timer = duration;
            Util.Play(SoundEffectsManager.singleton.message);
        }

        private void Update()
        {
            if (_timer < -1f)
            {
                return;
            }

            if (_timer > 0f)
            {
                _timer -= Time.deltaTime;
                if (_timer <= 0f)
                {
                    Hide();
                }
            }
        }


        public void Hide()
        {
            transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                MessageUI.singleton.HideItem();
                // Moving the freed slot to the end keeps the shown items at the front, which is
                // where MessageUI's count-based indexing expects them.
                transform.SetAsLastSibling();
                gameObject.SetActive(false);
            });
        }
    }
}
