/*
 * Owns the employee inspiration dialog. ShowInspireDialog opens inspireUI; while it is open,
 * UIManager ignores Escape.
 */
using UnityEngine;

public class EmployeeInspirationManager : SingletonBehaviour<EmployeeInspirationManager>
{
    public GameObject inspireUI;

    public void ShowInspireDialog()
    {
        Util.ShowBounced(inspireUI.transform);
    }
}
