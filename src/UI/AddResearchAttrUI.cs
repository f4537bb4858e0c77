/*
 * Builds the attribute research panel. At startup it gathers the AttrItem lists found on the
 * configured mobileAttrs assets into a table keyed by type, and adds one tab per attribute type.
 * Each refresh then fills a pooled container with item widgets. The showTypeTab chooses the view:
 * index 0 lists items of the type picked in tabButtonManager that are available at the current
 * game time, and any other index lists ongoing researches. Day counts come from two curves owned
 * by AttrResearchManager. Show locks camera movement and OnDisable releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beans;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
public class AddResearchAttrUI : SingletonBehaviour<AddResearchAttrUI>
{
    public Color researchColor;
    public Color cancelColor;
    public GameObject noAttrText;
    public TabButtonManager tabButtonManager;
    public Transform attrsContainer;
    public Transform researchingAttrsContainer;
    public TabButtonManager showTypeTab;
    public AttrResearchItemUI uiItemPrefab;
    public ScrollRect typeScroll;
    public ScriptableObjects.MobileAttr[] mobileAttrs;
    /// <summary>
    /// Attribute items grouped by type, filled once in Awake. A type that has no items gets an
    /// empty list the first time it is browsed.
    /// </summary>
    private Dictionary<AttrType, List<AttrItem>> _allAttrs = new();
    public AnimationCurve durationMultiPer100 => AttrResearchManager.singleton.durationMultiPer100;
    public AnimationCurve empAbilityToDevelopDayCurve => AttrResearchManager.singleton.empAbilityToDevelopDayCurve;

    /// <summary>
    /// Moves the type tab strip horizontally by delta in normalized units over 0.1 s, with the
    /// vertical position set to 0. Killing running tweens first makes rapid calls restart from the
    /// current position instead of stacking.
    /// </summary>
    public void Scroll(float delta)
    {
        typeScroll.DOKill();
        typeScroll.DONormalizedPos(new Vector2(typeScroll.horizontalNormalizedPosition + delta, 0), 0.1f);
    }

    /// <summary>
    /// Opens the panel on the given view (0 lists unresearched items, any other index lists ongoing
    /// research). Refresh runs last so the list matches the selected tab.
    /// </summary>
    public void Show(int index)
    {
        CameraManager.singleton.DisableMovement();
        UIManager.singleton.Switch(gameObject, true, true);
        showTypeTab.SetSelected(index);
        Refresh();
    }

    void OnDisable()
    {
        CameraManager.singleton.EnableMovement();
    }

    protected override void Awake()
    {
        base.Awake();
        showTypeTab.onTabChanged += OnTabChanged;
        foreach (var mobileAttr in mobileAttrs)
        {
            // Reflection reads all public fields of the asset. The AttrItem lists returned by
            // Util.GetListOfType are merged by item type, so items of one type from several assets
            // share one bucket.
            var fields = mobileAttr.GetType().GetFields();
            foreach (var attrItemList in Util.GetListOfType<List<AttrItem>>(mobileAttr, fields))
            foreach (var item in attrItemList)
            {
                if (!_allAttrs.ContainsKey(item.type)) _allAttrs[item.type] = new List<AttrItem>();
                _allAttrs[item.type].Add(item);
            }
        }

        // Tab i uses the translated name and picture at index i, and its index is later cast
        // straight to AttrType. Because of this, attrNamesByType and attrPics must stay aligned
        // with the enum order.
        for (int i = 0; i < TranslationManager.attrNamesByType.Length; i++)
        {
            var item = TranslationManager.attrNamesByType[i];
            tabButtonManager.AddTab(item, GameTextureManager.singleton.attrPics[i]);
        }

        tabButtonManager.onTabChanged += OnAttrTypeChanged;
    }

    private void OnTabChanged(int index)
    {
        Refresh();
    }

    #region 刷新

    private void OnDestroy()
    {
    }

    public void Refresh()
    {
        // Index 0 is the browse view. Every other index shows ongoing researches.
        if (showTypeTab.selectedIndex == 0)
            ShowUnResearchedAttrs();
        else
            ShowResearchedAttrs();
    }

    private void ShowUnResearchedAttrs()
    {
        var type = (AttrType)tabButtonManager.selectedIndex;
        if (!_allAttrs.ContainsKey(type))
            _allAttrs.Add(type, new List<AttrItem>());
        var attrItems = _allAttrs[type];
        var index = 0;
        // Sums ability times boost over hired employees. With no hires the sum is 0 and the curve
        // is evaluated at 0.
        var totalEmpProductivity =
            EmployeeManager.singleton.hiredEmployees
                .Sum(emp => emp.employeeData.ability * emp.boostMultiplier);
        foreach (var attr in attrItems)
        {
            // A zero date means unbounded: startTime 0 becomes MinValue (already started) and
            // endTime 0 becomes MaxValue (never ends).
            var startTime = attr.startTime == 0 ? DateTime.MinValue : Util.ParseIntDate(attr.startTime);
            var endTime = attr.endTime == 0 ? DateTime.MaxValue : Util.ParseIntDate(attr.endTime);
            var researchingData = AttrResearchManager.singleton.IsResearchingAttr(attr);
            // Items not yet released are skipped unless they are researched or under research, so
            // existing progress stays visible. Items past their end date are skipped in every
            // case, as are items without a positive price.
            if (!AttrResearchManager.singleton.IsResearched(attr) && researchingData == null &&
                startTime > GameManager.singleton.currentTime)
                continue;
            if (endTime < GameManager.singleton.currentTime) continue;
            if (attr.price <= 0) continue;
            // Estimated days are the team productivity curve times a multiplier read at
            // decayedPrice/100, truncated to int. For example, a curve value of 20 and a
            // multiplier of 1.5 give 30 days.
            var day =
                (int)(empAbilityToDevelopDayCurve.Evaluate(totalEmpProductivity) *
                      durationMultiPer100.Evaluate(attr.decayedPrice / 100f));
            // Children are reused by position and instantiated only when the pool is too short.
            // For this to work, index counts shown items only.
            var uiItem = attrsContainer.childCount <= index
                ? Instantiate(uiItemPrefab, attrsContainer)
                : attrsContainer.GetChild(index).GetComponent<AttrResearchItemUI>();
            uiItem.gameObject.SetActive(true);
            var status = ResearchStatus.UnResearched;
            // Researched items show 0 days, and ongoing ones show the remaining totalDays - days
            // instead of the estimate.
            if (AttrResearchManager.singleton.IsResearched(attr))
            {
                status = ResearchStatus.Researched;
                day = 0;
            }
            else if (researchingData != null)
            {
                status = ResearchStatus.Researching;
                day = researchingData.totalDays - researchingData.days;
            }

            uiItem.Init(attr, day, this, status);

            index++;
        }

        // Hides pooled children left over from a longer previous list. The empty text shows when
        // nothing was listed.
        for (var i = index; i < attrsContainer.childCount; i++) attrsContainer.GetChild(i).gameObject.SetActive(false);
        noAttrText.SetActive(index <= 0);
    }

    /// <summary>
    /// Lists each ongoing research in manager order with its remaining days. Children of the second
    /// container are reused by index, the same way as in the browse view.
    /// </summary>
    private void ShowResearchedAttrs()
    {
        for (int i = 0; i < AttrResearchManager.singleton.onGoingResearches.Count; i++)
        {
            var researchData = AttrResearchManager.singleton.onGoingResearches[i];
            var uiItem = researchingAttrsContainer.childCount <= i
                ? Instantiate(uiItemPrefab, researchingAttrsContainer)
                : researchingAttrsContainer.GetChild(i).GetComponent<AttrResearchItemUI>();
            uiItem.gameObject.SetActive(true);

            uiItem.Init(researchData.attrToResearch, researchData.totalDays - researchData.days, this,
                ResearchStatus.Researching);
        }

        for (var i = AttrResearchManager.singleton.onGoingResearches.Count; i < researchingAttrsContainer.childCount;
             i++)
            researchingAttrsContainer.GetChild(i).gameObject.SetActive(false);
        noAttrText.SetActive(AttrResearchManager.singleton.onGoingResearches.Count <= 0);
    }

    /// <summary>
    /// A type change rebuilds the current view, though the ongoing-research view does not filter by
    /// type.
    /// </summary>
    void OnAttrTypeChanged(int index)
    {
        Refresh();
    }

    #endregion
}
}
