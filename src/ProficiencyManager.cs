/*
 * Keeps a proficiency level for each of eight phone types and turns gallery additions into
 * experience. When a phone enters the gallery, its experience comes from the type-match and rating
 * curves. That experience is added to its type's level and carried over through as many level-ups
 * as it covers, and onExpAdded reports the old and new state. Start builds fresh level-1 entries,
 * so Load keeps its data only if it runs after Start.
 */
using System;
using ToolBox.Serialization;
using UnityEngine;

public class ProficiencyManager : SingletonBehaviour<ProficiencyManager>
{
    public AnimationCurve expAdditionByTypeMatchRatio;
    public AnimationCurve expAdditionRatioByRateScore;

    public int statAdditionPerLevel = 15;

    public int expNeededForLevel1 = 10;
    public float perLevelMultiply = 1.3f;

    [Serializable]
    public class Level
    {
        public int level;
        public int targetExp;
        public int currentExp;

        public float progress => (float)currentExp / targetExp;
    }

    private Level[] _levels;

    public delegate void ExpAdded(PhoneData phoneData, int oldLevel, float oldProgress, Level level, int amount);

    public ExpAdded onExpAdded;

    public int GetTargetAmountByLevel(int level)
    {
        // Closed form: level 3 needs (int)(10 × 1.3²) = 16.
        return (int)(expNeededForLevel1 * MathF.Pow(perLevelMultiply, level - 1));
    }

    public Level[] levels => _levels;

    public int GetLevel(PhoneType phoneType)
    {
        return _levels[(int)phoneType].level;
    }

    public int GetAddition(PhoneData phoneData)
    {
        // The bonus grows by statAdditionPerLevel for each level above 1, so level 3 with 15 per
        // level gives 30.
        return statAdditionPerLevel * (_levels[(int)phoneData.phoneType].level - 1);
    }

    private void Start()
    {
        _levels = new Level[8];
        for (int i = 0; i < _levels.Length; i++)
        {
            _levels[i] = new Level() { level = 1, targetExp = expNeededForLevel1};
        }
        PhoneGalleryManager.singleton.onAddedToGallery += OnAddedToGallery;
    }

    public void Save()
    {
        DataSerializer.Save("proficiencyLevels", _levels);
    }

    public void Load()
    {
        _levels = DataSerializer.Load("proficiencyLevels", _levels);
    }

    private void OnDestroy()
    {
        PhoneGalleryManager.singleton.onAddedToGallery -= OnAddedToGallery;
    }

    private void OnAddedToGallery(PhoneData phoneData)
    {
        var expAddition = (int)expAdditionByTypeMatchRatio.Evaluate(phoneData.GetPhoneTypeMatchRatio());
        // The rate curve is read at averageRate / 100, not at the raw average.
        expAddition = Mathf.RoundToInt(expAddition * expAdditionRatioByRateScore.Evaluate(phoneData.averageRate / 100f));
        AddExp(phoneData, expAddition);
    }

    private void AddExp(PhoneData phoneData, int addition)
    {
        var level = _levels[(int)phoneData.phoneType];
        var oldLevel = level.level;
        var oldProgress = level.progress;
        level.currentExp += addition;
        while (level.currentExp >= level.targetExp)
        {
            level.currentExp -= level.targetExp;
            // Each level-up truncates the grown target, so starting from 10 the targets run 13,
            // 16, 20.
            level.targetExp = (int)(level.targetExp * perLevelMultiply);
            level.level++;
        }
        
        onExpAdded?.Invoke(phoneData, oldLevel, oldProgress, level, addition);
    }

}
