/*
 * Unlocks money achievements once per day passed: each goal in moneyGoals that current money has
 * reached unlocks the achievement at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

public class EarnMoneyAchievementManager : MonoBehaviour
{
    public long[] moneyGoals;
    public string[] achievementNames;
    private List<Steamworks.Data.Achievement> _achievements = new ();

    private void Start()
    {
        for (var i = 0; i < achievementNames.Length; i++)
        {
            _achievements.Add(new Steamworks.Data.Achievement(achievementNames[i]));
        }

        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        // Every goal is checked with no early exit, so moneyGoals need not be sorted, but it must
        // line up by index with achievementNames.
        for (var i = 0; i < moneyGoals.Length; i++)
        {
            if (GameManager.singleton.currentMoney >= moneyGoals[i]
                && !Util.IsUnlocked(_achievements[i]))
            {
                AchievementManager.TriggerAchievement(_achievements[i]);
            }
        }
    }
}
