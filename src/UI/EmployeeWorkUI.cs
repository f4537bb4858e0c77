/*
 * Drives the in-world feedback for one seated employee. It spawns a pooled contribution bubble for
 * each contribute event and makes the desk hop whenever the employee's id, boost multiplier or
 * ability differs from the cached value. These values are polled every frame in Update. It also
 * opens the detail panel when the desk's selectable enters the Hovered state and hides it when the
 * desk leaves that state. The event subscription made in Start is removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;

namespace UI
{
    public class EmployeeWorkUI : MonoBehaviour
    {
        public Employee employee;
        /// <summary>
        /// Cached copies compared against the live employee each frame to detect changes.
        /// </summary>
        private float _boostMultiplier;
        private int _id;
        private float _ability;
        private bool _hovered;

        void Start()
        {
            employee.onEmployeeContribute += OnEmployeeContribute;
            gameObject.name = LocalizationManager.Localize(employee.employeeData.name);
            // An initial hop when the component starts.
            OnDataChanged();
        }

        void OnDestroy()
        {
            employee.onEmployeeContribute -= OnEmployeeContribute;
        }

        void OnDataChanged()
        {
            // Finishes any running hop first, so back-to-back changes cannot start a jump from a
            // mid-air position and leave the desk displaced.
            employee.desk.transform.DOComplete(false);
            employee.desk.transform.DOJump(employee.desk.transform.position, 0.2f, 1, 0.25f, false);
        }

        void OnEmployeeContribute(int spriteIndex, int amount, TaskData task)
        {
            ObjectPooler.SharedInstance.GetPooledObject(1).GetComponent<ContributeBubbleUI>()
                .Init(employee.transform, spriteIndex, amount, task, true);
        }

        void Update()
        {
            if (employee.id != _id)
            {
                _id = employee.id;
                OnDataChanged();
            }

            // Compares with a 0.001 tolerance instead of exact equality, since these are floats.
            if (Math.Abs(_boostMultiplier - employee.boostMultiplier) > 0.001)
            {
                _boostMultiplier = employee.boostMultiplier;
                OnDataChanged();
            }

            if (Math.Abs(_ability - employee.employeeData.ability) > 0.001)
            {
                _ability = employee.employeeData.ability;
                OnDataChanged();
            }

            // Acts only when the hover state changes, so Show and Hide run once per enter or exit
            // rather than every frame.
            if (_hovered != (employee.desk.gridItem.selectableObject.selectState ==
                             SelectableObject.SelectState.Hovered))
            {
                _hovered = employee.desk.gridItem.selectableObject.selectState ==
                           SelectableObject.SelectState.Hovered;
                if (_hovered)
                {
                    EmployeeDetailUI.singleton.Show(employee);
                }
                else
                {
                    EmployeeDetailUI.singleton.Hide(employee);
                }
            }
        }
    }
}
