/*
 * Shows a set of action buttons over the selected grid item and runs the chosen action: move it,
 * delete it after a confirm dialog, store it in the warehouse, show the desk employee's stats, or
 * swap desk staff. A swap takes two steps. OnSwapEmployeeClicked remembers the first desk in
 * _swapTarget, and the next SelectGridItem on another desk exchanges the employees and ends swap
 * mode. SelectGridItem and Deselect share one DOTween sequence that scales the buttons in or out.
 * Most actions end by clearing the selection through SelectableObject.Clear.
 */
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using Office;
using UnityEngine;

namespace UI
{
    public class GridItemSelectionUI : SingletonBehaviour<GridItemSelectionUI>
    {
        /// <summary>
        /// Set by SelectGridItem and cleared by Deselect; Update follows _gridItem only while it is
        /// true.
        /// </summary>
        private bool _isShowing;

        public CanvasGroup canvasGroup;
        public GameObject showStatButton;
        public GameObject swapEmpButton;
        public GameObject warehouseButton;
        public Transform[] buttons;

        private GridItem _gridItem;
        private WorkDesk _workDesk;
        /// <summary>
        /// The first desk of a staff swap; while it is non-null swap mode is active, and
        /// CancelSwapClicked clears it.
        /// </summary>
        private WorkDesk _swapTarget;

        /// <summary>
        /// Shared by the show and hide animations so that each can kill the other's running tween.
        /// </summary>
        private Sequence _seq;

        protected override void Awake()
        {
            base.Awake();
            // The warehouse button appears only when the "warehouse" key exists.
            warehouseButton.SetActive(Util.HasKey("warehouse"));
        }

        /// <summary>
        /// Also called after a finished swap, so the hint, the cancel button and swap mode are
        /// cleared together.
        /// </summary>
        public void CancelSwapClicked()
        {
            Hint.singleton.Hide();
            _swapTarget = null;
            CancelButton.singleton.Hide();
        }

        public void OnMoveItemClicked()
        {
            if (!_gridItem)
            {
                return;
            }

            ItemPlaceManager.singleton.MoveItem(_gridItem);
            SelectableObject.Clear();
        }

        public void OnShowEmployeeStatClicked()
        {
            if (!_workDesk)
            {
                return;
            }

            if (!_workDesk.employeeOnDesk)
            {
                Toast.instance.Show(LocalizationManager.Localize("noEmployeeOnTable"),
                    3f);
                return;
            }

            EmployeeStatUI.ShowSingleEmployeeStat(_workDesk.employeeOnDesk.employeeData);
            SelectableObject.Clear();
        }

        public void OnSwapEmployeeClicked()
        {
            if (!_workDesk)
            {
                return;
            }

            if (!_workDesk.employeeOnDesk)
            {
                Toast.instance.Show(LocalizationManager.Localize("noEmployeeOnTable"),
                    3f);
                return;
            }

            Hint.singleton.Show(LocalizationManager.Localize("clickPositionToSwap"));
            CancelButton.singleton.Show(CancelSwapClicked);
            _swapTarget = _workDesk;
            SelectableObject.Clear();
        }

        public void OnDeleteClicked()
        {
            if (!_gridItem)
            {
                return;
            }

            // A desk that still has an employee cannot be removed; items without a WorkDesk skip
            // this check.
            if (_workDesk)
            {
                if (_workDesk.employeeOnDesk)
                {
                    Toast.instance.Show(LocalizationManager.Localize("cannotRemoveTableWithEmployee"),
                        3f);
                    return;
                }
            }

            // Nothing is deleted until the confirm callback runs, and that callback clears the
            // selection before deleting the item.
            Dialog.singleton.Show(LocalizationManager.Localize("sureToRemoveTitle"),
                string.Format(LocalizationManager.Localize("sureToRemove",
                    LocalizationManager.Localize(_gridItem.furName))),
                LocalizationManager.Localize("confirmDelete"),
                () =>
                {
                    SelectableObject.Clear();
                    _gridItem.Delete();
                },
                LocalizationManager.Localize("cancel"));
        }

        public void OnWarehouseClicked()
        {
            if (!_gridItem)
            {
                return;
            }

            // Same employee check as delete, done before the item goes to the warehouse.
            if (_workDesk)
            {
                if (_workDesk.employeeOnDesk)
                {
                    Toast.instance.Show(LocalizationManager.Localize("cannotRemoveTableWithEmployee"),
                        3f);
                    return;
                }
            }

            WarehouseManager.singleton.AddGridItemToWarehouse(_gridItem);
            SelectableObject.Clear();
        }

        private void Update()
        {
            if (_isShowing)
            {
                transform.position =
                    CanvasManager.singleton.WorldPosToCanvasPos(_gridItem.transform.position + Vector3.up);
            }
        }

        public void SelectGridItem(GridItem gridItem)
        {
            _isShowing = true;
            _gridItem = gridItem;
            _workDesk = _gridItem.GetComponent<WorkDesk>();

            // buttons[0] is hidden while an item is being placed.
            buttons[0].gameObject.SetActive(!ItemPlaceManager.singleton.isPlacing);

            if (_workDesk)
            {
                //swap with selected
                if (_swapTarget != null)
                {
                    // Picking the same desk again ends swap mode without moving anyone.
                    if (_swapTarget != _workDesk)
                    {
                        // The first desk's employee is read before any change, because the else
                        // branch empties that desk.
                        var originalWorkDeskEmployee = _swapTarget.employeeOnDesk;
                        // Example: desk A holds Ann and desk B holds Bob; Bob is assigned to A,
                        // then Ann to B. If B is empty, A is emptied and Ann moves to B.
                        if (_workDesk.employeeOnDesk)
                        {
                            _workDesk.employeeOnDesk.AssignDesk(_swapTarget);
                        }
                        else
                        {
                            _swapTarget.employeeOnDesk = null;
                        }

                        if (originalWorkDeskEmployee)
                        {
                            originalWorkDeskEmployee.AssignDesk(_workDesk);
                        }
                    }

                    CancelSwapClicked();
                }
            }

            // The stat and swap buttons show only for a desk with an employee, and they are
            // checked after any swap so they match the new occupant.
            showStatButton.SetActive(_workDesk != null && _workDesk.employeeOnDesk != null);
            swapEmpButton.SetActive(_workDesk != null && _workDesk.employeeOnDesk != null);

            canvasGroup.alpha = 1f;
            canvasGroup.blocksRaycasts = true;
            transform.position = CanvasManager.singleton.WorldPosToCanvasPos(gridItem.transform.position + Vector3.up);
            // A running tween is killed so that it does not fight the new scale animation.
            if (_seq.IsActive() && _seq.IsPlaying() && !_seq.IsComplete())
            {
                _seq.Kill();
            }

            _seq = DOTween.Sequence();

            foreach (var button in buttons)
            {
                // Join starts every button's 0.2 s scale together instead of one after another.
                _seq.Join(button.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack));
            }
        }

        public void Deselect()
        {
            _isShowing = false;
            if (_seq.IsActive() && _seq.IsPlaying() && !_seq.IsComplete())
            {
                _seq.Kill();
            }

            _seq = DOTween.Sequence();

            foreach (var button in buttons)
            {
                _seq.Join(button.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine));
            }

            // The group stays visible and clickable until the shrink finishes. The canvasGroup
            // check skips the change if the group is already destroyed.
            _seq.OnComplete(() =>
            {
                if (canvasGroup)
                {
                    canvasGroup.alpha = 0f;
                    canvasGroup.blocksRaycasts = false;
                }
            });
        }
    }
}
