/*
 * Shows a dropdown for moving an employee to another job. Show lists each job other than the
 * current one for which a transfer card of the matching type is held, keeping _jobs and _options
 * in the same order so the dropdown index maps back to a job. Transfer posts a message, changes
 * the type, spends one card, runs the callback and hides the panel.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;
using UI;
using UnityEngine;

public class TransferJobUI : SingletonBehaviour<TransferJobUI>
{
    public TMP_Dropdown dropdown;

    private EmployeeData _employeeData;

    private Action _onTransfer;

    private List<EmployeeType> _jobs = new List<EmployeeType>();

    private List<string> _options = new List<string>();
    
    public TransferCardType GetCardTypeByJob(EmployeeType job)
    {
        switch (job)
        {
            // Product managers need a Special card; every other job uses a Common one.
            case EmployeeType.ProductManager:
                return TransferCardType.Special;
            default:
                return TransferCardType.Common;
        }
    }

    public void Show(EmployeeData employeeData,Action onTransfer)
    {
        _onTransfer = onTransfer;
        transform.SetAsLastSibling();
        transform.DOScale(Vector3.one, .2f).SetEase(Ease.OutBack);
        _employeeData = employeeData;
        _jobs.Clear();
        _options.Clear();
        // Job types 0 to 3 are checked; each label is the localized job name followed by the card
        // count in brackets, such as a name then (2).
        for (int i = 0; i < 4; i++)
        {
            var count = GameManager.singleton.GetTransferCardCnt(GetCardTypeByJob((EmployeeType)i));
            if (i != (int) employeeData.type &&
                GameManager.singleton.GetTransferCardCnt(GetCardTypeByJob((EmployeeType) i)) > 0)
            {
                _jobs.Add((EmployeeType)i);
                _options.Add(string.Format("{0}({1})",TranslationManager.singleton.jobToChinese[i], count));
            }
        }
        dropdown.ClearOptions();
        dropdown.AddOptions(_options);
    }

    public void Hide()
    {
        _onTransfer = null;
        transform.DOScale(Vector3.zero, .2f).SetEase(Ease.OutSine);
    }

    public void Transfer()
    {
        MessageUI.singleton.ShowMessage(LocalizationManager.Localize("jobChange",
            LocalizationManager.Localize(_employeeData.name),
            TranslationManager.singleton.jobToChinese[(int)_employeeData.type],
            TranslationManager.singleton.jobToChinese[(int)_jobs[dropdown.value]])
            ,15f);
        // The message above reads the old type, so it has to be built before this assignment.
        _employeeData.type = _jobs[dropdown.value];
        GameManager.singleton.AddTransferCard(GetCardTypeByJob(_jobs[dropdown.value]), -1);
        transform.DOScale(Vector3.one, .2f).SetEase(Ease.OutBack);
        // The callback runs before Hide, because Hide clears it.
        _onTransfer?.Invoke();
        Hide();
    }
}
