/*
 * Tracks the player's loans and investments and persists both lists under the keys "loans" and
 * "investments". Taking a loan or an investment adds the cash at once and records a ledger entry.
 * A loan then stores its repayment total, which OnDayPassed, hooked to GameManager's daily event,
 * deducts once the due date is reached. Two months before a due date the player is warned if cash
 * does not exceed the amount owed.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using ToolBox.Serialization;
using UI;
using UnityEngine;

public class LoanManager : SingletonBehaviour<LoanManager>
{
    private List<Loan> _loans = new List<Loan>();
    private List<Investment> _investments = new List<Investment>();
    public List<Investment> investments => _investments;
    public List<Loan> loans => _loans;
        
    public void Save()
    {
        DataSerializer.Save("loans", loans);
        DataSerializer.Save("investments", investments);
    }
        
    public void Load()
    {
        // A null default lets a missing key fall back to an empty list, so the lists are non-null
        // after Load.
        _loans = DataSerializer.Load("loans", (List<Loan>) null) ?? new List<Loan>();
        _investments = DataSerializer.Load("investments", (List<Investment>) null) ?? new List<Investment>();
    }

    public void AddLoan(int amount, DateTime dueDay, float interest)
    {
        GameManager.singleton.currentMoney += amount;
        StatisticsManager.singleton.RecordLedger("loan", amount);
        // The stored debt is the principal times interest, rounded up: borrowing 1000 at 1.2
        // records 1200 to repay, while only 1000 was credited above.
        _loans.Add(new Loan()
        {
            amount = Mathf.CeilToInt(amount * interest),
            dueDay = dueDay
        });
    }

    private void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        for (int i = 0; i < _loans.Count; i++)
        {
            // The date is compared for equality, so the warning fires only on the exact day two
            // months ahead, and only when cash is at or below the debt.
            if (_loans[i].dueDay.AddMonths(-2) == GameManager.singleton.currentTime && 
                GameManager.singleton.currentMoney <= loans[i].amount)
            {
                Dialog.singleton.Show(LocalizationManager.Localize("loanReminder"), string.Format(LocalizationManager.Localize("bankruptcyRisk"), _loans[i].amount), LocalizationManager.Localize("Noted"));
            }
            
            if (_loans[i].dueDay <= GameManager.singleton.currentTime)
            {
                GameManager.singleton.currentMoney -= _loans[i].amount;
                StatisticsManager.singleton.RecordLedger("loan", -_loans[i].amount);
                MessageUI.singleton.ShowMessage(Util.Loc("repaidLoanFunds", loans[i].amount), 15f);
                // Decrementing i after removal keeps the loop from skipping the loan that slides
                // into this index.
                _loans.RemoveAt(i--);
            }
        }
    }

    public void GetInvested(int amount, float percent)
    {
        StatisticsManager.singleton.RecordLedger("getInvestment", amount);
        GameManager.singleton.currentMoney += amount;
        // The investor's share adds to GameManager's invested percentage, and investDay records
        // the game time when it was taken.
        GameManager.singleton.investedPercentage += percent;
        _investments.Add(new Investment()
        {
            amount = amount,
            percent = percent,
            investDay = GameManager.singleton.currentTime
        });
    }
}
