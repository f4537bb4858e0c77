/*
 * Sums the monthly rent of listed offices that are active and unlocked, plus every hired
 * employee's salary, and shows both in the notice text. A bankruptcy countdown is appended while
 * money is negative. OnDayPassed recomputes this each day and deducts and records both sums on the
 * first day of the month. On the first day of the year it also shows a dialog with the year and
 * rent.
 */
using System.Collections;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UI;
using UnityEngine;

public class RentManager : SingletonBehaviour<RentManager>
{
    public RentController[] rentControllers;
    public int rentPerBlock = 1000;
    public float multiPerYear = 2f;
    public TextMeshProUGUI notifyText;

    private void Reset()
    {
        // gather all RentControllers in scene
        rentControllers = FindObjectsByType<RentController>(FindObjectsSortMode.None);
    }

    /// <summary>
    /// Two empty frames pass before the first refresh, so the totals are read after other objects'
    /// Start methods on the first frame have run.
    /// </summary>
    private IEnumerator Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
        yield return null;
        yield return null;
        RefreshUI();
    }

    private void RefreshUI()
    {
        long rentSum = 0;
        foreach (var controller in rentControllers)
        {
            // The year count indexes rentPerMonth, so each controller's array must have an entry
            // for every year reached.
            if (controller.isActiveAndEnabled && controller.officeUnlocker.unlocked)
                rentSum += controller.rentPerMonth[GameManager.singleton.yearCnt];
        }
        long salarySum = EmployeeManager.singleton.hiredEmployees.Sum(x => x.employeeData.salary);
        notifyText.text = Util.Loc("officeRent", rentSum, salarySum);
        if (GameManager.singleton.currentMoney < 0)
        {
            notifyText.text += "\n" + string.Format(LocalizationManager.Localize("untilBankrupt"),
                GameManager.singleton.untilBankruptDays);
        }
    }

    private void OnDayPassed()
    {
        long rentSum = 0;
        foreach (var controller in rentControllers)
        {
            if (controller.isActiveAndEnabled && controller.officeUnlocker.unlocked)
                rentSum += controller.rentPerMonth[GameManager.singleton.yearCnt];
        }

        long salarySum = EmployeeManager.singleton.hiredEmployees.Sum(x => x.employeeData.salary);
        notifyText.text = Util.Loc("officeRent", rentSum, salarySum);
        if (GameManager.singleton.currentMoney < 0)
        {
            notifyText.text += "\n" + string.Format(LocalizationManager.Localize("untilBankrupt"),
                GameManager.singleton.untilBankruptDays);
        }

        // Totals are recomputed before this check so the text updates daily, but money only moves
        // on day 1 of the month; the paid message appears only if money is still non-negative
        // after both deductions.
        if (GameManager.singleton.currentTime.Day == 1)
        {
            GameManager.singleton.currentMoney -= rentSum;
            GameManager.singleton.currentMoney -= salarySum;
            StatisticsManager.singleton.RecordLedger("officeRent2", -rentSum);
            StatisticsManager.singleton.RecordLedger("salary", -salarySum);
            if (GameManager.singleton.currentMoney >= 0)
            {
                MessageUI.singleton.ShowMessage(
                    string.Format(LocalizationManager.Localize("RentSalaryPaid"), rentSum + salarySum), 15f);
            }
        }

        if (GameManager.singleton.currentTime.DayOfYear == 1)
        {
            Dialog.singleton.Show(LocalizationManager.Localize("congrats"),
                string.Format(LocalizationManager.Localize("newOfficeRent"), GameManager.singleton.currentTime.Year,
                    rentSum), LocalizationManager.Localize("ok"));
        }
    }
}
