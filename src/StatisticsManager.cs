/*
 * Keeps a ledger of signed money changes and a snapshot of money for each month. Other managers
 * call RecordLedger, a day listener fills the monthly table, and Save/Load store both under fixed
 * keys.
 */
using System;
using System.Collections.Generic;
using ToolBox.Serialization;

public class StatisticsManager : SingletonBehaviour<StatisticsManager>
{
    /// <summary>
    /// One money movement. Amount is negative for spending and positive for income.
    /// </summary>
    [Serializable]
    public struct Ledger
    {
        public string reason;
        public DateTime date;
        public long amount;
    }

    public List<Ledger> ledger = new List<Ledger>();
    /// <summary>
    /// Keyed by year*100 + month, so the keys sort by time and two months never share a key, since
    /// month ≤ 12.
    /// </summary>
    public Dictionary<int, long> moneyPerMonth = new Dictionary<int, long>();

    public void Save()
    {
        DataSerializer.Save("moneyPerMonth", moneyPerMonth);
        DataSerializer.Save("ledger", ledger);
    }

    public void RecordLedger(string reason, long amount)
    {
        // Stamps the entry with the game clock, not real time.
        ledger.Add(new Ledger
        {
            reason = reason,
            date = GameManager.singleton.currentTime,
            amount = amount
        });
    }
    
    public void Load()
    {
        moneyPerMonth = DataSerializer.Load("moneyPerMonth", default(Dictionary<int, long>));
        ledger = DataSerializer.Load("ledger", default(List<Ledger>));
    }
    
    private void Start()
    {
        // Subscribes in Start, so GameManager.singleton must exist by then.
        GameManager.singleton.onDayPassed += OnDayPassed;
    }
    
    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        // Records the balance only on the first day of each month.
        if (GameManager.singleton.currentTime.Day == 1)
        {
            moneyPerMonth[GameManager.singleton.currentTime.Year * 100 + GameManager.singleton.currentTime.Month] =
                GameManager.singleton.currentMoney;
        }
    }
}
