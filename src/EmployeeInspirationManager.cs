/*
 * Owns the employee inspiration dialog. ShowInspireDialog opens inspireUI; while it is open,
 * UIManager ignores Escape. HideInspireDialog is the dialog's close button.
 */
using UnityEngine;

public class EmployeeInspirationManager : SingletonBehaviour<EmployeeInspirationManager>
{
    public GameObject inspireUI;

    public void ShowInspireDialog()
    {
        Util.ShowBounced(inspireUI.transform);
    }

    public void HideInspireDialog()
    {
        inspireUI.SetActive(false);
    }
}
