/*
 * Hires the employee shown in statUI from the backup pool after closing open UI; the success
 * callback removes that employee from backupEmployees.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackupEmpStatUI : MonoBehaviour
{
    public UI.EmployeeStatUI statUI;
    public void OnHireBtnClicked()
    {
        UI.UIManager.singleton.ClearShowing(true);
        EmployeeManager.singleton.TryHireEmployee(statUI.employeeData.id, () => { EmployeeManager.singleton.backupEmployees.Remove(statUI.employeeData); }, null, false);
    }
}
