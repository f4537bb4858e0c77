/*
 * Runs the phone-design screen. Enabling the object turns the scene into a lit design lab,
 * rebuilds the phone data from every AttrSelector child, and keeps the cost, weight, quality and
 * score-bar readouts in step as selectors, the type dropdown or the price field change. Estimated
 * scores for three areas come from hired employees and are compared with targets taken from the
 * expected score and the phone type's weights. CreateTask runs a chain of checks; some open a
 * confirm dialog that calls BeginRD, which charges the research cost and hands a new PhoneData
 * built from the current one to TaskManager. OnDisable undoes the lighting, camera and HUD changes
 * made by OnEnable and Refresh.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Beans;
using DG.Tweening;
using ToolBox;
using UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ToolBox.Serialization.OdinSerializer.Utilities;

public class PhoneDataCreator : SingletonBehaviour<PhoneDataCreator>
{
    /// <summary>
    /// Reused across sessions: Init clears it on every refresh, and BeginRD hands TaskManager a new
    /// PhoneData built from it rather than this instance.
    /// </summary>
    public PhoneData phoneData = new PhoneData();
    public Light mainLight;
    public GameObject lab;
    public TextMeshProUGUI buttonText;
    /// <summary>
    /// Maps the phone's cost to its research price. The same value is shown on the start button and
    /// charged in BeginRD.
    /// </summary>
    public AnimationCurve researchPriceByCost;
    public PhoneAnimationController phoneAnimationController;
    public TMP_Dropdown sloganDropdown;
    public System.Action<AttrItem> onAttrValueChanged;
    public GameObject customizeUI;
    public TMP_Dropdown phoneTypeDropdown;
    /// <summary>
    /// Number of localized keys slogan1 to sloganN added after the "none" entry.
    /// </summary>
    public int sloganCnt = 8;
    public TextMeshProUGUI levelText,
                           typeHintText;
    public TMP_InputField nameInput,
                          priceInput;
    public TextMeshProUGUI profitText,
                           costText,
                           weightText,
                           batteryText,
                           thicknessText,
                           qualityText,
                           difficultyText,
                           minQualityText;

    /// <summary>
    /// Index 0 is filled by hardware engineers, 1 by software engineers and 2 by designers; product
    /// managers add to all three. _targetScores uses the same indices.
    /// </summary>
    private int[] _estimatedScores = new int[3];
    private int[] _targetScores = new int[3];

    public System.Action onRefreshed;

    protected override void Awake()
    {
        base.Awake();
        var slogans = new List<string>();
        // "none" goes first, so option i is slogan{i} and index 0 means no slogan, which
        // CreateTask asks the player to confirm.
        slogans.Add(LocalizationManager.Localize("none"));
        for (int i = 1; i <= sloganCnt; i++)
        {
            slogans.Add(LocalizationManager.Localize(string.Format("slogan{0}", i)));
        }
        sloganDropdown.AddOptions(slogans);
        sloganDropdown.onValueChanged.AddListener(ChangeSlogan);
        phoneTypeDropdown.onValueChanged.AddListener(ChangePhoneType);
    }

    private void OnDestroy()
    {
        sloganDropdown.onValueChanged.RemoveListener(ChangeSlogan);
        phoneTypeDropdown.onValueChanged.RemoveListener(ChangePhoneType);
    }

    private void ChangePhoneType(int phoneType)
    {
        // The dropdown index is cast straight to PhoneType, so option order must match the enum
        // order. Estimates depend on the type through the specialty boost, so they are recomputed
        // before the UI.
        phoneData.phoneType = (PhoneType)phoneType;
        CalculateEstimatedScores();
        UpdateUI();
    }

    private void ChangeSlogan(int slogan)
    {
        phoneData.sloganIndex = slogan;
    }

    // Gets the importance weight for a given attribute type.
    public float GetAttrImportance(AttrItem attrItem)
    {
        // Attribute types with no weight entry count as 0 instead of throwing.
        if (!PhoneDataManager.singleton.attrImportanceDic.ContainsKey(attrItem.type))
        {
            return 0;
        }
        return PhoneDataManager.singleton.attrImportanceDic[attrItem.type].weight;
    }

    private Toggle[] _phoneTypeToggles;

    private void Update()
    {
        // While the dropdown has exactly three children, the cached toggles are dropped so they
        // are fetched again once the list is next built.
        if (phoneTypeDropdown.transform.childCount == 3)
        {
            _phoneTypeToggles = null;
        }
        if (_phoneTypeToggles == null && phoneTypeDropdown.transform.childCount != 3)//dropdown实际上在点击后才创建子结点，所以需要持续检测
        {
            _phoneTypeToggles = phoneTypeDropdown.transform.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < _phoneTypeToggles.Length; i++)
            {
                var toggle = _phoneTypeToggles[i];
                // Toggle i is checked against phoneTypeData[i], so toggle order must match the
                // data order. A type with unlockTime 2010 is locked in 2009 and usable from 2010.
                var unlocked = GameManager.singleton.currentTime.Year >=
                    PhoneDataManager.singleton.phoneTypeData[i].unlockTime;
                if (unlocked!=toggle.interactable)
                {
                    toggle.interactable = unlocked;
                }
                // The fourth child of each toggle is shown only while its type is locked.
                toggle.transform.GetChild(3).gameObject.SetActive(!unlocked);
            }
        }
    }

    public void OnCreateButtonClicked()
    {
        // Ongoing tasks and products on sale share one limit: for example, 2 tasks plus 1 selling
        // product blocks a new design.
        if (TaskManager.singleton.onGoingTasks.Count + SellCountCalculator.singleton.sellingProducts.Count >= 3)
        {
            Toast.instance.Show(LocalizationManager.Localize("maxThreePhones"), 3);
            return;
        }
        foreach (var t in TaskManager.singleton.onGoingTasks)
        {
            if (t.taskType == TaskType.AttrDevelop)
            {
                Toast.instance.Show(LocalizationManager.Localize("noDevelopWhileHardware"), 3);
                return;
            }
        }
        // Only the date parts are compared, so a task started earlier on the same in-game day
        // still blocks.
        if (TaskManager.singleton.onGoingTasks.Count > 0 &&
            TaskManager.singleton.onGoingTasks.Last().startDay.Date == GameManager.singleton.currentTime.Date)
        {
            Toast.instance.Show(Util.Loc("noRdSameDay"), 3);
            return;
        }
        UIManager.singleton.Switch(gameObject, true, true);
        // The camera moves to the design view only if the screen is active after Switch.
        if (gameObject.activeInHierarchy)
        {
            CameraManager.singleton.ToDesignCam();
        }
    }

    private void OnEnable()
    {
        CameraManager.singleton.DisableMovement();
        UIManager.singleton.ToggleHotkey(false);
        PhoneListUI.singleton.SetVisibility(false);
        NewsManager.singleton.SetVisible(false);
        Refresh();
    }

    private Color _defaultAmbient;

    public void Refresh()
    {
        // The ambient colour is saved before it is forced to white so that OnDisable can restore
        // it.
        _defaultAmbient = RenderSettings.ambientLight;
        RenderSettings.ambientLight = Color.white;
        mainLight.gameObject.SetActive(false);
        CalculateEstimatedScores();
        // StartCoroutine runs Init synchronously up to its first yield, so UpdateUI has already
        // run when the copied appearance is applied below.
        StartCoroutine(Init());
        if (PhoneDataManager.singleton.hasCopyConf)
        {
            PhoneParamController.singleton.ApplyAppearance(PhoneDataManager.singleton.confToCopy);
        }
    }

    /// <summary>
    /// Each area starts from the proficiency bonus, and each hired employee adds duration × average
    /// speed × boost × average work time. Example: duration 10, work range (4,6) gives 5; a curve
    /// value of 3 halves to 1.5; boost 1.2 gives 10×1.5×1.2×5 = 90. A product manager with the same
    /// numbers adds 30 to each area.
    /// </summary>
    private void CalculateEstimatedScores()
    {
        var duration = TaskManager.singleton.taskDuration;
        _estimatedScores[0] = ProficiencyManager.singleton.GetAddition(phoneData);
        _estimatedScores[1] = ProficiencyManager.singleton.GetAddition(phoneData);
        _estimatedScores[2] = ProficiencyManager.singleton.GetAddition(phoneData);
        foreach (var employee in EmployeeManager.singleton.hiredEmployees)
        {
            var avgWork = (employee.workDurationRange.x + employee.workDurationRange.y) / 2;
            // The halved curve value is floored at 1, so low ability never slows an estimate below
            // speed 1.
            var avgSpd = Mathf.Max(1,
                (employee.abilityToWorkSpdCurve.Evaluate(employee.employeeData.ability) / 2));
            var boost = employee.boostMultiplier;
            // The specialty is matched against the phone type's enum index.
            if ((int)phoneData.phoneType == employee.employeeData.specialty)
            {
                boost *= employee.specialtyBoostValue;
            }
            switch (employee.employeeData.type)
            {
                case EmployeeType.HardwareEngineer:
                    _estimatedScores[0] += Mathf.RoundToInt(duration * (avgSpd * boost * avgWork));
                    break;
                case EmployeeType.SoftwareEngineer:
                    _estimatedScores[1] += Mathf.RoundToInt(duration * (avgSpd * boost * avgWork));
                    break;
                case EmployeeType.Designer:
                    _estimatedScores[2] += Mathf.RoundToInt(duration * (avgSpd * boost * avgWork));
                    break;
                case EmployeeType.ProductManager:
                    _estimatedScores[0] += Mathf.RoundToInt(duration * (avgSpd * boost * avgWork) / 3);
                    _estimatedScores[1] += Mathf.RoundToInt(duration * (avgSpd * boost * avgWork) / 3);
                    _estimatedScores[2] += Mathf.RoundToInt(duration * (avgSpd * boost * avgWork) / 3);
                    break;
            }
        }
    }

    private AttrSelector[] _attrSelectors;

    private bool _isFirstRefresh = true;

    private IEnumerator Init()
    {
        lab.SetActive(true);
        // Inactive selectors are included, so hidden attributes still take part in the phone data.
        _attrSelectors = GetComponentsInChildren<AttrSelector>(true);
        if (phoneData.allAttrs == null || phoneData.allAttrs.Length == 0)
        {
            // The array is sized from the selector count only when it is still empty, and kept on
            // later refreshes.
            phoneData.allAttrs = new AttrItem[_attrSelectors.Length];
        }
        var order = 0;
        phoneData.ClearData();
        // Only the first refresh defaults the type to the previous phone. A copied configuration
        // is applied afterwards and so overrides it.
        if (_isFirstRefresh)
        {
            _isFirstRefresh = false;
            var prev = Util.GetPreviousPhone();
            if (prev != null)
            {
                phoneTypeDropdown.value = (int)prev.phoneType;
                phoneData.phoneType = prev.phoneType;
            }
        }
        if (PhoneDataManager.singleton.hasCopyConf)
        {
            phoneTypeDropdown.value = (int)PhoneDataManager.singleton.confToCopy.phoneType;
            phoneData.phoneType = PhoneDataManager.singleton.confToCopy.phoneType;
        }
        foreach (var attr in _attrSelectors)
        {
            // Ids follow the GetComponentsInChildren order and are what OnValueChangedWithId
            // receives back.
            attr.id = order++;
            // Subscribed on every Init and removed in OnDisable, so each enable leaves a single
            // handler per selector.
            attr.onValueChangedWithId += OnValueChangedWithId;
            phoneData.SetAttrAndUpdateInfo(attr.id, attr.GetSelectedAttr());
            onAttrValueChanged?.Invoke(attr.GetSelectedAttr());
        }
        // The default name is the company name plus a running count. For example, 4 gallery
        // phones, 1 task and 0 on sale give "<company> 6".
        var phoneNumber = PhoneGalleryManager.singleton.phoneParams.Count +
            TaskManager.singleton.onGoingTasks.Count + SellCountCalculator.singleton.sellingProducts.Count + 1;
        nameInput.text = $"{GameManager.singleton.companyName} {phoneNumber}";
        UpdateUI();
        // Waits one frame before refreshing the camera panel and raising onRefreshed.
        yield return null;
        cameraParamsUI.Refresh();
        onRefreshed?.Invoke();
    }

    private void OnDisable()
    {
        NewsManager.singleton.SetVisible(true);
        PhoneListUI.singleton.SetVisibility(true);
        CameraManager.singleton.EnableMovement();
        UIManager.singleton.ToggleHotkey(true);
        foreach (var attr in _attrSelectors)
        {
            attr.onValueChangedWithId -= OnValueChangedWithId;
        }
        CameraManager.singleton.ToOfficeCam();
        lab.SetActive(false);
        if (mainLight)
        {
            mainLight.gameObject.SetActive(true);
        }
        RenderSettings.ambientLight = _defaultAmbient;
    }

    private void OnValueChangedWithId(AttrItem attrItem, int id)
    {
        phoneData.SetAttrAndUpdateInfo(id, attrItem);
        onAttrValueChanged?.Invoke(attrItem);
        // Only camera attributes also refresh the camera parameter panel.
        if (attrItem.type == AttrType.FrontCamera || attrItem.type == AttrType.BackCamera)
        {
            cameraParamsUI.Refresh();
        }
        UpdateUI();
    }

    public void OnPriceInputChanged()
    {
        // Non-numeric text makes TryParse set the price to 0. Profit is price minus discounted
        // cost.
        int.TryParse(priceInput.text, out phoneData.price);
        profitText.text = string.Format(LocalizationManager.Localize("profit"), phoneData.price - phoneData.discountedCost);
    }

    private void UpdateUI()
    {
        typeHintText.text = PhoneDataManager.singleton.GetKnownRequirements(phoneData.phoneType) ?? "";
        costText.text = phoneData.discountedCost.ToString("0");
        weightText.text = Util.Loc("grams", phoneData.weight);
        batteryText.text = Util.Loc("hours", phoneData.batteryTime);
        thicknessText.text = Util.Loc("millimeters", phoneData.thickness);
        qualityText.text = $"{PhoneDataManager.singleton.GetQuality(phoneData)}({phoneData.qualityRatio:0.00})";
        // The price field is overwritten with the curve's expected price on every UI update, so
        // any price the player typed is replaced whenever an attribute or type changes. The next
        // line parses that value back to show the profit.
        priceInput.text = SellCountCalculator.singleton.costToExpectedPrice.Evaluate(phoneData.cost).ToString("0");
        profitText.text = string.Format(LocalizationManager.Localize("profit"), int.Parse(priceInput.text) - phoneData.discountedCost);
        buttonText.text = string.Format(LocalizationManager.Localize("startDevelopment"),researchPriceByCost.Evaluate(phoneData.cost)); 
        var minQuality = PhoneDataManager.singleton.phoneTypeData[(int)phoneData.phoneType].minQuality;
        // The expected score comes from the quality ratio, and each target is that score times the
        // type's weight for the area. Example: expected 200 and weight 0.5 give a target of 100.
        var expectedScore = SellCountCalculator.singleton.qualityToExpectedScore.Evaluate(phoneData.qualityRatio);
        minQualityText.text = Util.Loc("minRequire", Util.Loc(phoneData.phoneType.ToString()), PhoneDataManager.singleton.GetQualityByRatio(minQuality), minQuality);
        //计算目标
        for (int i = 0; i < 3; i++)
        {
            var factor = PhoneDataManager.singleton.phoneTypeData[(int)phoneData.phoneType].scoreWeight[i];
            _targetScores[i] = Mathf.RoundToInt(expectedScore * factor);
        }
        //展示目标
        for (int i = 0; i < 3; i++)
        {
            // The bar fill and its gradient colour both use estimate ÷ target, tweened over 0.2
            // seconds; 90/100 fills to 0.9.
            scoreRatios[i].DOValue((float)_estimatedScores[i] / _targetScores[i], 0.2f);
            scoreRatios[i].fillRect.GetComponent<Image>().DOColor(scoreGradient.Evaluate((float)_estimatedScores[i] / _targetScores[i]), 0.2f);
            scoreTexts[i].text = $"{_estimatedScores[i]} / {_targetScores[i]}";
        }
        levelText.text = "Level " + ProficiencyManager.singleton.GetLevel(phoneData.phoneType);
    }

    public GameObject navBtn;
    public GameObject keyboard;

    public Gradient scoreGradient;

    public Slider[] scoreRatios;

    public TextMeshProUGUI[] scoreTexts;

    /// <summary>
    /// Checks run in order. Each dialog branch returns and, on confirm, calls BeginRD directly, so
    /// the checks below that branch (and the price read from the field) are not run on that path.
    /// </summary>
    public void CreateTask()
    {
        if (!IsDataComplete())
        {
            Toast.instance.Show(LocalizationManager.Localize("fillAllInformation"), 3);
            return;
        }
        var minQuality = PhoneDataManager.singleton.phoneTypeData[(int)phoneData.phoneType].minQuality;
        // The ratio is rounded to two decimals before the check: 0.496 becomes 0.5 and passes a
        // minimum of 0.5.
        if (System.Math.Round(phoneData.qualityRatio,2) < minQuality)
        {
            Toast.instance.Show(Util.Loc("chooseBetter", Util.Loc(phoneData.phoneType.ToString()),
                PhoneDataManager.singleton.GetQualityByRatio(minQuality), minQuality,
                PhoneDataManager.singleton.GetQualityByRatio(phoneData.qualityRatio)), 5);
            return;
        }
        // A market share of 75% or more for this type asks for confirmation instead of blocking.
        if (SellCountCalculator.singleton.GetMarketShare(phoneData.phoneType) >= 0.75f)
        {
            Dialog.singleton.Show(Util.Loc("marketShare"),
                Util.Loc("marketShareFull", Util.Loc(phoneData.phoneType.ToString()), Util.Loc(phoneData.phoneType.ToString())),
                Util.Loc("startResearch"), BeginRD,
                 Util.Loc("cancel"));
            return;
        }
        if (phoneData.sloganIndex == 0)
        {
            Dialog.singleton.Show(Util.Loc("hint"), Util.Loc("noSlogan"),
                Util.Loc("startResearch"), BeginRD,
                Util.Loc("cancel"));
            return;
        }
        if (OverlapChecker.overlapCnt > 0)
        {
            Dialog.singleton.Show(LocalizationManager.Localize("hint"),
                LocalizationManager.Localize("adjustCameraPosition"),
                LocalizationManager.Localize("startAnyway"), BeginRD,
                LocalizationManager.Localize("cancel"));
            return;
        }
        if (nameInput.text.IsNullOrWhitespace())
        {
            Toast.instance.Show(LocalizationManager.Localize("enterPhoneName"), 3);
            return;
        }
        phoneData.price = int.Parse(priceInput.text);
        if (phoneData.discountedCost > phoneData.price)
        {
            Dialog.singleton.Show(LocalizationManager.Localize("hint"),
                string.Format(LocalizationManager.Localize("willSellAtLoss"), phoneData.discountedCost - phoneData.price),
                LocalizationManager.Localize("stillWantLoss"), BeginRD, LocalizationManager.Localize("cancel"));
            return;
        }
        BeginRD();
    }

    private void BeginRD()
    {
        // The curve value is truncated to an int, charged from the player's money and recorded as
        // a negative ledger entry.
        phoneData.researchCost = (int)researchPriceByCost.Evaluate(phoneData.cost);
        long researchCost = (int)researchPriceByCost.Evaluate(phoneData.cost);
        GameManager.singleton.currentMoney -= researchCost;
        StatisticsManager.singleton.RecordLedger("RDCost", -researchCost);
        phoneData.phoneAppearanceParam = new PhoneParam(PhoneParamController.singleton.phoneParam);
        // The headphone-plug flag comes from a fixed prefix test on the EarphoneJack value.
        phoneData.phoneAppearanceParam.have35mmPlug = phoneData.attrDic[AttrType.EarphoneJack].val.StartsWith(".su");
        phoneData.phoneAppearanceParam.haveNavBtn = navBtn.activeSelf;
        phoneData.phoneName = nameInput.text;
        TaskManager.singleton.AddTask(new PhoneData(phoneData), _targetScores);
        UIManager.singleton.ClearShowing(true);
    }

    public CameraParamsUI cameraParamsUI;

    public void CustomizeAppearance()
    {
        UIManager.singleton.Switch(customizeUI, true);
    }

    /// <summary>
    /// A blank name or price, or any attribute whose value is empty, counts as incomplete.
    /// </summary>
    private bool IsDataComplete()
    {
        if (nameInput.text.Length <= 0)
        {
            return false;
        }
        if (priceInput.text.Length <= 0)
        {
            return false;
        }
        foreach (var attr in phoneData.allAttrs)
        {
            if (attr.val.Length <= 0)
            {
                return false;
            }
        }
        return true;
    }

    private void FixedUpdate()
    {
    }
}
