/*
 * Draws random award or shop items by rarity, with rarity chances that depend on the in-game year
 * and the luck stat. Awake numbers the items, builds a shop list without excluded types, and
 * groups both lists by rarity. SelectAwards scales the year's chances, shuffles the groups and
 * takes items in order per rarity, while GetChances shows the scaled chances in a toast. Both edit
 * the shared chance arrays in place and restore them from _tempChances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beans;
using ToolBox.Serialization;
using UI;
using UnityEngine;

public class RougeLikeManager : SingletonBehaviour<RougeLikeManager>
{
    /// <summary>
    /// award types to exclude from shop
    /// </summary>
    public List<AwardItem.AwardType> shopAwardExcludeTypes;

    public Dictionary<AwardItem.Rarity, List<AwardItem>> awardGroups { get; set; }
    public List<AwardItem> awardItems;

    // items that can be bought in shop
    List<AwardItem> shopItems;

    public Dictionary<AwardItem.Rarity, List<AwardItem>> shopGroups { get; set; }

    // max chances of each rarity
    public float[] maxChances;

    [Serializable]
    public struct RarityChangeByYear
    {
        public float[] chances;
    }

    public RarityChangeByYear[] rarityChanceByYears;
    public long[] priceByRarity;

    // buffer to store chances when draw
    float[] _tempChances;
    /// <summary>
    /// Holds, per rarity, the next unused position in the shuffled group during one SelectAwards
    /// call, so one call does not return the same entry twice; both buffers are sized from the
    /// first year's chance count, so every year's array needs that length.
    /// </summary>
    int[] _tempIndexes;

    protected override void Awake()
    {
        base.Awake();
        // assign auto-increment id
        for (int i = 0; i < awardItems.Count; i++)
            awardItems[i].id = i;

        // remove items from shop item list based on shopAwardExcludeTypes
        shopItems = awardItems.ToList();
        for (int i = 0; i < shopItems.Count; i++)
        {
            // if shop's excludetypes contains item's type
            if (shopAwardExcludeTypes.Contains(shopItems[i].awardType))
            {
                // Decrementing i after RemoveAt rechecks the item that shifted into this slot.
                shopItems.RemoveAt(i);
                i--;
            }
        }

        _tempChances = new float[rarityChanceByYears[0].chances.Length];
        _tempIndexes = new int[rarityChanceByYears[0].chances.Length];

        // group by rarity
        awardGroups = awardItems.GroupBy(item => item.rarity).ToDictionary(x => x.Key, x => x.ToList());

        // group by rarity
        shopGroups = shopItems.GroupBy(item => item.rarity).ToDictionary(x => x.Key, x => x.ToList());
    }

    public void Save()
    {
        DataSerializer.Save("priceByRarity", priceByRarity);
    }

    public void Load()
    {
        priceByRarity = DataSerializer.Load("priceByRarity", priceByRarity);
    }

    // show the current chances of each rarity
    public void GetChances()
    {
        // Unlike SelectAwards, this applies neither maxChances nor the shift toward the common
        // rarity, and takes no extra luck argument.
        float luck = StatAdditionManager.GetAddition(StatAddition.Stat.Luck);
        if (luck < 1f) luck = 1f;


        float cSum = 0f;

        int levelIndex = GameManager.singleton.currentTime.Year - GameManager.singleton.startTime.Year;
        if (levelIndex >= rarityChanceByYears.Length)
            levelIndex = rarityChanceByYears.Length - 1;
        float[] chances = rarityChanceByYears[levelIndex].chances;

        // record the chances of each rarity
        for (int i = chances.Length - 1; i >= 0; i--)
        {
            _tempChances[i] = chances[i];
            chances[i] *= luck;
            if (chances[i] + cSum > 1f) chances[i] = 1f - cSum;
            cSum += chances[i];
        }

        Toast.instance.Show(
            $"普通:{chances[0] * 100:f2}%,非凡:{chances[1] * 100:f2}%,稀有:{chances[2] * 100:f2}%,非常稀有:{chances[3] * 100:f2}%", 3f);

        // restore chances
        for (int i = 0; i < chances.Length; i++)
            chances[i] = _tempChances[i];
    }

    /// <summary>
    /// Fills itemList with up to cnt copies of drawn items; draws whose rarity group is used up add
    /// nothing, so fewer may come back. The group lookup throws if a drawn rarity has no items in
    /// the chosen grouping.
    /// </summary>
    public void SelectAwards(ref List<AwardItem> itemList, int cnt = 3, float luck = 1f, bool isAward = true)
    {
        int levelIndex = GameManager.singleton.currentTime.Year - GameManager.singleton.startTime.Year;
        if (levelIndex >= rarityChanceByYears.Length)
            levelIndex = rarityChanceByYears.Length - 1;
        float[] chances = rarityChanceByYears[levelIndex].chances;

        luck *= StatAdditionManager.GetAddition(StatAddition.Stat.Luck);
        if (luck < 1f) luck = 1f;

        float cSum = 0f;

        // record the chances of each rarity
        for (int i = chances.Length - 1; i >= 0; i--)
        {
            // Walking from rarest to most common, each chance is multiplied by luck, clipped so
            // the running sum stays at most 1, then capped by maxChances. With
            // [0.6,0.3,0.08,0.02], luck 2 and loose caps this gives 0.04, 0.16, 0.6, and the
            // common chance is clipped from 1.2 to 0.2.
            _tempChances[i] = chances[i];
            chances[i] *= luck;
            if (chances[i] + cSum > 1f) chances[i] = 1f - cSum;
            if (chances[i] >= maxChances[i])
                chances[i] = maxChances[i];

            cSum += chances[i];
        }

        // When the common chance is 5% or less, 10% of each other chance moves to it; with 0.04
        // common and 0.04, 0.16, 0.76 for the rest, common becomes 0.136.
        if (chances[0] <= 0.05f)
        {
            for (int i = 1; i < chances.Length; i++)
            {
                float delta = chances[i] * 0.1f;
                chances[i] -= delta;
                chances[0] += delta;
            }
        }

        // reset temp indexes
        for (int i = 0; i < _tempIndexes.Length; i++)
            _tempIndexes[i] = 0;

        // Reseeding from the current millisecond sets the order of both Shuffle and the draws
        // below.
        UnityEngine.Random.InitState(DateTime.Now.Millisecond);
        Shuffle();
        itemList.Clear();
        Dictionary<AwardItem.Rarity, List<AwardItem>> groups = isAward ? awardGroups : shopGroups;
        bool allEmployeeMaxAbility = EmployeeManager.singleton.IsAllEmployeeMaxAbility();
        for (int i = 0; i < cnt; i++)
        {
            float thresh = 0f;
            // The first rarity whose cumulative chance reaches the random number is drawn; if the
            // chances sum to less than the number, no rarity matches and this draw adds nothing.
            float luckyNum = UnityEngine.Random.Range(0f, 1f);
            for (int j = 0; j < chances.Length; j++)
            {
                thresh += chances[j];
                if (luckyNum <= thresh)
                {
                    // randomly select
                    var awards = groups[(AwardItem.Rarity)j];

                    // With every employee at max ability, UpdateEmployee entries are passed over
                    // and their slots stay used for the rest of this call.
                    while (_tempIndexes[j] < awards.Count &&
                           allEmployeeMaxAbility &&
                           awards[_tempIndexes[j]].awardType == AwardItem.AwardType.UpdateEmployee)
                    {
                        _tempIndexes[j]++;
                    }

                    // if not enough, skip this draw
                    if (_tempIndexes[j] >= awards.Count)
                    {
                        Debug.LogError($"no more awards, rarity {j}, index: {_tempIndexes[j]}");
                        break;
                    }

                    var selectedItem = awards[_tempIndexes[j]++];

                    itemList.Add(new AwardItem(selectedItem));

                    break;
                }
            }
        }

        for (int i = 0; i < chances.Length; i++)
            chances[i] = _tempChances[i];
    }

    bool AlreadyContainsAwardType(List<AwardItem> items, AwardItem.AwardType type)
    {
        foreach (var item in items)
        {
            if (item.awardType == type)
                return true;
        }

        return false;
    }


    void Shuffle()
    {
        // shuffle each list
        foreach (var kv in awardGroups)
        {
            for (int j = 0; j < kv.Value.Count; j++)
            {
                int k = UnityEngine.Random.Range(0, kv.Value.Count);
                (kv.Value[j], kv.Value[k]) = (kv.Value[k], kv.Value[j]);
            }
        }

        foreach (var kv in shopGroups)
        {
            for (int j = 0; j < kv.Value.Count; j++)
            {
                int k = UnityEngine.Random.Range(0, kv.Value.Count);
                (kv.Value[j], kv.Value[k]) = (kv.Value[k], kv.Value[j]);
            }
        }
    }
}
