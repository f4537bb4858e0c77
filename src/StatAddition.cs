/*
 * Adds its amount to a stat while the object is active and takes it away when the object is
 * disabled, so toggling it leaves the net change at zero.
 */
using UnityEngine;

/// <summary>用于改变一个属性
/// （具体可改变的属性见 Stat）
/// 
/// 当此对象激活时，增加属性
/// 当此对象取消激活时，减少属性
/// </summary>
public class StatAddition : MonoBehaviour
{
    /// <summary>可改变的属性的种类</summary>
    public enum Stat
    {
        Fan,
        Sales,
        Luck
    }

    /// <summary>要改变的属性名</summary>
    public Stat statToAdd;
    /// <summary>改变的量，此数值将被直接相加添加到对应属性上</summary>
    public float amount;

    private void OnEnable()
    {
        StatAdditionManager.AddStat(statToAdd, amount);
    }

    private void OnDisable()
    {
        // Subtracts exactly what OnEnable added.
        StatAdditionManager.AddStat(statToAdd, -amount);
    }
}
