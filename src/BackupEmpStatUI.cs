using System.Collections.Generic;
using UnityEngine;

public class BackupEmpStatUI : MonoBehaviour
{
    public UI.EmployeeStatUI statUI;
    public void OnHireBtnClicked()
    {
        SingletonBehaviour<UI.UIManager>.singleton.ClearShowing(true);
        SingletonBehaviour<EmployeeManager>.singleton.TryHireEmployee(statUI.employeeData.id, () => { SingletonBehaviour<EmployeeManager>.singleton.backupEmployees.Remove(statUI.employeeData); }, null, false);
    }
}
