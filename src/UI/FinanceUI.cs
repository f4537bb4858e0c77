/*
 * Fills the finance panel's text blocks each time it is enabled: outstanding loans, investments, a
 * company summary and a yearly ledger. One StringBuilder is cleared and reused by each refresh in
 * turn. The ledger opens on the current year, and AddLedgerYear moves it within the range from the
 * start year to the current year. The left and right page-turn objects appear only when an earlier
 * or later year exists.
 */
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;

namespace UI
{
    public class FinanceUI : MonoBehaviour
    {
        public TextMeshProUGUI loanText;
        public TextMeshProUGUI investmentText;
        public TextMeshProUGUI infos;
        public TextMeshProUGUI ledger;
        public TextMeshProUGUI ledgerIncome;
        public TextMeshProUGUI ledgerExpenses;

        public GameObject ledgerLPage;
        public GameObject ledgerRPage;
        /// <summary>
        /// The ledger year currently shown.
        /// </summary>
        private int _ledgerYear;
        public TextMeshProUGUI ledgerTitle;
        /// <summary>
        /// Each refresh clears this first, so the empty-length checks below see only that refresh's
        /// own lines.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();

        private void OnEnable()
        {
            RefreshLoans();
            RefreshInvestments();
            RefreshInfos();
            _ledgerYear = GameManager.singleton.currentTime.Year;
            RefreshLedger();
        }

        private void RefreshInfos()
        {
            _stringBuilder.Clear();
            _stringBuilder.AppendLine(Util.Loc("companyRegion",
                Util.Loc(SellCountCalculator.singleton.currentContinent.continentName)));
            _stringBuilder.AppendLine(Util.Loc("companyDirection") + ": " +
                                      Util.Loc(PerkManager.singleton.currentPerk.perkName));
            _stringBuilder.AppendLine(string.Format(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("totalEmployeeAbility"), EmployeeManager.singleton.hiredEmployees.Sum(emp => emp.employeeData.ability)));
            // Additions are scaled by 100 to show percentages, e.g. 0.15 becomes 15.
            _stringBuilder.AppendLine(Util.Loc("salesBonus",StatAdditionManager.GetAddition(StatAddition.Stat.Sales)*100f));
            _stringBuilder.AppendLine(Util.Loc("fanConversionRateBonus", StatAdditionManager.GetAddition(StatAddition.Stat.Fan)*100f));
            _stringBuilder.AppendLine(Util.Loc("luckBonus", StatAdditionManager.GetAddition(StatAddition.Stat.Luck)*100f));
            infos.text = _stringBuilder.ToString();
        }

        private void RefreshLoans()
        {
            _stringBuilder.Clear();
            foreach (Loan loan in LoanManager.singleton.loans)
            {
                _stringBuilder.AppendLine( string.Format(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("repaymentFunds"), loan.dueDay, loan.amount));
            }
            // An empty builder means there are no loans, so the placeholder text is shown instead.
            if (_stringBuilder.Length <= 0)
            {
                _stringBuilder.AppendLine(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("nothingHere"));
            }
            loanText.text = _stringBuilder.ToString();
        }

        private void RefreshInvestments()
        {
            _stringBuilder.Clear();
            foreach (Investment investment in LoanManager.singleton.investments)
            {
                // The percent field is a fraction, e.g. 0.1 is shown as 10.
                _stringBuilder.AppendLine(string.Format(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("sellEquityPercentageGetFunding"), investment.investDay,investment.percent*100,investment.amount));
            }
            if (_stringBuilder.Length <= 0)
            {
                _stringBuilder.AppendLine(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("nothingHere"));
            }
            investmentText.text = _stringBuilder.ToString();
        }
        void RefreshLedger()
        {
            long income = 0;
            long expense = 0;
            ledgerTitle.text = Util.Loc("ledger",_ledgerYear);
            // Each page-turn object is shown only when that direction has another year inside the
            // allowed range.
            ledgerLPage.SetActive(
                _ledgerYear > GameManager.singleton.startTime.Year);
            ledgerRPage.SetActive(
                _ledgerYear < GameManager.singleton.currentTime.Year);
            _stringBuilder.Clear();
            foreach (StatisticsManager.Ledger entry in StatisticsManager.singleton.ledger)
            {
                // Only entries dated in the selected year are listed and totalled.
                if (entry.date.Year == _ledgerYear)
                {
                    _stringBuilder.AppendLine(
                        $"{entry.date.ToShortDateString()}  {Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(entry.reason)}  {entry.amount:n0}");
                    // Positive amounts count as income; other amounts are subtracted, so expense
                    // builds up as a positive total, e.g. an entry of -500 adds 500 and an entry
                    // of 0 adds nothing.
                    if (entry.amount > 0)
                    {
                        income += entry.amount;
                    }
                    else
                    {
                        expense -= entry.amount;
                    }
                }
            }
            if (_stringBuilder.Length <= 0)
            {
                _stringBuilder.AppendLine(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("nothingHere"));
            }
            ledger.text = _stringBuilder.ToString();
            ledgerIncome.text = $"{Util.Loc("income")}: {income:n0}";
            ledgerExpenses.text = $"{Util.Loc("expense")}: {expense:n0}";
        }
        public void AddLedgerYear(int delta)
        {
            _ledgerYear += delta;
            // Clamps to the game's year range, e.g. a delta of -1 while on the start year stays on
            // the start year.
            _ledgerYear = Mathf.Clamp(_ledgerYear, GameManager.singleton.startTime.Year,
                GameManager.singleton.currentTime.Year);
            RefreshLedger();
        }
    }
}
