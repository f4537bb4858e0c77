/*
 * Merges money changes that arrive close together into one total, shown with a sprite prefix and
 * colored by its sign. Show starts a fresh fade-in and resets the total when the previous display
 * has timed out; otherwise it adds to the running total. Every call restarts the duration timer,
 * and Update counts it down and fades the text out when it runs out. For example, +100 followed by
 * -30 within the duration shows 100 and then 70, in plusColor.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace UI
{
    public class MoneyChangeUI : SingletonBehaviour<MoneyChangeUI>
    {
        public TextMeshProUGUI text;
        public Color plusColor = Color.green;
        public Color minusColor = Color.red;
        public float duration = 2;

        private long _currentAmount;
        private float _timer;
        
        public void Show(long amount)
        {
            if (amount == 0)
            {
                return;
            }
            // Without a main camera the change is dropped and never added to the total.
            if (!Camera.main)
            {
                return;
            }
            if (_timer <= 0)
            {
                text.DOKill();
                text.alpha = 0;
                text.DOFade(1, 0.2f);
                _currentAmount = 0;
            }
            _currentAmount += amount;
            _timer = duration;
            text.text = $"<sprite=0>{_currentAmount}";
            // Only a total above zero uses plusColor, so +50 followed by -50 shows 0 in
            // minusColor.
            text.color = _currentAmount > 0 ? plusColor : minusColor;
        }

        void Update()
        {
            if (_timer > 0)
            {
                _timer -= Time.deltaTime;
                if (_timer <= 0)
                {
                    text.DOFade(0, 0.2f);
                    _currentAmount = 0;
                }
            }
        }
    }
}
