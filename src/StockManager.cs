/*
 * Tracks shares held in rival companies by company name, as percent owned and total cost paid.
 * Buying and selling move the player's money, write a "stockTrade" ledger entry and raise
 * onStockChanged. Valuation uses the company's money scaled by OtherCompanyManager's moneyMulti.
 */
using System;
using System.Collections.Generic;
using Beans;
using ToolBox.Serialization;

public class StockManager : SingletonBehaviour<StockManager>
{
    [Serializable]
    public class StockData
    {
        public int percentage;
        public long cost;
    }

    /// <summary>
    /// Read-only property, but the dictionary and its entries can still be changed through it.
    /// </summary>
    public Dictionary<string, StockData> stockData => _stockData;
    private Dictionary<string, StockData> _stockData = new Dictionary<string, StockData>();
    public Action<string, StockData> onStockChanged;
    
    public void Save()
    {
        DataSerializer.Save("stockData", _stockData);
    }

    public void Load()
    {
        _stockData = DataSerializer.Load("stockData", new Dictionary<string, StockData>());
    }

    public void SellStock(CompanyInfo companyInfo, int percentage)
    {
        if (!_stockData.ContainsKey(companyInfo.name))
        {
            UnityEngine.Debug.LogError("no stock bought for " + companyInfo.name);
            return;
        }
        
        // Proceeds are the company's money × sold share × multiplier, e.g. 100000 × 0.1 × 1 =
        // 10000.
        var money = (long)(companyInfo.currentMoney * (percentage / 100f) * OtherCompanyManager.singleton.moneyMulti);
        var stock = _stockData[companyInfo.name];
        stock.percentage -= percentage;
        // Cost shrinks by the sold part of the held percent, e.g. cost 1000 for 20, selling 10 → 500.
        stock.cost -= stock.cost * percentage / (stock.percentage + percentage);
        // Clears the cost once no shares remain, so the next buy starts fresh.
        if (stock.percentage <= 0)
        {
            stock.cost = 0;
        }
        GameManager.singleton.currentMoney += money;
        StatisticsManager.singleton.RecordLedger("stockTrade", money);
        onStockChanged?.Invoke(companyInfo.name, stock);
    }

    public float GetEarnPercentage(CompanyInfo companyInfo)
    {
        if (!_stockData.ContainsKey(companyInfo.name))
        {
            return 0f;
        }

        // Holding value ÷ cost − 1, e.g. 100000 × 1 × 0.2 = 20000 against cost 16000 → 0.25.
        return companyInfo.currentMoney * OtherCompanyManager.singleton.moneyMulti *
               (_stockData[companyInfo.name].percentage / 100f) / _stockData[companyInfo.name].cost - 1f;
    }

    public void BuyStock(CompanyInfo companyInfo, int percentage, long cost)
    {
        // The first purchase of a company creates an empty entry to add into.
        _stockData.TryAdd(companyInfo.name, new StockData());

        GameManager.singleton.currentMoney -= cost;
        StatisticsManager.singleton.RecordLedger("stockTrade", -cost);
        
        // Store the stock
        var stock = _stockData[companyInfo.name];
        stock.cost += cost;
        // Percentages and costs accumulate over repeated buys.
        stock.percentage += percentage;
        
        onStockChanged?.Invoke(companyInfo.name, stock);
    }

    public int GetBoughtPercent(CompanyInfo companyInfo)
    {
        return GetBoughtPercent(companyInfo.name);
    }

    public int GetBoughtPercent(string companyName)
    {
        return !_stockData.ContainsKey(companyName) ? 0 : _stockData[companyName].percentage;
    }
}
