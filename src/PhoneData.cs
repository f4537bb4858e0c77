/*
 * Holds one phone design's stats, parts and scores, and derives its quality measures, profit and
 * fit to its phone type and slogan. The part list allAttrs is the source data. The totals (cost,
 * discountedCost, weight, thickness, batteryTime, quality) are kept in step with it by
 * SetAttrAndUpdateInfo. attrDic gives lookup by part type and is filled lazily. Phone-type weights
 * and requirement lists come from PhoneDataManager, and IsRequirementMatched turns each
 * requirement code into a pass or fail test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beans;
using UnityEngine;

[Serializable]
public class PhoneData
{
    public int id;

    public string phoneName;

    public DateTime publishTime;

    public int price;

    public float quality;

    public int cost;

    public int discountedCost;

    public int weight;

    public float thickness;

    public float batteryTime;

    public int hardwareScore;

    public int softwareScore;

    public int appearanceScore;

    public int researchCost;

    public PhoneParam phoneAppearanceParam;

    public long soldCnt;

    public int rateScoreSum;

    public AttrItem[] allAttrs;

    public int sloganIndex;

    public PhoneType phoneType;


    /// <summary>
    /// Gives this phone's quality as a fraction of the manager's maxQuality.
    /// </summary>
    public float qualityRatio => quality / PhoneDataManager.singleton.maxQuality;

    /// <summary>
    /// price - cost is computed as an int, then widened to long when multiplied by soldCnt. For
    /// example, price 500, cost 300, 1000 sold and research 50000 give 150000.
    /// </summary>
    public long profit => (price - cost) * soldCnt - researchCost;

    /// <summary>
    /// Integer division truncates, so a sum of 14 gives 4.
    /// </summary>
    public int averageRate => rateScoreSum / 3;

    /// <summary>
    /// Built from allAttrs only while empty. After that, changes reach it only through the explicit
    /// update in SetAttrAndUpdateInfo. Add throws if allAttrs holds two parts of the same type.
    /// </summary>
    public Dictionary<AttrType, AttrItem> attrDic
    {
        get
        {
            if (_attrDic == null)
            {
                _attrDic = new Dictionary<AttrType, AttrItem>();
            }
            if (_attrDic.Count == 0 && allAttrs != null && allAttrs.Length != 0)
            {
                foreach (AttrItem attrItem in allAttrs)
                {
                    _attrDic.Add(attrItem.type, attrItem);
                }
            }
            return _attrDic;
        }
    }

    /// <summary>
    /// Each score is weighted by the phone type's scoreWeight entries 0 to 2, and the sum is
    /// divided by 3. With weights 1.2, 1 and 0.8 and all scores 60, the result is 60.
    /// </summary>
    public float averageScore => (hardwareScore * PhoneDataManager.singleton.phoneTypeData[(int)phoneType].scoreWeight[0] + softwareScore * PhoneDataManager.singleton.phoneTypeData[(int)phoneType].scoreWeight[1] + appearanceScore * PhoneDataManager.singleton.phoneTypeData[(int)phoneType].scoreWeight[2]) / 3f;

    private Dictionary<AttrType, AttrItem> _attrDic = new Dictionary<AttrType, AttrItem>();

    public void ClearScore()
    {
        // Resets all three scores to the same starting value from ProficiencyManager.
        hardwareScore = softwareScore = appearanceScore = ProficiencyManager.singleton.GetAddition(this);
    }

    public PhoneData()
    {
    }

    /// <summary>
    /// Copies the appearance parameters, the part array and the dictionary into new containers, so
    /// replacing a part slot in the copy leaves the original's array untouched. original.allAttrs
    /// must not be null, or ToArray throws.
    /// </summary>
    public PhoneData(PhoneData original)
    {
        id = original.id;
        phoneName = original.phoneName;
        publishTime = original.publishTime;
        price = original.price;
        quality = original.quality;
        cost = original.cost;
        weight = original.weight;
        thickness = original.thickness;
        batteryTime = original.batteryTime;
        hardwareScore = original.hardwareScore;
        softwareScore = original.softwareScore;
        appearanceScore = original.appearanceScore;
        researchCost = original.researchCost;
        phoneAppearanceParam = new PhoneParam(original.phoneAppearanceParam);
        soldCnt = original.soldCnt;
        allAttrs = original.allAttrs.ToArray();
        _attrDic = original._attrDic.ToDictionary(x => x.Key, x => x.Value);
        discountedCost = original.discountedCost;
        rateScoreSum = original.rateScoreSum;
        sloganIndex = original.sloganIndex;
        phoneType = original.phoneType;
    }

    /// <summary>
    /// Removes the old part's contributions from every total, using its own importance, then swaps
    /// in the new part and adds its contributions. Prices are rounded per part. For example, an old
    /// part with decayedPrice 100.4 and discount 0.2 takes 100 off cost and 80 off discountedCost.
    /// index must be a valid slot.
    /// </summary>
    public void SetAttrAndUpdateInfo(int index, AttrItem attrItem)
    {
        float attrImportance = PhoneDataCreator.singleton.GetAttrImportance(allAttrs[index]);
        cost -= Mathf.RoundToInt(allAttrs[index].decayedPrice);
        discountedCost -= Mathf.RoundToInt(allAttrs[index].decayedPrice * (1f - allAttrs[index].discount));
        weight -= allAttrs[index].weight;
        thickness -= allAttrs[index].thickness;
        batteryTime -= allAttrs[index].batteryTime;
        quality -= allAttrs[index].decayedQuality * attrImportance;
        allAttrs[index] = attrItem;
        attrImportance = PhoneDataCreator.singleton.GetAttrImportance(allAttrs[index]);
        cost += Mathf.RoundToInt(allAttrs[index].decayedPrice);
        discountedCost += Mathf.RoundToInt(allAttrs[index].decayedPrice * (1f - allAttrs[index].discount));
        weight += allAttrs[index].weight;
        thickness += allAttrs[index].thickness;
        batteryTime += allAttrs[index].batteryTime;
        quality += allAttrs[index].decayedQuality * attrImportance;
        if (!string.IsNullOrEmpty(attrItem.val)) _attrDic[attrItem.type] = attrItem; // AttrItem.empty (an empty selector) carries type 0, the SoC
    }

    public float GetHardwareQuality()
    {
        // Weights 0.7, 0.2 and 0.1 sum to 1, so the result stays on the part-quality scale. Each
        // lookup throws if that part type is absent from attrDic.
        return attrDic[AttrType.SocModule].decayedQuality * 0.7f + attrDic[AttrType.Ram].decayedQuality * 0.2f + attrDic[AttrType.Storage].decayedQuality * 0.1f;
    }

    public float GetScreenQuality()
    {
        return attrDic[AttrType.TouchScreen].decayedQuality * 0.8f + attrDic[AttrType.Glass].decayedQuality * 0.2f;
    }

    public float GetCameraQuality()
    {
        return attrDic[AttrType.BackCamera].decayedQuality * 0.7f + attrDic[AttrType.FrontCamera].decayedQuality * 0.3f;
    }

    /// <summary>
    /// Indices 0 to 4 select hardware, screen, camera, battery and weight/thickness. Any other
    /// index returns 0.
    /// </summary>
    public float GetSpecifiedQuality(int index)
    {
        switch (index)
        {
            case 0:
                return GetHardwareQuality();
            case 1:
                return GetScreenQuality();
            case 2:
                return GetCameraQuality();
            case 3:
                return GetBatteryQuality();
            case 4:
                return GetWeightThickQuality();
        }
        return 0f;
    }

    public float GetBatteryQuality()
    {
        // Battery hours from 4 to 12 map to 0 to 70 points, and charge-rate quality adds up to 30%
        // of its value. For example, 10 hours gives 0.75 × 70 = 52.5.
        return Mathf.Clamp01((batteryTime - 4f) / 8f) * 70f + attrDic[AttrType.ChargeRate].decayedQuality * 0.3f;
    }

    public float GetWeightThickQuality()
    {
        // Each half gives up to 50 points. Full marks come at 120 or less weight and 5 or less
        // thickness, and zero at 220 and 9. For example, weight 170 and thickness 7 give 25 + 25 =
        // 50.
        return Mathf.Clamp01((220 - weight) / 100f) * 50f + Mathf.Clamp01((9f - thickness) / 4f) * 50f;
    }

    public float GetVariance()
    {
        return Util.CustomVariance(hardwareScore, softwareScore, appearanceScore);
    }

    public float GetSloganMatchRatio()
    {
        switch (sloganIndex)
        {
            case 0:
                return 0f;
            case 1:
                // The float cast avoids integer division. A price/cost ratio of 1.1 scores 1 and
                // 1.3 scores 0, so price 240 with cost 200 (ratio 1.2) gives 0.5.
                return Mathf.Clamp01(1f - ((float)price / cost - 1.1f) / 0.2f);
            case 2:
                return GetHardwareQuality() / 100f;
            case 3:
                return GetScreenQuality() / 100f;
            case 4:
                return GetBatteryQuality() / 100f;
            case 5:
                return GetCameraQuality() / 100f;
            case 6:
                // Unlike the other cases, this result is not clamped. A width plus height of 2.5
                // gives 0.5.
                return (phoneAppearanceParam.width + phoneAppearanceParam.height - 2.2f) / 0.6f;
            case 7:
                return GetWeightThickQuality() / 100f;
            case 8:
                return qualityRatio;
        }
        return 0f;
    }

    /// <summary>
    /// Adds the weight of each met requirement. requiredHardwares and requirementWeights are read
    /// by the same index, so they must be the same length and in the same order.
    /// </summary>
    public float GetPhoneTypeMatchRatio()
    {
        PhoneDataManager.PhoneTypeData phoneTypeData = PhoneDataManager.singleton.phoneTypeData[(int)phoneType];
        float matchRatio = 0f;
        for (int i = 0; i < phoneTypeData.requiredHardwares.Length; i++)
        {
            if (IsRequirementMatched(phoneTypeData.requiredHardwares[i]))
            {
                matchRatio += phoneTypeData.requirementWeights[i];
            }
        }
        return matchRatio;
    }

    /// <summary>
    /// Prefix checks test the part's val string. Case 0 passes only when batteryTime is at least
    /// 10.4 hours, since (10.4 - 4) / 8 = 0.8. Case 4 reads the part's raw quality, not
    /// decayedQuality. Unknown codes fail.
    /// </summary>
    public bool IsRequirementMatched(int reqIndex)
    {
        switch (reqIndex)
        {
            case 0:
                return Mathf.Clamp01((batteryTime - 4f) / 8f) >= 0.8f;
            case 1:
                return attrDic[AttrType.Keyboard].val.StartsWith(".key9");
            case 2:
                return attrDic[AttrType.Speaker].val.StartsWith(".mega");
            case 3:
                return attrDic[AttrType.SDCardSupport].val.StartsWith(".supp");
            case 4:
                return attrDic[AttrType.WaterProof].quality / 100f >= 0.9f;
            case 5:
                return attrDic[AttrType.BaseBand].decayedQuality / 100f >= 0.8f;
            case 6:
                return attrDic[AttrType.Glass].decayedQuality / 100f >= 0.7f;
            case 7:
                return GetWeightThickQuality() / 100f >= 0.85f;
            case 8:
                return attrDic[AttrType.TouchScreen].decayedQuality / 100f >= 0.8f;
            case 9:
                return attrDic[AttrType.FrontCamera].decayedQuality / 100f >= 0.8f;
            case 10:
                return attrDic[AttrType.BackCamera].decayedQuality / 100f >= 0.8f;
            case 11:
                return attrDic[AttrType.Storage].decayedQuality / 100f >= 0.8f;
            case 12:
                return attrDic[AttrType.Speaker].decayedQuality / 100f >= 0.8f;
            case 13:
                return phoneAppearanceParam.have35mmPlug;
            case 14:
                return GetHardwareQuality() / 100f >= 0.9f;
            case 15:
                return attrDic[AttrType.FingerLock].decayedQuality / 100f >= 0.8f;
            case 16:
                return attrDic[AttrType.Vibrator].decayedQuality / 100f >= 0.8f;
            case 17:
                return qualityRatio >= 0.9f;
            case 18:
                return attrDic[AttrType.Keyboard].val.StartsWith(".whole");
            default:
                return false;
        }
    }

    /// <summary>
    /// Reports each requirement this phone meets to the manager, using the same test as
    /// GetPhoneTypeMatchRatio.
    /// </summary>
    public void MarkMatchesPartToKnown()
    {
        PhoneDataManager.PhoneTypeData phoneTypeData = PhoneDataManager.singleton.phoneTypeData[(int)phoneType];
        for (int i = 0; i < phoneTypeData.requiredHardwares.Length; i++)
        {
            if (IsRequirementMatched(phoneTypeData.requiredHardwares[i]))
            {
                PhoneDataManager.singleton.MarkRequirementKnown(phoneType, phoneTypeData.requiredHardwares[i]);
            }
        }
    }

    /// <summary>
    /// Key holds the localized names of met requirements and Value the unmet ones, each
    /// comma-separated with the trailing comma trimmed. Either may be empty.
    /// </summary>
    public KeyValuePair<string, string> GetPhoneTypeMatchParts()
    {
        StringBuilder matchedParts = new StringBuilder();
        StringBuilder missingParts = new StringBuilder();
        PhoneDataManager.PhoneTypeData phoneTypeData = PhoneDataManager.singleton.phoneTypeData[(int)phoneType];
        for (int i = 0; i < phoneTypeData.requiredHardwares.Length; i++)
        {
            bool isMatched = IsRequirementMatched(phoneTypeData.requiredHardwares[i]);
            string part = Util.Loc(PhoneDataManager.singleton.requirementToText[phoneTypeData.requiredHardwares[i]]) + ",";
            if (isMatched)
            {
                matchedParts.Append(part);
            }
            else
            {
                missingParts.Append(part);
            }
        }
        if (missingParts.Length > 0)
        {
            missingParts.Remove(missingParts.Length - 1, 1);
        }
        if (matchedParts.Length > 0)
        {
            matchedParts.Remove(matchedParts.Length - 1, 1);
        }
        return new KeyValuePair<string, string>(matchedParts.ToString(), missingParts.ToString());
    }

    /// <summary>
    /// Compares only when this phone is the last selling product and at least one other comes
    /// before it. It returns true if that previous phone has the same type and a quality ratio
    /// within 0.003. In every other case it returns false.
    /// </summary>
    public bool IsTooSimilarWithPreviousPhone()
    {
        if (SellCountCalculator.singleton.sellingProducts.Count <= 0)
        {
            return false;
        }
        PhoneData phoneData = SellCountCalculator.singleton.sellingProducts.Last().phoneData;
        if (phoneData == this && SellCountCalculator.singleton.sellingProducts.Count > 1)
        {
            phoneData = SellCountCalculator.singleton.sellingProducts[SellCountCalculator.singleton.sellingProducts.Count - 2].phoneData;
            if (phoneData.phoneType == phoneType && Math.Abs(qualityRatio - phoneData.qualityRatio) < 0.003f)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public bool IsOutOfPhoneTypePriceRange()
    {
        return false;
    }

    /// <summary>
    /// Zeroes the part-derived totals and sets every part slot to AttrItem.empty. Scores, price,
    /// sales and the cached attrDic entries are left as they are.
    /// </summary>
    public void ClearData()
    {
        thickness = quality = batteryTime = 0f;
        weight = 0;
        cost = discountedCost = 0;
        quality = 0f;
        for (int i = 0; i < allAttrs.Length; i++)
        {
            allAttrs[i] = AttrItem.empty;
        }
    }
}
