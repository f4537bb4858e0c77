/*
 * Runs the queue of attribute researches and records which attributes are finished. Only the head
 * of onGoingResearches advances, by one day for each day passed. A HUD widget shows its progress,
 * hint and queue length, and scales in or out as the queue fills or empties. When the head reaches
 * its total days, it is recorded in the researched set, announced together with the next queued
 * item, and removed. Researched attributes are keyed by the attribute type number followed by its
 * value. Both the set and the queue are saved and loaded through DataSerializer.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using Beans;
using DG.Tweening;
using TMPro;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class AttrResearchManager : SingletonBehaviour<AttrResearchManager>
{
    public AnimationCurve durationMultiPer100;
    public AnimationCurve empAbilityToDevelopDayCurve;
    public AnimationCurve researchPriceByAttrPrice;
    public float priceMultiPerYear = 1.5f;
    public HoverHintUI progressHint;
    public Image progress;
    public TextMeshProUGUI researchCntText;
    public Transform progressTransform;

    public string[] defaultAttrs;
    private HashSet<string> _researchedAttrs = new();

    public List<AttrResearchData> onGoingResearches = new();
    /// <summary>
    /// The head of the list is the only research in progress; the rest wait in order.
    /// </summary>
    public AttrResearchData onGoingResearch => onGoingResearches.Count > 0 ? onGoingResearches[0] : null;
    public bool isResearching => onGoingResearch != null;

    /// <summary>
    /// Matches by type and value, not by reference, and returns the first queued match or null.
    /// </summary>
    public AttrResearchData IsResearchingAttr(AttrItem attrItem)
    {
        foreach (var researchItem in onGoingResearches)
        {
            if (researchItem.attrToResearch.type == attrItem.type && researchItem.attrToResearch.val == attrItem.val)
            {
                return researchItem;
            }
        }
        return null;
    }
    public void AddResearchItem(AttrItem attrItem, int days)
    {
        onGoingResearches.Add(new AttrResearchData()
        {
            attrToResearch = attrItem,
            days = 0,
            totalDays = days
        });
        // Only the first queued item restarts the widget, with a pop-in from 0.8 scale and an
        // empty fill; later additions just wait.
        if (onGoingResearches.Count == 1)
        {
            progressTransform.localScale = Vector3.one * 0.8f;
            progressTransform.DOKill();
            progressTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
            progress.fillAmount = 0;
        }
    }
    
    public bool IsResearched(AttrItem attrItem)
    {
        // The cheat flag makes every attribute count as researched.
        if (CheatController.singleton.unlockResearch)
        {
            return true;
        }
        return _researchedAttrs.Contains($"{(int)attrItem.type}{attrItem.val}");
    }

    protected override void Awake()
    {
        base.Awake();
        // The array index is used as the attribute type number, so defaultAttrs must be ordered by
        // type; e.g. index 2 with value 5 yields key "25".
        for (var i = 0; i < defaultAttrs.Length; i++)
        {
            _researchedAttrs.Add($"{i}{defaultAttrs[i]}");
        }
    }

    public void Load()
    {
        _researchedAttrs = DataSerializer.Load("researchedAttrs", _researchedAttrs);
        onGoingResearches = DataSerializer.Load("onGoingResearch", onGoingResearches);
        if (isResearching) onGoingResearch.days--; // OnDayPassed below only refreshes the HUD: loading is no new day
        OnDayPassed();
    }

    public void Save()
    {
        DataSerializer.Save("researchedAttrs", _researchedAttrs);
        DataSerializer.Save("onGoingResearch", onGoingResearches);
    }

    void Start()
    {
        // Calling it once right away syncs the widget, and also advances the head research by one
        // day if one is queued.
        GameManager.singleton.onDayPassed += OnDayPassed;
        OnDayPassed();
    }

    private void OnDayPassed()
    {
        if (isResearching)
        {
            onGoingResearch.days++;
            // A research queued with totalDays 5 finishes on the fifth day it advances.
            if (onGoingResearch.days >= onGoingResearch.totalDays)
            {
                progress.fillAmount = 1;
                FinishResearch();
                return;
            }
            else
            {
                progress.DOFillAmount((float)onGoingResearch.days / onGoingResearch.totalDays, 0.1f).SetEase(Ease.OutCirc);
                progressHint.hint = string.Format(LocalizationManager.Localize("researchingInfo"),
                    TranslationManager.attrNamesByType[(int)onGoingResearch.attrToResearch.type],
                    onGoingResearch.attrToResearch.name,
                    (float)onGoingResearch.days / onGoingResearch.totalDays);
                researchCntText.text = onGoingResearches.Count.ToString();
            }
        }

        // Brings the widget back if it was shrunk to zero while research is queued, and hides it
        // once the queue is empty.
        if (isResearching && progressTransform.localScale.x <= 0)
        {
            progressTransform.localScale = Vector3.one * 0.8f;
            progressTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
        }
        if (!isResearching && progressTransform.localScale.x >= 1)
        {
            progressTransform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutSine);
        }
    }

    private void FinishResearch()
    {
        var additionalHint = "";
        // The completion message mentions the next queued item, which starts advancing on the
        // following day passed.
        if (onGoingResearches.Count > 1)
        {
            additionalHint = Util.Loc("aboutToResearch",
                TranslationManager.attrNamesByType[(int)onGoingResearches[1].attrToResearch.type],
                onGoingResearches[1].attrToResearch.name);
        }
        Dialog.singleton.Show(LocalizationManager.Localize("researchAttr"),
            Util.Loc("researchComplete", 
                TranslationManager.attrNamesByType[(int)onGoingResearch.attrToResearch.type],
                onGoingResearch.attrToResearch.name) + additionalHint,
            LocalizationManager.Localize("ok"));
        _researchedAttrs.Add($"{(int)onGoingResearch.attrToResearch.type}{onGoingResearch.attrToResearch.val}");
        
        // Removing the head makes the next item current, and that item keeps its own day count
        // from when it was queued.
        onGoingResearches.RemoveAt(0);
        if (onGoingResearches.Count <= 0)
        {
            // DOKill(false) stops running tweens without completing them, so the shrink starts
            // from the current scale.
            progressTransform.DOKill(false);
            progressTransform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutSine);
        }
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }
    
    public void CancelResearchItem(AttrItem attrItem)
    {
        for (var i = 0; i < onGoingResearches.Count; i++)
        {
            var researchItem = onGoingResearches[i];
            // Only the first match is removed; cancelling the head lets the next item continue
            // from its own saved days.
            if (researchItem.attrToResearch.type == attrItem.type && researchItem.attrToResearch.val == attrItem.val)
            {
                onGoingResearches.RemoveAt(i);
                return;
            }
        }
    }

    public void CancelResearchItem(int index)
    {
        // List.RemoveAt throws for an index outside the queue.
        onGoingResearches.RemoveAt(index);
    }

    [System.Serializable]
    public class AttrResearchData
    {
        public AttrItem attrToResearch;
        public int days;
        public int totalDays;
    }
}
