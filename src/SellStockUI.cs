/*
 * A popup for selling part of the player's stake in another company. Show caps the slider at the
 * owned percentage and starts it at half. Refresh derives the sale value and handling fee from the
 * slider. Sell confirms through a dialog, then sells, deducts the fee from the player's money and
 * refreshes the company ranking.
 */
using Beans;
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;

public class SellStockUI : MonoBehaviour {
    public GameObject mask;
    public TMPro.TextMeshProUGUI title;
    public TMPro.TextMeshProUGUI costText;
    public TMPro.TextMeshProUGUI handlingFeeText;
    public Slider slider;
    public float handlingPercentage = 0.001f;

    private long _cost;
    private long _handling;
    private CompanyInfo _companyInfo;

    public void Show(CompanyInfo companyInfo) {
        transform.DOKill(true);
        gameObject.SetActive(true);
        transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        _companyInfo = companyInfo;
        title.text = LocalizationManager.Localize("tradeOutComp", companyInfo.name.Loc());
        // The slider is a percentage of the company, capped at what the player owns.
        slider.maxValue = StockManager.singleton.GetBoughtPercent(companyInfo);
        slider.value = slider.maxValue / 2;
        handlingFeeText.text = Util.Loc("handlingFee", handlingPercentage * 100);
        mask.SetActive(true);
        Refresh();
    }

    public void Refresh() {
        // Value is percent/100 × company money × moneyMulti, truncated to long. For example, 10%
        // of 1,000,000 with multiplier 1 gives 100,000, and the default 0.001 fee on that is 100.
        _cost = (long)(slider.value / 100f * _companyInfo.currentMoney * OtherCompanyManager.singleton.moneyMulti);
        _handling = (long)(_cost * handlingPercentage);
        costText.text = $"<sprite=0>{_cost:n0}(-{_handling:n0})";
    }

    public void Hide() {
        transform.DOKill(true);
        transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine).OnComplete(() => {
            gameObject.SetActive(false);
            mask.SetActive(false);
        });
    }

    public void Sell() {
        // Recomputing first makes the dialog text and the fee match the current slider position.
        Refresh();
        Dialog.singleton.Show(string.Format("tradeOutComp".Loc(), _companyInfo.name),
            string.Format("sureSell".Loc(), _companyInfo.name, slider.value.ToString("0"), _cost), "tradeOut".Loc(), () => {
                StockManager.singleton.SellStock(_companyInfo, (int)slider.value);
                // The fee charged is the one computed when Sell ran.
                GameManager.singleton.currentMoney -= _handling;
                Hide();
                CompanyRankUI.singleton.Refresh();
            }, "cancel".Loc());
    }
}
