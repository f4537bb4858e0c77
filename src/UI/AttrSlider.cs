/*
 * A labeled slider whose range spans the first and last time keys of the first RangeAttr's curve,
 * starting at the midpoint. Its value text shows an integer or two decimals, depending on
 * wholeNumbers. OnSlided and Start report the value through onSlided.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beans;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
/// <summary>
/// 一个滑动条，其变化会跟新attr列表中的对应信息
/// </summary>
public class AttrSlider : MonoBehaviour
{
    [SerializeField] public Slider slider;
    [SerializeField] private TextMeshProUGUI label;
    [SerializeField] private TextMeshProUGUI valueText;
    private List<RangeAttr> attrItems;

    public Action<float> onSlided;

    /// <summary>
    /// 初始化函数，需要传入attrItem列表（例如{"audi-low","audi-mid","audi-high"}）
    /// 和默认显示文字（主程序代码包含的词组）
    /// </summary>
    /// <param name="rangeItems">所有会更新的属性列表（它们结合比例将会得到最终输出值）</param>
    /// <param name="labelTxt">本UI的显示文字</param>
    public void Init(List<RangeAttr> rangeItems, string labelTxt)
    {
        attrItems = rangeItems;
        // Keys at 0 and 10, for example, give a range of 0–10 and a start of 5. The list must be
        // non-empty and the curve must have a key.
        var keys = rangeItems[0].range.keys;
        slider.minValue = keys[0].time;
        slider.maxValue = keys[keys.Length - 1].time;
        slider.value = (slider.minValue + slider.maxValue) / 2f;
        label.text = labelTxt;
        RefreshText();
    }

    public void OnSlided()
    {
        RefreshText();
        onSlided?.Invoke(slider.value);
    }

    void OnEnable()
    {
        RefreshText();
    }

    /// <summary>
    /// Waiting one frame before the first report gives other components a chance to set up and
    /// subscribe to onSlided.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        RefreshText();
        onSlided?.Invoke(slider.value);
    }

    private void RefreshText()
    {
        // Whole-number sliders show 3, others show 3.00.
        if (slider.wholeNumbers)
            valueText.text = slider.value.ToString("0");
        else
            valueText.text = slider.value.ToString("0.00");
    }
}
}
