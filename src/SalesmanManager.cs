/*
 * Runs a shop whose offers restock every shuffleDays days. OnDayPassed counts down and restocks
 * through the award selection UI at zero, and BuyShuffle spends a refresh token to restock early
 * and restart the countdown. Save stores the countdown, the offered item ids and custom data, and
 * which slots were bought, read as inactive child objects. Load restores them, or restocks if the
 * saved list is missing or its count differs. Offers tied to a fired employee are refreshed in the
 * UI.
 */
using System.Collections.Generic;
using System.Linq;
using Beans;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class SalesmanManager : SingletonBehaviour<SalesmanManager>
{
    public TMPro.TextMeshProUGUI remainingText;
    public AwardSelectionUI awardSelectionUI;

    public AnimationCurve shuffleMultiplierByPrice;

    public TMPro.TextMeshProUGUI buyShuffleText;
    public Button buyShuffleButton;

    public int shuffleDays = 180;

    private int _remainingDays;

    public void Save()
    {
        DataSerializer.Save("remainingDays", _remainingDays);

        DataSerializer.Save("selling",
            awardSelectionUI.awardItems.Select(x => x.id).ToList());
        DataSerializer.Save("awardData",
            awardSelectionUI.awardItems.Select(x => x.customData).ToList());

        // One flag per offered slot; a hidden child means bought, and the loop needs the container
        // to have no more children than awardCnt.
        bool[] bought = new bool[awardSelectionUI.awardCnt];

        for (int i = 0; i < awardSelectionUI.container.childCount; i++)
        {
            bought[i] = !awardSelectionUI.container.GetChild(i).gameObject.activeSelf;
        }

        DataSerializer.Save("bought", bought);
    }

    public void Load()
    {
        _remainingDays = DataSerializer.Load("remainingDays", shuffleDays);
        remainingText.text = Util.Loc("daysToRefresh", _remainingDays);
        var awardItems = DataSerializer.Load<List<int>>("selling", null);
        if (awardItems == null || awardItems.Count != awardSelectionUI.awardCnt)
        {
            awardSelectionUI.ShowAwards(true);
            return;
        }

        awardSelectionUI.SetAwards(awardItems,
            DataSerializer.Load("awardData", new List<int>(awardSelectionUI.awardCnt)));
        var bought = DataSerializer.Load("bought", new bool[awardSelectionUI.awardCnt]);
        for (int i = 0; i < awardSelectionUI.container.childCount; i++)
        {
            awardSelectionUI.container.GetChild(i).gameObject.SetActive(!bought[i]);
        }
    }

    public void BuyShuffle()
    {
        // With no tokens nothing happens; after spending one, the button is enabled only if tokens
        // remain.
        if (GameManager.singleton.refreshTokens <= 0)
            return;
        awardSelectionUI.ShowAwards(true);
        GameManager.singleton.refreshTokens--;
        _remainingDays = shuffleDays;
        remainingText.text = Util.Loc("daysToRefresh", _remainingDays);
        buyShuffleButton.interactable = GameManager.singleton.refreshTokens > 0;
    }

    private void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
        EmployeeManager.singleton.onEmployeeFired += OnEmployeeFired;
    }

    private void OnEmployeeFired(EmployeeData employeeData)
    {
        for (int i = 0; i < awardSelectionUI.awardItems.Count; i++)
        {
            AwardItem item = awardSelectionUI.awardItems[i];
            // For UpdateEmployee offers customData holds the employee id, so only offers for the
            // fired employee are refreshed.
            if (item.awardType == AwardItem.AwardType.UpdateEmployee && item.customData == employeeData.id)
            {
                // update ui
                awardSelectionUI.GetItemUI(i).Refresh();
            }
        }
    }

    public void Init()
    {
        _remainingDays = shuffleDays;
        remainingText.text = Util.Loc("daysToRefresh", _remainingDays);
        // first sale refresh
        awardSelectionUI.ShowAwards(true);
        buyShuffleButton.interactable = GameManager.singleton.refreshTokens > 0;
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
        EmployeeManager.singleton.onEmployeeFired -= OnEmployeeFired;
    }

    private void OnDayPassed()
    {
        // Pre-decrement means that with shuffleDays 180 the restock happens on the 180th day
        // passed, and the counter resets to 180 before the text updates.
        if (--_remainingDays <= 0)
        {
            _remainingDays = shuffleDays;
            awardSelectionUI.ShowAwards(true);
            MessageUI.singleton.ShowMessage(Util.Loc("shopRefreshed"), 5f);
        }

        buyShuffleButton.interactable = GameManager.singleton.refreshTokens > 0;

        remainingText.text = Util.Loc("daysToRefresh", _remainingDays);
    }
}
