/*
 * Shows a paged, sortable and filterable list of employees drawn from the hired, backup or full
 * list chosen by showType. Each time the object is enabled it copies that list, sorts it by
 * ability and shows page one. The dropdowns and page buttons then re-sort, refilter or change
 * pages, and Refresh maps the current page onto the fixed set of stat slots. The callback passed
 * to Show runs once when the object is disabled, and firing an employee from any slot closes the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

namespace UI
{
    public class EmployeeListUI : MonoBehaviour
    {
        public enum ShowType
        {
            Hired,
            Backup,
            All
        }

        public ShowType showType;
        public EmployeeStatUI[] employeeStatUis;

        public List<EmployeeData> empToShow;

        public Button previousButton;
        public Button nextButton;

        public TMP_Dropdown orderDropdown;
        public TMP_Dropdown filterDropdown;

        private int _order;
        private int _filter;
        private int _page;
        /// <summary>
        /// Index 0 sorts by ability from high to low and index 1 by personality from low to high,
        /// matching the order dropdown's options.
        /// </summary>
        public Comparison<EmployeeData>[] orderFunctions = new[]
        {
            new Comparison<EmployeeData>((a, b) => b.ability.CompareTo(a.ability)),
            new Comparison<EmployeeData>((a, b) => a.personality.CompareTo(b.personality))
        };

        public Action _onClosed;
        /// <summary>
        /// Returns the manager's list itself; callers copy it with ToList before sorting so the
        /// manager's order is left alone.
        /// </summary>
        public List<EmployeeData> employees
        {
            get
            {
                switch (showType)
                {
                    case ShowType.Hired:
                        return EmployeeManager.singleton.hiredEmployeesData;
                    case ShowType.Backup:
                        return EmployeeManager.singleton.backupEmployees;
                    case ShowType.All:
                        return EmployeeManager.singleton.allEmployees;
                    default:
                        return null;
                }
            }
        }

        private void Awake()
        {
            foreach (var statUI in employeeStatUis)
            {
                statUI.onFired += OnFired;
            }

            filterDropdown.ClearOptions();
            orderDropdown.ClearOptions();

            orderDropdown.AddOptions(new List<string>
            {
                "ability2".Loc(),
                "personality".Loc()
            });

            // ChangeFilter treats option n above 0 as employee type n - 1, so these labels must
            // stay in the order of that type's values.
            filterDropdown.AddOptions(new List<string>
            {
                "all".Loc(),
                "prodMgr".Loc(),
                "hwEngineer".Loc(),
                "swEngineer".Loc(),
                "designer".Loc()
            });
        }

        private void OnDestroy()
        {
            foreach (var statUI in employeeStatUis)
            {
                statUI.onFired -= OnFired;
            }
        }

        private void OnFired()
        {
            Close();
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; it collects every
        /// stat slot, inactive ones too.
        /// </summary>
        private void Reset()
        {
            employeeStatUis = GetComponentsInChildren<EmployeeStatUI>(true);
        }

        public void NextPage()
        {
            // Page size is the slot count: with 8 slots and 20 employees the pages are 0 to 2, and
            // on page 2 the check (2 + 1) * 8 = 24 >= 20 stops further paging.
            if ((_page + 1) * employeeStatUis.Length >= empToShow.Count)
                return;
            _page++;
            Refresh();
            nextButton.interactable = (_page + 1) * employeeStatUis.Length < empToShow.Count;
        }

        public void PreviousPage()
        {
            if (_page <= 0)
                return;
            _page--;
            Refresh();
            previousButton.interactable = _page > 0;
        }

        public void Show(Action onClosed)
        {
            _onClosed = onClosed;
            // An already open list only gets its callback replaced.
            if (!gameObject.activeSelf)
            {
                UIManager.singleton.Switch(gameObject, true);
            }
        }

        public void Close()
        {
            UIManager.singleton.ClearShowing();
        }

        /// <summary>
        /// Each opening starts on page 0, ordered by ability and unfiltered.
        /// </summary>
        private void OnEnable()
        {
            _page = 0;
            _order = 0;
            filterDropdown.value = 0;
            orderDropdown.value = 0;
            empToShow = employees.ToList();
            empToShow.Sort(orderFunctions[0]);
            Refresh();
        }

        private void OnDisable()
        {
            // The callback is cleared after one call so a later disable does not run an old
            // callback.
            _onClosed?.Invoke();
            _onClosed = null;
        }

        public void ChangeOrder(int order)
        {
            _order = order;
            _page = 0;
            // Re-sorting restarts at page 0 but keeps the current filter, since empToShow already
            // holds only the filtered employees.
            empToShow.Sort(orderFunctions[_order]);
            Refresh();
        }

        public void ChangeFilter(int filter)
        {
            _filter = filter;
            if (_filter == 0)
            {
                empToShow = employees.ToList();
            }
            else
            {
                // Filter 2, for example, keeps employees whose type value is 1.
                empToShow = employees.Where(x => (int)x.type == filter - 1).ToList();
            }

            empToShow.Sort(orderFunctions[_order]);
            _page = 0;
            Refresh();
        }

        private void Refresh()
        {
            for (var i = 0; i < employeeStatUis.Length; i++)
            {
                // Slot i on page p shows employee p * slots + i, and slots past the end of the
                // list are hidden.
                var index = _page * employeeStatUis.Length + i;
                if (empToShow.Count > index)
                {
                    employeeStatUis[i].gameObject.SetActive(true);
                    employeeStatUis[i].Init(empToShow[index], false);
                }
                else
                {
                    employeeStatUis[i].gameObject.SetActive(false);
                }
            }

            previousButton.interactable = _page > 0;
            nextButton.interactable = (_page + 1) * employeeStatUis.Length < empToShow.Count;
        }
    }
}
