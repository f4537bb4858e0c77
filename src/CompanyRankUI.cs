/*
 * Fills a leaderboard of other companies ordered by currentMoney, highest first, whenever the
 * panel is enabled. Row widgets are created from itemPrefab on demand and then reused.
 */
using System.Linq;
using Beans;
using UI;
using UnityEngine;

public class CompanyRankUI : SingletonBehaviour<CompanyRankUI>
{
    public BuyStockUI buyStockUI;
    public SellStockUI sellStockUI;
    public StockTrendUI trendUI;
    public CompanyRankItemUI itemPrefab;
    public Transform container;
    public System.Collections.Generic.List<CompanyRankItemUI> itemUis;
    public CompanyProductUI productUI;
    public PoachUI poachUI;


    void Reset()
    {
        itemUis = container.GetComponentsInChildren<CompanyRankItemUI>().ToList();
    }

    private void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Sorts a copy so the manager's own list order is unchanged.
        var infoList = OtherCompanyManager.singleton.companyInfoList.ToList();
        infoList.Sort((a, b) => b.currentMoney.CompareTo(a.currentMoney));
        for (int i = 0; i < infoList.Count; i++)
        {
            // The slot index and the rank i + 1 follow each company's position in the full sorted
            // list, including companies not yet established.
            if (infoList[i].isEstablished)
            {
                if (itemUis.Count <= i)
                {
                    itemUis.Add(Instantiate(itemPrefab, container));
                }

                // The money shown is scaled by moneyMulti. For example, 500 at a multiplier of 2
                // shows 1000.
                itemUis[i].Init(infoList[i],
                    (long)(infoList[i].currentMoney * OtherCompanyManager.singleton.moneyMulti),
                    i + 1);
            }
        }
    }
}
