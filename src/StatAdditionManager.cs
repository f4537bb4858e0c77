/*
 * Keeps one multiplier per stat in a static table, where 1 means no change. Init sets it up from
 * saved settings, StatAddition components add and remove deltas, and other code reads the result
 * through GetAddition.
 */
using System.Collections.Generic;

/// <summary>用于 StatAddition 的管理类
/// StatAddition 用于改变一个属性，而
/// StatAdditionManager 用于保存这些改变
/// 并提供获取和储存改变属性的方法
/// </summary>
public static class StatAdditionManager
{
    // 所有可能的改变
    private static readonly Dictionary<StatAddition.Stat, float> _addedStats =
        new Dictionary<StatAddition.Stat, float>();

    // 初始化，设置初始值
    public static void Init()
    {
        // Clearing first keeps a second Init from stacking on old values.
        _addedStats.Clear();

        // A stored percent becomes a delta from 1, e.g. 150 → 0.5, so the multiplier becomes 1.5.
        var salesIncrease = Util.GetInt("salesIncrease", 100) / 100f - 1f;
        AddStat(StatAddition.Stat.Sales, salesIncrease);

        var luckBuff = Util.GetInt("luckBuff", 100) / 100f - 1f;
        AddStat(StatAddition.Stat.Luck, luckBuff);
    }

    /// <summary>增加某种属性的改变
    /// </summary>
    /// <param name="stat">属性改变</param>
    /// <param name="amount">改变的量</param>
    public static void AddStat(StatAddition.Stat stat, float amount)
    {
        // Seeds a missing stat with 1 so the delta adds to a neutral base, e.g. 1 + 0.2 = 1.2.
        _addedStats.TryAdd(stat, 1f);
        _addedStats[stat] += amount;
    }

    /// <summary>将某种属性的改变设置为特定值
    /// </summary>
    /// <param name="stat">改变的属性</param>
    /// <param name="amount">改变的值</param>
    public static void SetStat(StatAddition.Stat stat, float amount)
    {
        _addedStats.TryAdd(stat, 1f);
        _addedStats[stat] = amount;
    }

    /// <summary>获得某种属性的改变值
    /// </summary>
    /// <param name="stat">属性的名称</param>
    /// <returns>属性的改变值</returns>
    public static float GetAddition(StatAddition.Stat stat)
    {
        // A stat never set reads as 1, the neutral multiplier.
        return _addedStats.GetValueOrDefault(stat, 1f);
    }
}
