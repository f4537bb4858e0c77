/*
 * Unlocks sales achievements from SellCountCalculator events. A product added for sale with an
 * average rating of 100 or more unlocks the FULL_SCORE achievement directly. When a product
 * finishes selling, its sold count is compared with every goal in sellGoals.
 */
using System.Collections.Generic;
using UnityEngine;

public class SellAchievementManager : MonoBehaviour
{
    public long[] sellGoals;
    public string[] achievementNames;
    private List<Steamworks.Data.Achievement> _achievements = new ();

    private void Start()
    {
        for (var i = 0; i < achievementNames.Length; i++)
        {
            _achievements.Add(new Steamworks.Data.Achievement(achievementNames[i]));
        }
        SellCountCalculator.singleton.onSellingProductFinished += OnSellingProductFinished;
        SellCountCalculator.singleton.onSellingProductAdded += OnSellingProductAdded;
    }

    private void OnSellingProductAdded(SellingProduct sellingProduct)
    {
        if (sellingProduct.phoneData.averageRate >= 100)
        {
            var ach = new Steamworks.Data.Achievement("FULL_SCORE");
            if (!Util.IsUnlocked(ach))
            {
                ach.Trigger(true);
            }
        }
    }

    private void OnDestroy()
    {
        SellCountCalculator.singleton.onSellingProductFinished -= OnSellingProductFinished;
        SellCountCalculator.singleton.onSellingProductAdded -= OnSellingProductAdded;
    }

    private void OnSellingProductFinished(SellingProduct sellingProduct)
    {
        // The loop runs over the achievements, so sellGoals needs at least as many entries. Every
        // goal the product's sold count meets unlocks its achievement; e.g. 5000 sold against
        // goals 1000 and 10000 unlocks only the first.
        for (var i = 0; i < _achievements.Count; i++)
        {
            if (sellGoals[i] <= sellingProduct.phoneData.soldCnt)
            {
                AchievementManager.TriggerAchievement(_achievements[i]);
            }
        }
    }
}
