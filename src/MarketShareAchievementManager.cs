/*
 * Checks market share once per day passed and unlocks, for each phone type, the achievement at the
 * same index when that type's share reaches marketShareRatio.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketShareAchievementManager : MonoBehaviour
{
    private List<Steamworks.Data.Achievement> _achievements = new ();
    public string[] achievementNameByTypes;
    public float marketShareRatio = 0.75f;

    // Start is called before the first frame update
    void Start()
    {
        for (var i = 0; i < achievementNameByTypes.Length; i++)
        {
            _achievements.Add(new Steamworks.Data.Achievement(achievementNameByTypes[i]));
        }
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        // Loops over a fixed eight phone types and uses the index as the PhoneType value, so
        // achievementNameByTypes needs at least eight entries in PhoneType order.
        for (var i = 0; i < 8; i++)
        {
            // Types already unlocked skip the market share query.
            if (Util.IsUnlocked(_achievements[i]))
            {
                continue;
            }
            if (SellCountCalculator.singleton.GetMarketShare((PhoneType)i) >= marketShareRatio)
            {
                AchievementManager.TriggerAchievement(_achievements[i]);
            }
        }
    }
}
