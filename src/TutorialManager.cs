/*
 * Shows tutorial dialogs when the static enable flag is set. Start waits a frame, shows a chain of
 * three welcome dialogs when no money key has been saved, records that the tutorial ran, and then
 * subscribes hint handlers to game events. Three of those handlers remove themselves after showing
 * once. For one second after subscribing, _isFirstSecond makes the task, sales and chemistry
 * handlers ignore their events.
 */
using System.Collections;
using Assets.SimpleLocalization.Scripts;
using ToolBox.Serialization;
using UI;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public static bool enable;
    private bool _hasHintedMoney;
    IEnumerator Start()
    {
        if (!enable)
        {
            // When disabled, nothing gets subscribed, and OnDestroy checks the same flag before
            // unsubscribing.
            enabled = false;
            yield break;
        }
        yield return null;
        // First run is judged by whether a money key has been saved.
        var firstRun = !DataSerializer.HasKey("money");
        // Saved on every enabled start, whether or not this is a first run.
        DataSerializer.Save("hasTutorial", true);
        if (firstRun)
        {
            Dialog.singleton.Show(LocalizationManager.Localize("companyStart"),
                string.Format(LocalizationManager.Localize("congratsStart"), GameManager.singleton.companyName)
                + LocalizationManager.Localize("InputInfo"),
                LocalizationManager.Localize("ok"),
                () =>
                {
                    Dialog.singleton.Show(LocalizationManager.Localize("basicInfo"),
                        LocalizationManager.Localize("timeFansFunds") + LocalizationManager.Localize("researchPoints") + LocalizationManager.Localize("goalsInfo"),
                        LocalizationManager.Localize("ok"),
                        () =>
                        {
                            Dialog.singleton.Show(LocalizationManager.Localize("startBiz"),
                        LocalizationManager.Localize("researchClick"),
                        LocalizationManager.Localize("ok"));

                        });
                });
        }

        PhoneDataCreator.onSingletonCreated += OnPhoneFirstDeveloped;
        TaskManager.singleton.onTaskAdded += OnTaskAdded;
        SellCountCalculator.singleton.onSellingProductAdded += OnSellingProductAdded;
        // Plain assignment here and for BrokeUI.onBroke replaces any handler already set, rather
        // than adding to it.
        EmployeeChemistryManager.onGoodChemistryAppear = OnGoodChemistryAppear;
        AddResearchAttrUI.onSingletonCreated += OnResearchAttrShown;

        GameManager.singleton.onDayPassed += OnDayPassed;
        BrokeUI.onBroke = OnBroke;

        yield return new WaitForSeconds(1);
        // Ends the one-second window during which three handlers ignore events.
        _isFirstSecond = false;
    }

    private void OnDayPassed()
    {
        // Fires once per session, when money reaches 10,000,000 and neither placer 1 nor placer 2
        // is bought; _hasHintedMoney is held only in memory.
        if (!_hasHintedMoney&&GameManager.singleton.currentMoney>=10000000&&!ItemPlaceManager.singleton.itemPlacers[1].isBought&&!ItemPlaceManager.singleton.itemPlacers[2].isBought)
        {
            _hasHintedMoney = true;
            Dialog.singleton.Show(Util.Loc("hint"), Util.Loc("hasEnoughMoney"), Util.Loc("Noted"), null, null, null, true);
        }
    }

    private void OnResearchAttrShown()
    {
        Dialog.singleton.Show(Util.Loc("researchAttr"), Util.Loc("attrResearchTutorial"), Util.Loc("ok"));
    }

    private void OnDestroy()
    {
        if (enable)
        {
            PhoneDataCreator.onSingletonCreated -= OnPhoneFirstDeveloped;
            TaskManager.singleton.onTaskAdded -= OnTaskAdded;
            SellCountCalculator.singleton.onSellingProductAdded -= OnSellingProductAdded;
            EmployeeChemistryManager.onGoodChemistryAppear -= OnGoodChemistryAppear;
            AddResearchAttrUI.onSingletonCreated -= OnResearchAttrShown;
            GameManager.singleton.onDayPassed -= OnDayPassed;
            BrokeUI.onBroke -= OnBroke;
        }
    }

    void OnBroke()
    {
        // The stored startEmp value, 3 by default, fills the number in the bankruptcy text.
        var startingEmp = Util.GetInt("startEmp", 3);
        Dialog.singleton.Show(LocalizationManager.Localize("bankrupt"), 
            LocalizationManager.Localize("bankruptMsg") + string.Format(LocalizationManager.Localize("employeeSynergy"), startingEmp),
            LocalizationManager.Localize("ok"), null, null, null, true);
    }

    void OnGoodChemistryAppear()
    {
        // An early return keeps the subscription, so the hint can still show on a later event.
        if (_isFirstSecond)
            return;
        Dialog.singleton.Show(LocalizationManager.Localize("empChemistry"), 
            LocalizationManager.Localize("empChemistryMsg"),
            LocalizationManager.Localize("ok"), null, null, null, true);
        // Unsubscribing after the first showing limits this hint to once per run; the sales and
        // task handlers below do the same.
        EmployeeChemistryManager.onGoodChemistryAppear -= OnGoodChemistryAppear;
    }

    void OnSellingProductAdded(SellingProduct sellingProduct)
    {
        if (_isFirstSecond)
            return;
        Dialog.singleton.Show(LocalizationManager.Localize("sell"),
            LocalizationManager.Localize("salesVolume"),
            LocalizationManager.Localize("ok"), null, null, null, true);
        SellCountCalculator.singleton.onSellingProductAdded -= OnSellingProductAdded;
    }

    void OnTaskAdded(TaskData taskData)
    {
        if (_isFirstSecond)
            return;
        Dialog.singleton.Show(LocalizationManager.Localize("startResearch"),
            LocalizationManager.Localize("phoneResearch1"),
            LocalizationManager.Localize("ok"),
            () => 
                Dialog.singleton.Show(LocalizationManager.Localize("startResearch"),
                    LocalizationManager.Localize("clickBubble"),
                    LocalizationManager.Localize("ok"), null, null, null, true),
            null, null, true);
        TaskManager.singleton.onTaskAdded -= OnTaskAdded;
    }

    /// <summary>
    /// Never removed after firing, so this shows each time PhoneDataCreator raises
    /// onSingletonCreated.
    /// </summary>
    void OnPhoneFirstDeveloped()
    {
        Dialog.singleton.Show(LocalizationManager.Localize("researchPhone"),
            LocalizationManager.Localize("phoneResearch2"),
            LocalizationManager.Localize("ok"),
            () =>
                Dialog.singleton.Show(LocalizationManager.Localize("researchPhone"),
                    LocalizationManager.Localize("highConfigMsg"),
                    LocalizationManager.Localize("ok")));
    }

    /// <summary>
    /// Starts true and is cleared one second after Start subscribes the handlers.
    /// </summary>
    private bool _isFirstSecond = true;
}
