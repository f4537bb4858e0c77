/*
 * Turns an in-house development result into a new phone attribute and keeps every developed
 * attribute grouped by type, persisted by Save and Load. The score is mapped to quality by lerping
 * from 10 to 120 across an expected score range. The ends of that range come from two curves
 * evaluated at the type's importance weight. CreateAttr derives battery, thickness, weight and
 * price from per-type ranges at that quality, stamps the date and discount, and stores the item.
 * It then shows a completion dialog and triggers the self-development achievement if it is still
 * locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Beans;
using Steamworks.Data;
using UnityEngine;

/// <summary>
/// Input to CreateAttr: the name becomes the attribute's val, and developScore is turned into
/// quality.
/// </summary>
[Serializable]
public class AttrDevelopData
{
    public string name;
    public AttrType attrTypeToDevelop;
    public int developScore;
}
public class PhoneAttrDevelopManager : SingletonBehaviour<PhoneAttrDevelopManager>
{
    [Serializable]
    public struct AttrDevelopInfo
    {
        public AttrType attrType;
        public Vector2 batteryRangeByQuality;
        public Vector2 weightRangeByQuality;
        public Vector2 thicknessRangeByQuality;
        public Vector2Int priceRangeByQuality;
    }

    public float discount;

    /// <summary>
    /// Developed attributes keyed by type, each list in creation order; Load replaces the whole
    /// dictionary.
    /// </summary>
    public Dictionary<AttrType, List<AttrItem>> developedAttrs = new Dictionary<AttrType, List<AttrItem>>();

    public AttrDevelopInfo[] attrInfos;
    public AnimationCurve expectedMinScoreByImportance;
    public AnimationCurve expectedMaxScoreByImportance;

    private Achievement _achievement;

    private void Start()
    {
        _achievement = new Achievement("SELF_DEV");
    }

    public void Save()
    {
        ToolBox.Serialization.DataSerializer.Save("developedAttrs", developedAttrs);
    }

    public void Load()
    {
        developedAttrs = ToolBox.Serialization.DataSerializer.Load("developedAttrs", new Dictionary<AttrType, List<AttrItem>>());
    }

    public float GetExpectedQualityByScore(AttrType attrType, int score)
    {
        float importance = PhoneDataManager.singleton.attrImportanceDic[attrType].weight;
        float expectedMin = expectedMinScoreByImportance.Evaluate(importance);
        float expectedMax = expectedMaxScoreByImportance.Evaluate(importance);
        // Mathf.Lerp clamps t to 0..1, so quality stays within 10 to 120; e.g. min 20, max 80,
        // score 50 gives t 0.5 and quality 65.
        return Mathf.Lerp(10, 120, (score - expectedMin) / (expectedMax - expectedMin));
    }
    public void CreateAttr(AttrDevelopData attrDevelopData)
    {
        // First throws InvalidOperationException if attrInfos has no entry for this type.
        var attrInfo = attrInfos.First(x => x.attrType == attrDevelopData.attrTypeToDevelop);

        float importance = PhoneDataManager.singleton.attrImportanceDic[attrDevelopData.attrTypeToDevelop].weight;
        float expectedMin = expectedMinScoreByImportance.Evaluate(importance);
        float expectedMax = expectedMaxScoreByImportance.Evaluate(importance);
        float quality = Mathf.Lerp(10, 120, (attrDevelopData.developScore - expectedMin) / (expectedMax - expectedMin));

        var attrItem = new AttrItem()
        {
            batteryTime = (float)Math.Round(Mathf.Lerp(attrInfo.batteryRangeByQuality.x, attrInfo.batteryRangeByQuality.y, quality / 100), 1),
            customData = 0,
            endTime = 0,
            price = (int)Mathf.Lerp(attrInfo.priceRangeByQuality.x, attrInfo.priceRangeByQuality.y, quality / 100),
            quality = quality,
            startTime = Util.DateToInt(GameManager.singleton.currentTime),
            thickness = (float)Math.Round(Mathf.Lerp(attrInfo.thicknessRangeByQuality.x, attrInfo.thicknessRangeByQuality.y, quality / 100), 1),
            type = attrDevelopData.attrTypeToDevelop,
            val = attrDevelopData.name,
            weight = Mathf.RoundToInt(Mathf.Lerp(attrInfo.weightRangeByQuality.x, attrInfo.weightRangeByQuality.y, quality / 100))
        };

        attrItem.discount = discount;

        if (!developedAttrs.ContainsKey(attrItem.type))
        {
            developedAttrs.Add(attrItem.type, new List<AttrItem>());
        }
        developedAttrs[attrItem.type].Add(attrItem);

        Dialog.singleton.Show(LocalizationManager.Localize("developmentCompleted"),
            Util.Loc("selfDevelopFinish", TranslationManager.attrNamesByType[(int)attrItem.type], attrItem.val)
            + Util.Loc("RDComplete", attrItem.val, PhoneDataManager.singleton.GetQualityByRatio(attrItem.quality / 100)) +
            Util.Loc("attrInfo", attrItem.discountedPrice.ToString("0")),
            LocalizationManager.Localize("ok"));

        if (!Util.IsUnlocked(_achievement))
            _achievement.Trigger();
    }
}
