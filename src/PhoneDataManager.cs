/*
 * Holds per-phone-type design rules and what the player knows of them. For each type, Awake fills
 * unknownRequirements with the required hardware ids that are not known by default.
 * ExposeRandomTypeRequirement and MarkRequirementKnown remove ids from that list, and
 * GetKnownRequirements renders the requirements with unknown ids masked. Awake also derives
 * maxQuality from the attribute weights and builds ascending quality bands that turn a ratio into
 * a tier label. Load and Save persist only the unknown-requirement lists, and UseConf drops a
 * copied configuration one second after first use.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Beans;
using Cysharp.Threading.Tasks;
using UnityEngine;
using ToolBox;
using ToolBox.Serialization;
using UI;

public class PhoneDataManager : SingletonBehaviour<PhoneDataManager>
{
    public PhoneTypeData[] phoneTypeData;
    public string[] requirementToText;
    [SerializeField] private AttrTypeData attrTypeData;
    /// <summary>
    /// Eight lists, one per phone type index. Awake reads phoneTypeData[i] for each list, so
    /// phoneTypeData needs at least eight entries.
    /// </summary>
    public List<int>[] unknownRequirements = new List<int>[8];
    public float maxQuality;
    public Dictionary<AttrType, AttrTypeData.TypeToWeight> attrImportanceDic;
    public PhoneData confToCopy;
    public bool confUsed;

    /// <summary>
    /// A copied configuration counts only when it has a non-empty name.
    /// </summary>
    public bool hasCopyConf => confToCopy != null && !string.IsNullOrEmpty(confToCopy.phoneName);

    public string GetKnownRequirements(PhoneType phoneType)
    {
        var sb = new StringBuilder();
        foreach (var req in phoneTypeData[(int)phoneType].requiredHardwares)
        {
            if (unknownRequirements[(int)phoneType].Contains(req))
            {
                sb.Append(Util.Loc("unknownHardware") + ",");
                continue;
            }
            sb.Append(Util.Loc(requirementToText[req]) + ",");
        }
        // Strips the trailing comma, so "A,B," becomes "A,B". This relies on at least one entry
        // having been appended.
        sb.Remove(sb.Length - 1, 1);
        return sb.ToString();
    }

    public string ExposeRandomTypeRequirement(PhoneType type)
    {
        // Random.Range with ints excludes the upper bound. When nothing is unknown, the code picks
        // an already-known requirement, which MarkRequirementKnown then ignores.
        var randIndex = UnityEngine.Random.Range(0, unknownRequirements[(int)type].Count);
        var req = unknownRequirements[(int)type].Count <= 0 ? Util.GetRandomElement(phoneTypeData[(int)type].requiredHardwares)
            : unknownRequirements[(int)type][randIndex];
        MarkRequirementKnown(type, req);
        return Util.Loc(requirementToText[req]);
    }

    public void MarkRequirementKnown(PhoneType type, int req)
    {
        // Already-known ids change nothing and show no message, so repeated discoveries are
        // silent.
        if (!unknownRequirements[(int)type].Contains(req))
        {
            return;
        }
        unknownRequirements[(int) type].Remove(req);
        MessageUI.singleton.ShowMessage(
            Util.Loc("discoverNeed", Util.Loc(type.ToString()), Util.Loc(requirementToText[req]), GetKnownRequirements(type)), 15);
    }

    #region mono

    protected override void Awake()
    {
        base.Awake();
        for(int i=0;i<unknownRequirements.Length;i++)
        {
            unknownRequirements[i] = new List<int>();
            foreach (var req in phoneTypeData[i].requiredHardwares)
            {
                if (phoneTypeData[i].defaultKnown.Contains(req))
                {
                    continue;
                }
                unknownRequirements[i].Add(req);
            }
        }
        attrImportanceDic = attrTypeData.attrTypeToWeights.ToDictionary(x => x.attrType, x => x);
        // Sum of weight × 100 over all attribute types; for example, weights 0.3 and 0.7 give 100.
        maxQuality = (from typeToWeight in attrTypeData.attrTypeToWeights select typeToWeight.weight * 100).Sum();
        // Bounds ascend, and the first bound at or above the ratio wins. For example, 0.6 is above
        // 0.5 and at most 0.7, so it reads as midrange. The 1000 bound catches any larger ratio.
        qualityToText = new[]
        {
            new KeyValuePair<float, string>(0.2f,LocalizationManager.Localize("ultralowend")),
            new KeyValuePair<float, string>(0.35f,LocalizationManager.Localize("lowend")),
            new KeyValuePair<float, string>(0.5f,LocalizationManager.Localize("midlowend")),
            new KeyValuePair<float, string>(0.7f,LocalizationManager.Localize("midrange")),
            new KeyValuePair<float, string>(0.8f,LocalizationManager.Localize("midhighend")),
            new KeyValuePair<float, string>(0.9f,LocalizationManager.Localize("highend")),
            new KeyValuePair<float, string>(0.95f,LocalizationManager.Localize("ultrahighend")),
            new KeyValuePair<float, string>(1000,LocalizationManager.Localize("flagship")),
        };
    }

    public KeyValuePair<float, string>[] qualityToText;

    public string GetQualityByRatio(float qualityRatio)
    {
        foreach (var kv in PhoneDataManager.singleton.qualityToText)
        {
            if (qualityRatio <= kv.Key)
            {
                return $"{kv.Value}";
            }
        }
        // Reached only when a ratio exceeds every bound, such as a value above 1000 or NaN.
        return qualityRatio.ToString("0.00");
    }

    public string GetQuality(float quality)
    {
        // Raw quality is turned into a ratio of maxQuality before the same band lookup.
        var qualityRatio = quality / PhoneDataManager.singleton.maxQuality;
        foreach (var kv in PhoneDataManager.singleton.qualityToText)
        {
            if (qualityRatio <= kv.Key)
            {
                return $"{kv.Value}";
            }
        }
        return qualityRatio.ToString("0.00");
    }

    public string GetQuality(PhoneData pd)
    {
        return GetQuality(pd.quality);
    }

    [Serializable]
    public class PhoneTypeData
    {
        /// <summary>
        /// One weight per score area, in the same order as the creator's three score indices.
        /// </summary>
        public float[] scoreWeight;
        public float minQuality;
        /// <summary>
        /// Requirement ids index requirementToText.
        /// </summary>
        public int[] requiredHardwares;
        public float[] requirementWeights;
        public int[] defaultKnown;
        /// <summary>
        /// Compared against the current in-game year.
        /// </summary>
        public int unlockTime;
    }

    public void Load()
    {
        // Replaces the lists that Awake built with the saved ones.
        unknownRequirements = DataSerializer.Load("unknownReq", unknownRequirements);
    }

    public void Save()
    {
        DataSerializer.Save("unknownReq", unknownRequirements);
    }

    /// <summary>
    /// The first call sets confUsed and clears confToCopy after one second. Later calls return at
    /// once, and nothing shown sets confUsed back to false.
    /// </summary>
    public async UniTask UseConf()
    {
        if (confUsed)
        {
            return;
        }
        confUsed = true;
        await UniTask.Delay(TimeSpan.FromSeconds(1));
        confToCopy = null;
    }

    #endregion
}
