/*
 * Pops up a line chart of one company's money over the last tenth of the game timeline. Show
 * samples companyInfo.moneyCurve at 20 evenly spaced points ending at the current gameTimeRatio
 * and scales them by the shared money multiplier. It labels each point with the game date found
 * between the start and end times. Hide shrinks the panel and deactivates it when the tween ends.
 */
using System;
using Beans;
using DG.Tweening;
using UnityEngine;
using XCharts.Runtime;

namespace UI
{
    public class StockTrendUI : MonoBehaviour
    {
        public LineChart lineChart;

        public long[] valueDic = new long[20];

        public void Show(CompanyInfo companyInfo)
        {
            // Kills running tweens, so a Hide still in progress cannot deactivate the panel after
            // it has been reopened.
            transform.DOKill();
            gameObject.SetActive(true);
            transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            lineChart.EnsureChartComponent<Title>().text = companyInfo.name;
            lineChart.GetSerie(0).serieName = companyInfo.name;
            var axis = lineChart.EnsureChartComponent<XAxis>();
            var nowRatio = GameManager.singleton.gameTimeRatio;
            var sampleRatio = nowRatio - 0.1f;
            // The step is 0.1 / 20 = 0.005, so the first sample lies 0.095 before now and the last
            // lies at now.
            var deltaTime = (nowRatio - sampleRatio) / 20;
            for (int i = 0; i < 20; i++)
            {
                sampleRatio += deltaTime;
                // Keeps floating-point drift from pushing the last sample past the current time.
                if (sampleRatio >= nowRatio) sampleRatio = nowRatio;
                valueDic[i] = (long) (companyInfo.moneyCurve.Evaluate(sampleRatio) * OtherCompanyManager.singleton.moneyMulti);
                lineChart.UpdateData(0, i, valueDic[i]);
                DateTime sampleDate = new DateTime(Util.Lerp(GameManager.singleton.startTime.Ticks,
                    GameManager.singleton.endTime.Ticks, sampleRatio));
                axis.UpdateData(i, sampleDate.ToString("yyyy/MM/dd"));
            }
        }

        public void Hide()
        {
            transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
