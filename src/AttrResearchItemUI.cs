/*
 * Fills one row of the attribute research list and handles its button. Init receives the item, its
 * research length and status, then works out the price. It also sets the button colour, label and
 * clickability for unresearched, researching or researched rows. StartResearch either pays for the
 * research and queues it in AttrResearchManager, or, for a row already researching, asks for
 * confirmation and cancels it with a refund. Either way it then refreshes the owning list.
 */
using Assets.SimpleLocalization.Scripts;
using Beans;
using UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AttrResearchItemUI : MonoBehaviour
{
    public TextMeshProUGUI attrName;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI qualityText;
    public TextMeshProUGUI durationText;
    public Button researchButton;
    public TextMeshProUGUI buttonText;

    private AddResearchAttrUI _addResearchAttrUI; 
    private AttrItem _attrItem;
    private int _days;
    private long _price;
    private ResearchStatus _researchStatus;
    public void Init(AttrItem attrItem, int days, AddResearchAttrUI addResearchAttrUI, ResearchStatus status)
    {
        _researchStatus = status;
        // Rows being researched get the cancel colour; all others get the research colour.
        researchButton.image.color = status == ResearchStatus.Researching ? AddResearchAttrUI.singleton.cancelColor : AddResearchAttrUI.singleton.researchColor;
        
        _attrItem = attrItem;
        _days = days;
        // The curve value is truncated to whole hundreds, e.g. 12345 becomes 12300.
        _price = (long)(AttrResearchManager.singleton.researchPriceByAttrPrice.Evaluate(attrItem.discountedPrice) / 100) * 100;
        // The price then grows by priceMultiPerYear for each year that the item's start year
        // (startTime / 10000) lies after the game's start year; with 1.5 and two years, 12300
        // becomes 27675. Items from before the start year keep the base price.
        _price = (long)(_price * Mathf.Pow(AttrResearchManager.singleton.priceMultiPerYear,
            Mathf.Max(0, attrItem.startTime / 10000 - GameManager.singleton.startTime.Year)));
        priceText.text = $"<sprite=0>{_price:n0}";
        _addResearchAttrUI = addResearchAttrUI;
        if (status == ResearchStatus.UnResearched)
        {
            // Only affordable unresearched items can be clicked, and researched rows stay
            // disabled, so the else branch of StartResearch only serves researching rows.
            researchButton.interactable = _price <= GameManager.singleton.currentMoney;
            buttonText.text = researchButton.interactable ? Util.Loc("researchAttr") : Util.Loc("insufficientFunds");
        }
        else if (status == ResearchStatus.Researching)
        {
            researchButton.interactable = true;
            buttonText.text = Util.Loc("cancelResearch");
        }
        else if (status == ResearchStatus.Researched)
        {
            researchButton.interactable = false;
            buttonText.text = Util.Loc("researched");
        }

        if (addResearchAttrUI.showTypeTab.selectedIndex == 0)
        {
            attrName.text = attrItem.name;
        }
        else
        {
            attrName.text = $"{TranslationManager.attrNamesByType[(int)_attrItem.type]}:{attrItem.name}";
        }
        // Quality is left blank when the item has no positive price or no positive quality.
        qualityText.text = attrItem.price <= 0 || attrItem.quality <= 0 ? "" : PhoneDataManager.singleton.GetQualityByRatio(attrItem.decayedQuality / 100);
        // A length of zero or less shows no duration.
        if (days > 0)
        {
            durationText.text = $"{_days} {LocalizationManager.Localize("days")}";
        }
        else
        {
            durationText.text = string.Empty;
        }
    }

    public void StartResearch()
    {
        if (_researchStatus == ResearchStatus.UnResearched) {
            if (_price >= GameManager.singleton.currentMoney)
            {
                Toast.instance.Show(Util.Loc("insufficientFunds"), 3.0f);
                return;
            }
            GameManager.singleton.currentMoney -= _price;
            StatisticsManager.singleton.RecordLedger("researchAttr", -_price);
            // If another research is already running, the new one only joins the queue, and the
            // dialog says so.
            var additionalHint = AttrResearchManager.singleton.isResearching ? "addedToQueue" : "startResearch2";
            Dialog.singleton.Show(LocalizationManager.Localize("researchAttr"),
                Util.Loc(additionalHint, TranslationManager.attrNamesByType[(int)_attrItem.type], _attrItem.name, _days),
                LocalizationManager.Localize("ok"));
            AttrResearchManager.singleton.AddResearchItem(_attrItem, _days);
            _addResearchAttrUI.Refresh();
        }
        else
        {
            Dialog.singleton.Show(Util.Loc("cancelResearch"),
                Util.Loc("confirmCancelResearch", TranslationManager.attrNamesByType[(int)_attrItem.type], _attrItem.name),
                Util.Loc("cancelResearch"), () =>
                {
                    // Confirming refunds this row's price and removes the item from the queue.
                    GameManager.singleton.currentMoney += _price;
                    AttrResearchManager.singleton.CancelResearchItem(_attrItem);
                    _addResearchAttrUI.Refresh();
                }, Util.Loc("continueResearch"));
        }
    }
}
