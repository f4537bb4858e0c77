/*
 * Shows a tooltip above one employee on the canvas with its name, ability and efficiency,
 * personality and specialty. The tooltip follows that employee every frame until Hide is called
 * for the same employee.
 */
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using UI;
using UnityEngine;

public class EmployeeDetailUI : SingletonBehaviour<EmployeeDetailUI> {
    public TMPro.TextMeshProUGUI nameText;
    public TMPro.TextMeshProUGUI boostText;
    public TMPro.TextMeshProUGUI personalityText;
    public TMPro.TextMeshProUGUI specialtyText;

    private Employee _employee;

    public void Show(Employee employee) {
        _employee = employee;
        // Placed one world unit above the employee and converted to canvas coordinates; Update
        // repeats this so the panel tracks the employee as it moves.
        transform.position = CanvasManager.singleton.WorldPosToCanvasPos(employee.transform.position + Vector3.up);
        nameText.text =
            $"<sprite={employee.employeeData.type + 4} tint> {employee.employeeData.name.Loc()}";
        // A running tween, such as a hide, is completed first so it does not compete with the
        // bounce-in.
        if (DOTween.IsTweening(transform)) {
            transform.DOKill(true);
        }

        boostText.text = string.Format("ability".Loc(), employee.employeeData.ability) +
                         Util.Loc("efficiency", employee.boostMultiplier * 100);
        personalityText.text = $"personality{employee.employeeData.personality}".Loc();
        specialtyText.text = Util.Loc(((PhoneType)employee.employeeData.specialty).ToString());

        Util.ShowBounced(transform);
    }

    public void Hide(Employee employee) {
        // Hide requests from any employee other than the one shown are ignored, so a late hide
        // from a previous employee cannot close the current tooltip.
        if (_employee != employee) return;
        if (DOTween.IsTweening(transform)) {
            transform.DOKill(true);
        }

        _employee = null;
        transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
    }

    private void Update() {
        if (!_employee) return;
        transform.position = CanvasManager.singleton.WorldPosToCanvasPos(_employee.transform.position + Vector3.up);
    }
}
