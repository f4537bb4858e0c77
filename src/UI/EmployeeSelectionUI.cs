/*
 * Lets the player pick exactly a required number of hired employees from pages of stat cards, then
 * saves the chosen ids along with their abilities and jobs and loads scene 0. Start caps the
 * required count at the hired count and wires each toggle to add or remove the id of the employee
 * its matching card currently shows. The confirm button becomes clickable only when the selection
 * size equals the required count. Paging changes _page and calls Refresh, which refills the cards
 * from hiredEmployees and re-syncs each toggle from selectedEmployeeIds, so selections survive
 * page changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ToolBox.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UI
{
    public class EmployeeSelectionUI : MonoBehaviour
    {
        /// <summary>
        /// A set, so re-adding an id already selected does not inflate the count checked against
        /// _empCnt.
        /// </summary>
        public HashSet<int> selectedEmployeeIds = new HashSet<int>();

        /// <summary>
        /// Card i pairs with toggle i, so both arrays must have the same length and order.
        /// </summary>
        public EmployeeStatUI[] employeeStatUis;
        public ToggleButton[] toggleButtons;
        public ConfirmableButton confirmButton;

        public Button previousButton;
        public Button nextButton;

        /// <summary>
        /// Zero-based page; the first hired employee on a page is at index _page *
        /// employeeStatUis.Length.
        /// </summary>
        private int _page;

        /// <summary>
        /// Number of employees that must be selected before confirming.
        /// </summary>
        private int _empCnt;

        private void Reset()
        {
            employeeStatUis = GetComponentsInChildren<EmployeeStatUI>(true);
            toggleButtons = GetComponentsInChildren<ToggleButton>(true);
        }

        // Start is called before the first frame update
        void Start()
        {
            // Uses 3 when GetInt falls back to the default it is given.
            _empCnt = Util.GetInt("startEmp", 3);
            // Caps the requirement so confirming stays reachable, e.g. a requirement of 3 with 2
            // hired becomes 2.
            if(_empCnt>EmployeeManager.singleton.hiredEmployees.Count)
            {
                _empCnt = EmployeeManager.singleton.hiredEmployees.Count;
            }
            // The selection starts empty, so the button stays off until a toggle changes the
            // count.
            confirmButton.button.interactable = false;
            for (int i = 0; i < toggleButtons.Length; i++)
            {
                // For-loop variables are shared across iterations, so each closure captures its
                // own copy of the slot index.
                int index = i;
                toggleButtons[i].onToggled += (isOn) =>
                {
                    if (isOn)
                    {
                        // Reads whichever employee the card in this slot was last given by
                        // Refresh, so a slot maps to different ids on different pages.
                        selectedEmployeeIds.Add(employeeStatUis[index].employeeData.id);
                    }
                    else
                    {
                        selectedEmployeeIds.Remove(employeeStatUis[index].employeeData.id);
                    }

                    confirmButton.text.text = Util.Loc("selected", selectedEmployeeIds.Count, _empCnt);
                    confirmButton.button.interactable = selectedEmployeeIds.Count == _empCnt;
                };
            }
            confirmButton.text.text = Util.Loc("selected", selectedEmployeeIds.Count, _empCnt);
            confirmButton.onClicked.AddListener(OnConfirmed);

        }

        List<int> _abilities = new List<int>();
        List<EmployeeType> _jobs = new List<EmployeeType>();

        private void OnConfirmed()
        {
            // ids, _abilities and _jobs are built from this one array, so entry i of each list
            // describes the same employee.
            int[] ids = selectedEmployeeIds.ToArray();
            DataSerializer.Save2("SelectedEmployees", ids);
            // ToDictionary throws on a repeated key, so hired employees must have unique ids.
            var empDatas = EmployeeManager.singleton.hiredEmployees
                .ToDictionary(x=>x.id,x=>x.employeeData);
            _abilities.Clear();
            _jobs.Clear();
            foreach (var key in ids)
            {
                _abilities.Add(empDatas[key].ability);
                _jobs.Add(empDatas[key].type);
            }
            DataSerializer.Save2("EmpAbilities", _abilities);
            DataSerializer.Save2("EmpJobs", _jobs);
            DataSerializer.DeleteAll();
            SceneManager.LoadScene(0);
        }

        public void NextPage()
        {
            // Stops at the last page, e.g. with 3 cards and 7 employees, page 2 gives 3 * 3 = 9 >=
            // 7 and returns.
            if ((_page + 1) * employeeStatUis.Length >= EmployeeManager.singleton.hiredEmployees.Count)
            {
                return;
            }
            _page++;
            Refresh();
            nextButton.interactable = (_page + 1) * employeeStatUis.Length < EmployeeManager.singleton.hiredEmployees.Count;
        }
        public void PreviousPage()
        {
            if (_page <= 0)
            {
                return;
            }
            _page--;
            Refresh();
            previousButton.interactable = _page > 0;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
        private void OnEnable()
        {
            // Each time the panel is shown, the cards are rebuilt for the current page.
            Refresh();
        }

        private void OnDisable()
        {
        }

        private void Refresh()
        {
            List<Employee> hiredEmployees = EmployeeManager.singleton.hiredEmployees;
            for (int i = 0; i < employeeStatUis.Length; i++)
            {
                int index = _page * employeeStatUis.Length + i;
                if (hiredEmployees.Count > index)
                {
                    employeeStatUis[i].gameObject.SetActive(true);
                    employeeStatUis[i].Init(hiredEmployees[index].employeeData);
                    // Restores the tick state from the set, so an employee selected on another
                    // page shows as selected again.
                    toggleButtons[i].SetIsOn(selectedEmployeeIds.Contains(hiredEmployees[index].id));
                }
                else
                {
                    // Hides slots past the end of the list, e.g. on the last page of 7 employees
                    // with 3 cards, slots 1 and 2.
                    employeeStatUis[i].gameObject.SetActive(false);

                }
            }
            previousButton.interactable = _page > 0;
            nextButton.interactable = (_page + 1) * employeeStatUis.Length < EmployeeManager.singleton.hiredEmployees.Count;
        }
    }

}
