/*
 * Offers to poach one employee from another company for a fee. Show builds a dropdown from the
 * first three poachable employees of that company that are still in the free pool, and keeps each
 * fee and employee id in lists aligned with the options. Poach reads the selected index from those
 * lists and opens a dialog whose outcomes charge either the full fee or a cancel share.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using Beans;
using TMPro;
using UI;
using UnityEngine;

public class PoachUI : MonoBehaviour
{
    public TMP_Dropdown budgetDropdown;
    public TextMeshProUGUI title;
    public float[] budgets;
    private CompanyInfo _companyInfo;

    /// <summary>
    /// The three lists run in parallel: entry i of each belongs to dropdown option i.
    /// </summary>
    private List<string> _options = new();
    private List<long> _fees = new();
    private List<int> _empIds = new();
    public float cancelFeePercent = 0.1f;

    public void Show(CompanyInfo companyInfo)
    {
        _companyInfo = companyInfo;
        title.text = Util.Loc("poachFrom", companyInfo.name);
        budgetDropdown.ClearOptions();
        _options.Clear();
        _fees.Clear();
        _empIds.Clear();
        for (int i = 0; i < 3; i++)
        {
            if (_companyInfo.poachEmployees.Length <= i)
            {
                break;
            }

            var empId = _companyInfo.poachEmployees[i];

            if (EmployeeManager.singleton.freeEmployees.ContainsKey(empId))
            {
                // The fee is that slot's budget share of the company's money, scaled and
                // truncated. Example: a budget of 0.1 on 1,000,000 with a multiplier of 1 gives
                // 100,000.
                var fee = (long)(budgets[i] * companyInfo.currentMoney * OtherCompanyManager.singleton.moneyMulti);
                _options.Add($"<sprite=0>{fee:n0}");
                _fees.Add(fee);
                _empIds.Add(empId);
            }
        }

        // When there is nothing to offer, the panel is never shown.
        if (_options.Count <= 0)
        {
            Toast.instance.Show(Util.Loc("poachedAll", companyInfo.name), 3);
            return;
        }

        Util.ShowBounced(transform);

        budgetDropdown.AddOptions(_options);
    }

    public void Hide()
    {
        Util.HideTween(transform);
    }

    public void Poach()
    {
        var fee = _fees[budgetDropdown.value];
        if (GameManager.singleton.currentMoney < fee)
        {
            Toast.instance.Show(Util.Loc("insufficientFunds"), 3);
            return;
        }

        if (_companyInfo.poachEmployees.Length <= budgetDropdown.value)
        {
            Debug.LogError($"no poach emp index: {budgetDropdown.value} for company {_companyInfo.name}");
            return;
        }

        var empIndex = _empIds[budgetDropdown.value];

        var data = EmployeeManager.singleton.allEmployees[empIndex];
        var type = TranslationManager.singleton.jobToChinese[(int)data.type];

        var abilityLine = Util.Loc("abilitySalary", Util.Loc(data.name), data.ability, type, data.salary, Util.Loc($"personality{data.personality}"), Util.Loc(((PhoneType)data.specialty).ToString()));
        // Hiring passes TryHireEmployee two callbacks, one taking the full fee and one taking the
        // cancel share. Declining also takes the cancel share, for example 10,000 on a 100,000 fee
        // at 0.1.
        Dialog.singleton.Show(Util.Loc("poach"), 
            Util.Loc("poachText", _companyInfo.name, abilityLine, cancelFeePercent),
            Util.Loc("hire"), () => {
                EmployeeManager.singleton.TryHireEmployee(empIndex, () =>
                {
                    GameManager.singleton.currentMoney -= fee;
                }, () =>
                {
                    GameManager.singleton.currentMoney -= (long)(fee * cancelFeePercent);
                });
            }
            , Util.Loc("nope"), () =>
            {
                GameManager.singleton.currentMoney -= (long)(fee * cancelFeePercent);
            }
            );
        // The panel hides as soon as the dialog opens, before the player makes any choice.
        Util.HideTween(transform);
    }
}
