/*
 * A bar chart made of Image fills in which each bar keeps a running count and all bars share one
 * scale, _maxCnt, which starts at 100. AddCnt adds to the current bar. When the bar's total
 * exceeds the scale, the scale becomes that total and all bars are redrawn at once, then the
 * current bar tweens to its new fill. AddCurrentIndex moves on to the next bar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ChartUI : MonoBehaviour
    {
        public Image[] chartItems;
        private int _maxCnt = 100;
        private int[] cnts;
        private int _index;

        private void Reset()
        {
            chartItems = GetComponentsInChildren<Image>();
        }

        private void Start()
        {
            cnts = new int[chartItems.Length];
            RefreshChart();
        }

        private void RefreshChart()
        {
            for (int i = 0; i < chartItems.Length; i++)
                chartItems[i].fillAmount = (float)cnts[i] / _maxCnt;
        }

        public void AddCurrentIndex()
        {
            _index++;
        }

        /// <summary>
        /// Example: with the scale at 100 and the bar at 80, adding 50 gives 130. That raises the
        /// scale to 130, the other bars shrink immediately, and this bar tweens to a full fill.
        /// </summary>
        public void AddCnt(int cnt)
        {
            cnts[_index] += cnt;
            cnt = cnts[_index];
            if (_maxCnt < cnt)
            {
                _maxCnt = cnt;
                RefreshChart();
            }

            cnts[_index] = cnt;
            chartItems[_index].DOFillAmount((float)cnt / _maxCnt, 0.2f);
        }
    }
}
