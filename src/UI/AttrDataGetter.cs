/*
 * Creates one dropdown selector per AttrItem list that reflection finds on the MobileAttr asset.
 * Each selector is labeled with the translated name of its first item's type. Init must run before
 * Refresh, which just re-runs each selector's own Refresh.
 */
using System.Collections.Generic;
using Beans;
using Cysharp.Threading.Tasks;
using ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using System.Reflection;
using UnityEngine.Events;

namespace UI
{
/// <summary>
/// 在部件设计界面里，通过多个上拉菜单收集显性属性值
/// 同时负责创建收集来的信息对应的UI
/// </summary>
public class AttrDataGetter : MonoBehaviour
{
    /// <summary>
    /// Selectors in the same order as the lists they were built from.
    /// </summary>
    private List<AttrSelector> _attrSelectors = new List<AttrSelector>();

    [SerializeField] private MobileAttr data;
    [SerializeField] private GameObject dropDownPrefab;
    [SerializeField] private GameObject sliderPrefab;

    private FieldInfo[] fields;
    private List<List<AttrItem>> attrItemLists;

    public void Init()
    {
        fields = data.GetType().GetFields();
        FillDropdownAttrItems();
    }
    
    void FillDropdownAttrItems()
    {
        // Lists come back in field order, so the selectors appear in that order under this
        // transform.
        attrItemLists = Util.GetListOfType<List<AttrItem>>(data, fields);
        for (var i = 0; i < attrItemLists.Count; i++)
        {
            var go = Instantiate(dropDownPrefab, transform);
            var attrSelector = go.GetComponent<AttrSelector>();
            _attrSelectors.Add(attrSelector);
            // The label uses the first item's type, so every list must be non-empty.
            attrSelector.Init(attrItemLists[i], TranslationManager.attrNamesByType[(int)attrItemLists[i][0].type]);
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < _attrSelectors.Count; i++)
        {
            _attrSelectors[i].Refresh();
        }
    }
}
}
