/*
 * Runs the advertising dialog for a product on sale. Show stores the product, pauses the game and
 * fades the panel in. Two dropdowns pick a method (one phone quality aspect) and a fee tier.
 * Advertise then charges the fee, adds fans and a sales boost, and hides the panel. The fee tier
 * index reads advertiseFees, addFanCntByFee and addSalesRatioByFee at the same position, so the
 * three arrays must match in length. Hide undoes Show's camera lock, pause and scale-in.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Assets.SimpleLocalization.Scripts;
using Beans;

namespace UI
{
public class AdvertiseUI : SingletonBehaviour<AdvertiseUI>
{
    public AnimationCurve randomCurve;
    public PhoneMeshGenerator phoneMeshGenerator;
    public PhoneRadarChartUI radarChartUI;
    /// <summary>
    /// Fee tiers, listed in the fee dropdown in this order. Each index also selects the matching
    /// fan count and sales ratio.
    /// </summary>
    public long[] advertiseFees = new long[] { 1000000, 5000000, 30000000 };
    public int[] addFanCntByFee;
    public float[] addSalesRatioByFee;
    public AnimationCurve addFanRatioByPhoneScore;
    public AnimationCurve addFanRatioByPhoneQuality;
    public AnimationCurve addSalesRatioByPhoneScore;

    public TMP_Dropdown advertiseMethod;
    public TMP_Dropdown advertiseFee;
    public TextMeshProUGUI hint;

    /// <summary>
    /// Localized names of the five quality aspects, indexed directly by the method dropdown value.
    /// It is built in Awake so Start and Refresh can use it.
    /// </summary>
    public string[] qualityTrans { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        qualityTrans = new[]
        {
            LocalizationManager.Localize("powerfulPerformance"),
            LocalizationManager.Localize("excellentDisplay"),
            LocalizationManager.Localize("clearCamera"),
            LocalizationManager.Localize("longBatteryLife"),
            LocalizationManager.Localize("slimDesign")
        };
    }

    /// <summary>
    /// Must run before Advertise, which reads _sellingProduct.
    /// </summary>
    public void Show(SellingProduct sellingProduct)
    {
        CameraManager.singleton.DisableMovement();
        transform.GetChild(0).DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        GameManager.singleton.PauseGame();
        _sellingProduct = sellingProduct;
        phoneMeshGenerator.Init(sellingProduct.phoneData);
        radarChartUI.RecalculateParams();
        gameObject.Fade(1, 0.2f);
    }

    public void Hide()
    {
        CameraManager.singleton.EnableMovement();
        GameManager.singleton.ResumeGame();
        transform.GetChild(0).DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutBack);
        gameObject.Fade(0, 0.2f);
    }

    void Start()
    {
        advertiseMethod.AddOptions(new List<string>()
        {
            LocalizationManager.Localize("advertiseMethod1"),
            LocalizationManager.Localize("advertiseMethod2"),
            LocalizationManager.Localize("advertiseMethod3"),
            LocalizationManager.Localize("advertiseMethod4"),
            LocalizationManager.Localize("advertiseMethod5"),
        });

        // Options show sprite 0 and the fee with thousands separators, e.g. 5000000 becomes
        // 5,000,000.
        advertiseFee.AddOptions(advertiseFees.Select(x => $"<sprite=0>{x:n0}").ToList());
        
        Refresh();
    }
    

    public void Refresh()
    {
        // The five method options map one to one onto qualityTrans, so the dropdown value indexes
        // it directly.
        hint.text = string.Format(LocalizationManager.Localize("advertiseHint"), qualityTrans[advertiseMethod.value]);
    }
    
    public void Advertise()
    {
        var cost = advertiseFees[advertiseFee.value];
        // With too little money, a toast is shown and nothing is charged or changed.
        if (cost > GameManager.singleton.currentMoney)
        {
            Toast.instance.Show(LocalizationManager.Localize("insufficientFunds"), 3f);
            return;
        }
        
        GameManager.singleton.currentMoney -= cost;
        StatisticsManager.singleton.RecordLedger("advertising", -cost);

        // The method index is passed to GetSpecifiedQuality, so the method order must follow the
        // phone's quality order.
        var attrIndex = advertiseMethod.value;
        var addFanCnt = addFanCntByFee[advertiseFee.value];
        // The base fan count is scaled three times, flooring after each step: by average rating,
        // by the advertised aspect's quality, and by a random curve sample. For example, 1000 ×
        // 0.8 = 800, × 1.25 = 1000, × 0.9 = 900.
        addFanCnt = Mathf.FloorToInt(addFanCnt * addFanRatioByPhoneScore.Evaluate(_sellingProduct.phoneData.averageRate));
        addFanCnt = Mathf.FloorToInt(addFanCnt * addFanRatioByPhoneQuality.Evaluate(_sellingProduct.phoneData.GetSpecifiedQuality(attrIndex)));
        addFanCnt = Mathf.FloorToInt(addFanCnt * randomCurve.Evaluate(Random.Range(0f, 1f)));
        GameManager.singleton.fanCnt += addFanCnt;

        var addSalesRatio = addSalesRatioByFee[advertiseFee.value];
        addSalesRatio *= addSalesRatioByPhoneScore.Evaluate(_sellingProduct.phoneData.averageRate);
        // The sales sample reads the curve only between 0.2 and 0.8, while fans use the full 0–1
        // range, so the sales boost never hits the curve's ends.
        addSalesRatio *= randomCurve.Evaluate(Random.Range(0.2f, 0.8f));
        SellCountCalculator.singleton.AddSellRatio(_sellingProduct, addSalesRatio);
        var msg = Util.Loc("advertiseMsg", addFanCnt);
        
        // The product is marked as advertised after its boost is applied. The message and Hide
        // follow.
        SellCountCalculator.singleton.SetAdvertised(_sellingProduct);
        MessageUI.singleton.ShowMessage(msg, 15f);
        Hide();
    }

    private SellingProduct _sellingProduct;
}
}
