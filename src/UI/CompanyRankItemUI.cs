/*
 * Fills one row of the company ranking: rank, name, money or a bankrupt label, the player's
 * shareholding, and which stock buttons are shown or usable. The Show methods open the ranking
 * screen's matching panel for the company passed to the last Init call, so Init must run before
 * any button is used.
 */
using Beans;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CompanyRankItemUI : MonoBehaviour
    {
        public Color profitColor;
        public Color lossColor;

        public TextMeshProUGUI rankText;
        public TextMeshProUGUI companyNameText;
        public TextMeshProUGUI moneyText;

        public Button buy;
        public Button sell;
        public Button trend;
        public Button poach;

        public HoverHintUI hoverHintUI;

        private CompanyInfo _companyInfo;

        public void Init(CompanyInfo companyInfo, long money, int rank)
        {
            _companyInfo = companyInfo;
            rankText.text = rank.ToString();

            var percent = StockManager.singleton.GetBoughtPercent(companyInfo);
            // Another company with zero or negative money is shown as bankrupt, while the player's
            // own company keeps showing its number even below zero.
            if (money <= 0 && !companyInfo.isSelf)
            {
                moneyText.text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("bankrupt");
            }
            else
            {
                moneyText.text = $"<sprite=0>{money:n0}";
                if (percent > 0)
                    moneyText.text += Util.Loc("shareholding", percent);
            }

            companyNameText.text = companyInfo.name;

            // The player's own company gets no trade, trend or poach buttons.
            if (companyInfo.isSelf)
            {
                buy.gameObject.SetActive(false);
                sell.gameObject.SetActive(false);
                trend.gameObject.SetActive(false);
                poach.gameObject.SetActive(false);
            }
            else
            {
                trend.gameObject.SetActive(true);
                buy.gameObject.SetActive(true);
                sell.gameObject.SetActive(true);
                poach.gameObject.SetActive(true);
                // Trend and poach stay usable for a bankrupt company, but trading is blocked.
                if (money <= 0)
                {
                    buy.interactable = false;
                    sell.interactable = false;
                    hoverHintUI.hint = string.Empty;
                }
                else
                {
                    // Buying stops once the player owns the whole company, and selling needs some
                    // holding: a holding of 100 disables buy and a holding of 0 disables sell.
                    buy.interactable = percent < 100;
                    sell.interactable = percent > 0;
                    if (sell.interactable)
                    {
                        // The hint shows the gain as a percentage with two decimals, so 0.1234
                        // becomes 12.34%, and a result of exactly zero counts as profit for both
                        // the text and the colour.
                        var earn = StockManager.singleton.GetEarnPercentage(companyInfo);
                        var earnText = earn >= 0 ? "profitEarned" : "lossGet";
                        hoverHintUI.hint = earnText.Loc() + $" {earn * 100:0.00}%";
                        sell.image.color = earn >= 0 ? profitColor : lossColor;
                    }
                    else
                    {
                        hoverHintUI.hint = string.Empty;
                    }
                }
            }
        }

        public void ShowBuy()
        {
            CompanyRankUI.singleton.buyStockUI.Show(_companyInfo);
        }

        public void ShowSell()
        {
            CompanyRankUI.singleton.sellStockUI.Show(_companyInfo);
        }

        public void ShowTrend()
        {
            CompanyRankUI.singleton.trendUI.Show(_companyInfo);
        }

        public void ShowProduct()
        {
            CompanyRankUI.singleton.productUI.Show(_companyInfo);
        }

        public void ShowPoach()
        {
            CompanyRankUI.singleton.poachUI.Show(_companyInfo);
        }
    }
}
