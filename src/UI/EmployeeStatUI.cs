/*
 * Displays one employee's stats card, either inside a list or as a single shared pop-up that is
 * created lazily from a prefab. Showing the pop-up pauses the game, and Close resumes it and
 * shrinks the card before deactivating it. Init fills in the text, skin, experience bar and hints
 * and stores the data that renaming, job transfer, jumping and firing then act on. ChangeName
 * switches an inline edit mode on and off, suspending hotkeys and camera movement while the field
 * is open and saving the name when it is committed.
 */
using System;
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UI
{
    public class EmployeeStatUI : MonoBehaviour
    {
        /// <summary>
        /// A single instance shared by every ShowSingleEmployeeStat call and reused after it is
        /// hidden.
        /// </summary>
        private static EmployeeStatUI globalStat;
        public static bool isGlobalStatShowing
        {
            get
            {
                return globalStat && globalStat.isActiveAndEnabled;
            }
        }
        public static void ShowSingleEmployeeStat(EmployeeData employeeData)
        {
            if (!globalStat)
            {
                globalStat = Instantiate(EmployeeManager.singleton.statUIPrefab, CanvasManager.singleton.transform)
                .GetComponent<EmployeeStatUI>();
                globalStat.transform.localPosition = new Vector3(0, 0, -2000);
            }
            // Passing true shows the close button and hides the jump button.
            globalStat.Init(employeeData,true);

            // Paired with ResumeGame in Close.
            GameManager.singleton.PauseGame();
        }

        public static void HideGlobalStat()
        {
            // The guard keeps Close, and so ResumeGame, from running when the pop-up is already
            // hidden.
            if (globalStat && globalStat.isActiveAndEnabled)
            {
                globalStat.Close();
            }
        }



        public TextMeshProUGUI nameText;
        public TextMeshProUGUI typeText;
        public TextMeshProUGUI abilityText;
        public TextMeshProUGUI salaryText;
        public TextMeshProUGUI personalityText;
        public GameObject closeButton;
        public Action onFired;
        public ConfirmableButton fireButton;
        public EmployeeMeshGenerator employeeMeshGenerator;
        public Image exp;

        public GameObject jumpButton;

        private EmployeeData _employeeData;

        [FormerlySerializedAs("hint")]
        public HoverHintUI jobHint;
        public HoverHintUI personalityHint;
        public HoverHintUI specialtyHint;


        public TMP_InputField nameInput;

        bool _changingName;

        public Sprite edit;
        public Sprite done;
        public Image editButton;

        public TextMeshProUGUI specialtyText;

        public void ChangeName()
        {
            // Each call flips the mode: the first call opens the input field and the second
            // commits its text.
            _changingName = !_changingName;
            editButton.sprite = _changingName ? done : edit;
            nameInput.gameObject.SetActive(_changingName);

            if (!_changingName)
            {
                employeeData.name = nameInput.text;
                nameText.text = nameInput.text;
                // Stores the name under a key built from the id, e.g. customName12 for id 12.
                Util.SetString($"customName{employeeData.id}", employeeData.name);
            }

            // Hotkeys are turned off while the field is open and turned back on when the name is
            // committed.
            UIManager.singleton.ToggleHotkey(!_changingName);

            if (_changingName)
            {
                CameraManager.singleton.DisableMovement();
            }
            else
            {
                CameraManager.singleton.EnableMovement();
            }
        }


        public void Close()
        {
            // Runs for every card that is closed, whether or not it is the shared pop-up.
            GameManager.singleton.ResumeGame();

            // Stops a running opening tween so it cannot compete with the shrink.
            transform.DOKill();
            transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine)
                .OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
        }

        public void Init(EmployeeData empData, bool closeable = false)
        {
            transform.DOKill();
            // Starts at 0.8 and springs elastically to 1; this also undoes the zero scale left
            // behind by a previous Close.
            transform.localScale = Vector3.one * 0.8f;
            gameObject.SetActive(true);
            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
            employeeMeshGenerator.SetupSkin(empData);
            nameText.text = LocalizationManager.Localize(empData.name);
            abilityText.text = "" + empData.ability;

            specialtyText.text = Util.Loc(((PhoneType) empData.specialty).ToString());
            specialtyHint.hint = Util.Loc("specialtyDesc",
                EmployeeManager.singleton.specialztyBoostValue, specialtyText.text);

            // Marks ability as maxed once it reaches talent.
            if (empData.ability >= empData.talent)
                abilityText.text += "(max)";
            salaryText.text = "" + empData.salary;
            // Progress toward the next ability level, e.g. 30 experience still needed against a
            // curve value of 120 gives 1 - 30/120 = 0.75.
            exp.fillAmount = 1 - empData.neededExperience /
                             EmployeeManager.singleton.expNeededByAbility.Evaluate(empData.ability / 100f);
            closeButton.SetActive(closeable);
            // jumpButton is optional; it is shown only on non-closeable cards.
            if (jumpButton) jumpButton.SetActive(!closeable);
            // Must be set before RefreshJob and the personality lines, which read it through the
            // employeeData property.
            _employeeData = empData;
            
            RefreshJob();
            personalityText.text = LocalizationManager.Localize("personality" + employeeData.personality);
            if (personalityHint)
                personalityHint.hint = LocalizationManager.Localize("personalityDesc" + employeeData.personality);
            // nameInput is optional; when it is present, each Init leaves edit mode and resets the
            // field to the employee's name.
            if (nameInput)
            {
                _changingName = false;
                nameInput.text = LocalizationManager.Localize(employeeData.name);
                nameInput.gameObject.SetActive(false);
                editButton.sprite = edit;
            }

            if (fireButton)
            {
                fireButton.Resume();
                // Shows the same compensation of three salaries that OnFireClicked checks against
                // current money.
                fireButton.confirmText = Util.Loc("compensateFundsAndDismiss", _employeeData.salary * 3);
            }
        }

        public void JumpToPos()
        {
            Employee employee =
                EmployeeManager.singleton.hiredEmployees.Find(emp =>
                    emp.employeeData.id == employeeData.id);

            // Returns quietly when no hired employee has this id.
            if (!employee)
                return;
            CameraManager.singleton.JumpToPos(employee.transform.position);
            UIManager.singleton.ClearShowing(true);
            ButtonHint.singleton.Hide();
        }
        private void RefreshJob()
        {
            // The table is indexed by the EmployeeType value cast to int.
            typeText.text = TranslationManager.singleton.jobToChinese[(int)employeeData.type];
            // jobHint is optional, and a type not listed below leaves the previous hint text
            // unchanged.
            if (jobHint)
                switch (employeeData.type)
                {
                    case EmployeeType.HardwareEngineer:
                        jobHint.hint = LocalizationManager.Localize("hardwareQualityImproved");
                        break;
                    case EmployeeType.SoftwareEngineer:
                        jobHint.hint = LocalizationManager.Localize("softwareQualityImproved");
                        break;
                    case EmployeeType.Designer:
                        jobHint.hint = LocalizationManager.Localize("designQualityImproved");
                        break;
                    case EmployeeType.ProductManager:
                        jobHint.hint =
                            LocalizationManager.Localize("improveAdjacentEmployeeEfficiencyAndSlightlyImprovePhoneQuality");
                        break;
                }
        }

        public void OnTransferClicked()
        {

            // Product managers need a Common card; other jobs accept either a Common or a Special
            // card.
            if (employeeData.type == EmployeeType.ProductManager)
            {
                if (GameManager.singleton.GetTransferCardCnt(TransferCardType.Common) <= 0)
                {
                    Toast.instance.Show(LocalizationManager.Localize("noTransferCard"), 3);
                    return;
                }
            }
            else
            {
                if (GameManager.singleton.GetTransferCardCnt(TransferCardType.Common) <= 0 && GameManager.singleton.GetTransferCardCnt(TransferCardType.Special) <= 0)
                {
                    Toast.instance.Show(LocalizationManager.Localize("noTransferCard"), 3);
                    return;
                }
            }
            // Hands RefreshJob to TransferJobUI as a callback.
            TransferJobUI.singleton.Show(employeeData, RefreshJob);
        }

        public void OnFireClicked()
        {
            // Refuses to fire the only remaining employee.
            if (EmployeeManager.singleton.hiredEmployees.Count <= 1)
            {
                Toast.instance.Show(LocalizationManager.Localize("leastEmp"), 3);
                return;
            }

            if (GameManager.singleton.currentMoney < _employeeData.salary * 3)
            {
                Toast.instance.Show(LocalizationManager.Localize("notEnough"), 3);
                fireButton.Resume();
                return;
            }
            EmployeeManager.singleton.FireEmployee(_employeeData);

            onFired?.Invoke();

            // Only the shared pop-up closes itself; list cards are left to whatever handles
            // onFired.
            if (globalStat == this)
            {
                Close();
            }
        }

        /// <summary>
        /// Read-only view of the data last passed to Init; it is null before the first Init.
        /// </summary>
        public EmployeeData employeeData => _employeeData;
    }
}
