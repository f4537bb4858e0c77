/*
 * Gives a per-attribute discount while the player owns 100 percent of a listed company.
 * attrDiscounts is indexed by the integer value of AttrType. Stock change events set or clear a
 * single slot. Load re-applies discounts from current holdings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuyStockAwardManager : SingletonBehaviour<BuyStockAwardManager>
{
    [System.Serializable]
    public struct StockAwards
    {
        public string companyName;
        public Beans.AttrType attrType;
        public float discount;
    }

    public float[] attrDiscounts;
    public List<StockAwards> awardsList;

    private Dictionary<string, StockAwards> _stockAwardsMap;


    void Start()
    {
        StockManager.singleton.onStockChanged += OnStockChanged;
        // ToDictionary throws if two award entries share a company name.
        _stockAwardsMap = awardsList.ToDictionary(x => x.companyName, x => x);
        // Replaces any serialized values with one zeroed slot per AttrType name, so Load only
        // keeps its results if it runs after Start.
        attrDiscounts = new float[System.Enum.GetNames(typeof(Beans.AttrType)).Length];
    }

    public void Load()
    {
        foreach (var awards in awardsList)
        {
            // This only sets slots and never zeroes them; a slot stays at its existing value when
            // the holding is below 100 percent.
            if (StockManager.singleton.GetBoughtPercent(awards.companyName) >= 100)
            {
                attrDiscounts[(int)awards.attrType] = awards.discount;
            }
        }
    }


    void OnDestroy()
    {
        StockManager.singleton.onStockChanged -= OnStockChanged;
    }

    private void OnStockChanged(string companyName, StockManager.StockData stockData)
    {
        if (_stockAwardsMap.TryGetValue(companyName, out var awards))
        {
            // Falling below full ownership resets the slot to 0. Companies not in the map are
            // ignored.
            float discount = stockData.percentage >= 100 ? awards.discount : 0;

            if (stockData.percentage >= 100)
            {
                // The dialog appears on every change event at 100 percent or more, not only the
                // first.
                Dialog.singleton.Show(Util.Loc("costBenefit"),
                    Util.Loc("acquiredAward", companyName,
                        TranslationManager.attrNamesByType[(int)awards.attrType]),
                    Util.Loc("Noted"));
            }

            attrDiscounts[(int)awards.attrType] = discount;
        }
    }
}
