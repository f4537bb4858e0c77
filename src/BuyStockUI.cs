/*
 * Runs the pop-up for buying a share of another company. Show scales the panel in, limits the
 * slider to the percentage not yet bought and fills the labels. Refresh turns the slider percent
 * into a cost and a fee. Buy checks funds and asks for confirmation before charging. _cost and
 * _handling are shared between Refresh and Buy, so Buy calls Refresh first to match the current
 * slider.
 */
using Assets.SimpleLocalization.Scripts;
using Beans;
using DG.Tweening;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class BuyStockUI : MonoBehaviour
{
    public GameObject mask;
    public TextMeshProUGUI title;
    public TextMeshProUGUI costText;
    public TextMeshProUGUI handlingFeeText;
    /// <summary>
    /// Fee as a fraction of the cost; Show multiplies it by 100 for the label, so 0.001 is shown as
    /// 0.1.
    /// </summary>
    public float handlingPercentage=0.001f;
    public Slider slider;
    
    private long _cost;
    private long _handling;

    private CompanyInfo _companyInfo;
    public void Show(CompanyInfo companyInfo)
    {
        transform.DOKill(true);
        gameObject.SetActive(true);
        transform.DOScale(Vector3.one, .2f).SetEase(Ease.OutBack);
        _companyInfo = companyInfo;
        title.text = LocalizationManager.Localize("tradeInComp",LocalizationManager.Localize(companyInfo.name));
        // The slider covers only the share still available; with 30 already bought, the range tops
        // out at 70 and starts at 35.
        slider.maxValue = 100-StockManager.singleton.GetBoughtPercent(companyInfo);
        slider.value = slider.maxValue/2;
        handlingFeeText.text = Util.Loc("handlingFee", handlingPercentage * 100);
        Refresh();
        mask.SetActive(true);
    }

    public void Hide()
    {
        transform.DOKill(true);
        transform.DOScale(Vector3.zero, .2f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            gameObject.SetActive(false);
            mask.SetActive(false);
        });
    }

    public void Refresh()
    {
        // The slider value is a percent; 10 with currentMoney 1,000,000 and moneyMulti 1 gives a
        // cost of 100,000 and a fee of 100.
        _cost = (long) (slider.value/100*_companyInfo.currentMoney* OtherCompanyManager.singleton.moneyMulti);
        _handling = (long) (_cost * handlingPercentage);
        costText.text = string.Format("<sprite=0>{0:n0}(+{1:n0})", _cost,_handling);
    }

    public void Buy()
    {
        Refresh();
        if (_cost*(1+handlingPercentage) > GameManager.singleton.currentMoney)
        {
            Toast.instance.Show(LocalizationManager.Localize("insufficientFunds"), 3);
            return;
        }
        Dialog.singleton.Show(string.Format(LocalizationManager.Localize("tradeInComp"), _companyInfo.name),
            string.Format(LocalizationManager.Localize("sureTradeIn"), _cost*(1+handlingPercentage),_companyInfo.name, slider.value.ToString("0")),
            LocalizationManager.Localize("tradeIn"),
            () =>
            {
                // Only the fee is deducted here; the cost and the percent, truncated to a whole
                // number, go to BuyStock.
                GameManager.singleton.currentMoney -=_handling;
                StockManager.singleton.BuyStock(_companyInfo, (int)slider.value,_cost);
                Hide();
                CompanyRankUI.singleton.Refresh();
            },LocalizationManager.Localize("cancel"),null,true);
    }
}
