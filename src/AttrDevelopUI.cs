/*
 * Drives the panel for funding a new phone-hardware development task. TryShow opens it only while
 * no task is running and nothing is on sale. Enabling the panel pauses the game and locks hotkeys
 * and camera, and disabling undoes all three. The dropdown lists attribute types in attrInfos
 * order, so its value indexes attrInfos directly. Changing the selection reprices the task from
 * the type's importance weight and re-estimates quality from the hired staff. TryCreateTask
 * charges the price, queues the task and closes the panel.
 */
using System.Collections.Generic;
using TMPro;
using ToolBox.Serialization.OdinSerializer.Utilities;
using UnityEngine;

public class AttrDevelopUI : MonoBehaviour
{
    public TMP_Dropdown dropdown;
    public TextMeshProUGUI buttonText;
    public TMP_InputField nameInput;
    public TextMeshProUGUI expectedQualityText;

    public AnimationCurve developPriceByImportance;
    private List<string> _options = new ();
    private int _price;

    private PhoneAttrDevelopManager.AttrDevelopInfo[] attrInfos => PhoneAttrDevelopManager.singleton.attrInfos;

    public void TryShow()
    {
        // Any running task or any product on sale blocks the panel, and a toast explains why.
        if (TaskManager.singleton.onGoingTasks.Count > 0
            || SellCountCalculator.singleton.sellingProducts.Count > 0)
        {
            UI.Toast.instance.Show(
                Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("cannotDevelopHardwareWhileDevelopingOrSellingPhone"),
                3.0f);
            return;
        }
        gameObject.SetActive(true);
        UI.UIManager.singleton.ClearShowing(true);
    }

    private void OnEnable()
    {
        UI.UIManager.singleton.ToggleHotkey(false);
        CameraManager.singleton.DisableMovement();
        GameManager.singleton.PauseGame();
        RefreshExpectedQuality();
    }

    private void RefreshExpectedQuality()
    {
        var days = TaskManager.singleton.attrTaskDuration;
        var score = 0;
        foreach (var emp in EmployeeManager.singleton.hiredEmployees)
        {
            // Each employee adds days × ability factor × boost × mean of its work-duration range,
            // rounded; e.g. 10 days, range 4–8 (mean 6), curve value 3 (factor 1.5) and boost 1
            // give 90.
            var avgWorkDuration = (emp.workDurationRange.x + emp.workDurationRange.y) / 2;
            // Half the curve value, floored at 1, so the factor is never below 1.
            var abilityMulti = Mathf.Max(1, emp.abilityToWorkSpdCurve.Evaluate(emp.employeeData.ability) / 2);
            var boostMulti = emp.boostMultiplier;
            var empScore = days * (abilityMulti * boostMulti * avgWorkDuration);
            score += Mathf.RoundToInt(empScore);
        }

        var quality = PhoneAttrDevelopManager.singleton.GetExpectedQualityByScore(attrInfos[dropdown.value].attrType, score);
        // The expected quality is treated as a percentage and divided by 100 to give the ratio
        // that picks the quality label.
        expectedQualityText.text = Util.Loc("expectedQuality", PhoneDataManager.singleton.GetQualityByRatio(quality / 100f),
            TranslationManager.attrNamesByType[(int)attrInfos[dropdown.value].attrType]);
    }

    private void OnDisable()
    {
        UI.UIManager.singleton.ToggleHotkey(true);
        CameraManager.singleton.EnableMovement();
        GameManager.singleton.ResumeGame();
    }

    void Start()
    {
        foreach (var info in PhoneAttrDevelopManager.singleton.attrInfos)
        {
            _options.Add(TranslationManager.attrNamesByType[(int)info.attrType]);
        }
        dropdown.AddOptions(_options);
        RefreshPrice();
    }

    public void RefreshPrice()
    {
        var type = attrInfos[dropdown.value].attrType;
        // The type's importance weight goes through the curve and the result is truncated to a
        // whole amount.
        _price = (int)developPriceByImportance.Evaluate(PhoneDataManager.singleton.attrImportanceDic[type].weight);
        buttonText.text = Util.Loc("startDevelopmentFunding", _price);
        RefreshExpectedQuality();
    }

    public void TryCreateTask()
    {
        // The price must be strictly below current money; equal money is refused.
        if (_price >= GameManager.singleton.currentMoney)
        {
            UI.Toast.instance.Show(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("insufficientDevelopmentFunds"), 3.0f);
            return;
        }
        if (nameInput.text.IsNullOrWhitespace())
        {
            UI.Toast.instance.Show(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("enterHardwareName"), 3.0f);
            return;
        }
        GameManager.singleton.currentMoney -= _price;
        var data = new AttrDevelopData()
        {
            attrTypeToDevelop = attrInfos[dropdown.value].attrType,
            developScore = 0,
            name = nameInput.text
        };
        TaskManager.singleton.AddTask(data);
        // Hiding the panel fires OnDisable, which resumes the game.
        gameObject.SetActive(false);
    }
}
