/*
 * Awards Steam achievements for company takeovers whenever StockManager reports a stock change.
 * Start builds two lookups from parallel inspector arrays, one from company name to its
 * achievement and one from owned-company count to its achievement, then subscribes OnStockChanged,
 * which OnDestroy removes. Each change checks the company that just changed, recounts all
 * companies held at 100 percent or more, and unlocks every count threshold reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class AcquireCompanyAchievementManager : MonoBehaviour
{
    public string[] companyNames;
    public string[] achievementNames;
    public int[] acquireCount;
    public string[] acquireAchievementNames;
    private Dictionary<string, Steamworks.Data.Achievement> _compToAch = new ();
    private Dictionary<int, Steamworks.Data.Achievement> _cntToAch = new ();

    private void Start()
    {
        // Dictionary.Add throws on a repeated company name or count, so each array must hold
        // distinct keys, and each name or count array must line up by index with its achievement
        // array.
        for (var i = 0; i < companyNames.Length; i++)
        {
            _compToAch.Add(companyNames[i], new Steamworks.Data.Achievement(achievementNames[i]));
        }
        for (var i = 0; i < acquireAchievementNames.Length; i++)
        {
            _cntToAch.Add(acquireCount[i], new Steamworks.Data.Achievement(acquireAchievementNames[i]));
        }
        
        StockManager.singleton.onStockChanged += OnStockChanged;
    }

    private void OnDestroy()
    {
        StockManager.singleton.onStockChanged -= OnStockChanged;
    }

    private void OnStockChanged(string companyName, StockManager.StockData stockData)
    {
        // A company held at 100 percent or more unlocks that company's achievement, if it has one.
        if (stockData.percentage >= 100 && _compToAch.TryGetValue(companyName, out var achievement) && !Util.IsUnlocked(achievement))
        {
            AchievementManager.TriggerAchievement(achievement);
        }

        var cnt = 0;
        foreach (var kvp in StockManager.singleton.stockData)
        {
            if (kvp.Value.percentage >= 100)
            {
                cnt++;
            }
        }

        // Thresholds are read in array order and the loop stops at the first one not reached, so
        // acquireCount must be ascending; e.g. with {1, 3, 5} and 4 companies owned, 1 and 3
        // unlock.
        for (var i = 0; i < acquireCount.Length; i++)
        {
            if (cnt < acquireCount[i])
            {
                break;
            }

            var ach = _cntToAch[acquireCount[i]];
            if (!Util.IsUnlocked(ach))
            {
                AchievementManager.TriggerAchievement(ach);
            }
        }

        // Once the second-to-last threshold is met, the last achievement also unlocks when owned
        // companies reach the number of established rival companies that still have money, e.g. 6
        // owned against 6 such rivals; this needs at least two thresholds.
        if (cnt >= acquireCount[^2])
        {
            var acqCnt = 0;
            foreach (var companyInfo in Beans.OtherCompanyManager.singleton.companyInfoList)
            {
                if (companyInfo.isEstablished && !companyInfo.isSelf && companyInfo.currentMoney > 0)
                {
                    acqCnt++;
                }
            }

            if (cnt >= acqCnt)
            {
                if (!Util.IsUnlocked(_cntToAch[acquireCount[^1]]))
                {
                    AchievementManager.TriggerAchievement(_cntToAch[acquireCount[^1]]);
                }
            }
        }
    }
}
