/*
 * Card for one product on sale. It shows the product's name, units sold, price and costs, and a
 * ten-bar chart of sales per period. Init binds the product, subscribes to the calculator's
 * advertised event and fills all ten bars. After that, UpdateSellInfo refreshes the texts and only
 * the bar for the current period. The advertise button is hidden once the product has been
 * advertised, whether before Init or later.
 */
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using XCharts.Runtime;

namespace UI
{
    public class SellUIItem : MonoBehaviour
    {
        public int chartItemDays = 7;
        public GameObject advertiseButton;
        public TextMeshProUGUI phoneName;
        public TextMeshProUGUI sellInfo;
        public BarChart barChart;
        public TextMeshProUGUI priceText;

        private SellingProduct _sellingProduct;

        public void Init(SellingProduct sellingProduct)
        {
            advertiseButton.SetActive(!SellCountCalculator.singleton.GetIsAdvertised(sellingProduct));
            // Removed again in OnDestroy, so the singleton keeps no handler pointing at a
            // destroyed card.
            SellCountCalculator.singleton.onProductAdvertised += OnProductAdvertised;
            _sellingProduct = sellingProduct;
            phoneName.text = sellingProduct.phoneData.phoneName;
            sellInfo.text = GenerateSellInfoString();
            // Shows the list price multiplied by the discount, followed by the discounted cost, in
            // the localized format string.
            priceText.text = string.Format(LocalizationManager.Localize("priceFundingCostFunds"), _sellingProduct.phoneData.price * _sellingProduct.discount, _sellingProduct.phoneData.discountedCost);

            // Fills ten bars, so soldCntByWeek needs at least ten entries.
            for (var i = 0; i < 10; i++)
            {
                barChart.UpdateData(0, i, sellingProduct.soldCntByWeek[i]);
            }
            barChart.EnsureChartComponent<Title>().text = phoneName.text;
            barChart.GetSerie<Bar>().serieName = phoneName.text;
        }

        private void OnDestroy()
        {
            SellCountCalculator.singleton.onProductAdvertised -= OnProductAdvertised;
        }

        private void OnProductAdvertised(SellingProduct sellingProduct)
        {
            // Compares references, so only the card for the advertised product hides its button.
            if (sellingProduct == _sellingProduct)
                advertiseButton.SetActive(false);
        }

        private string GenerateSellInfoString()
        {
            return "soldUnits".Loc(_sellingProduct.currentSoldCnt);
        }

        public void UpdateSellInfo()
        {
            sellInfo.text = GenerateSellInfoString();
            priceText.text = string.Format(LocalizationManager.Localize("priceFundingCostFunds"), _sellingProduct.phoneData.price * _sellingProduct.discount, _sellingProduct.phoneData.discountedCost);
            // With chartItemDays 7, days 1–7 map to bar 0 and day 8 to bar 1; day 71 gives 10,
            // which is capped to 9. Day 0 gives -1/7, which truncates to 0.
            var day = (_sellingProduct.soldDays - 1) / chartItemDays;
            if (day >= 10)
                day = 9;
            barChart.UpdateData(0, day, _sellingProduct.soldCntByWeek[day]);
        }

        public void Advertise()
        {
            AdvertiseUI.singleton.Show(_sellingProduct);
        }

        public void StopSelling()
        {
            // Selling stops only when the dialog is confirmed.
            Dialog.singleton.Show("stopSell".Loc(), "sureStopSell".Loc(_sellingProduct.phoneData.phoneName), "stopSell".Loc(), () =>
            {
                SellCountCalculator.singleton.StopSelling(_sellingProduct);
            }, "cancel".Loc());
        }
    }
}
