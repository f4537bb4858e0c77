/*
 * Provides developer shortcuts, active only in the editor or on the Steam branch named beta:
 * hotkeys for money, luck, abilities, menus, sandbox mode and time scale, plus text codes that
 * hire specific employees. When activated is false, holding M, S and T together turns it on.
 */
using UI;
using UnityEngine;

public class CheatController : SingletonBehaviour<CheatController>
{
    [System.Serializable]
    public struct CheatCode
    {
        public string code;
        public int empId;
    }

    public TMPro.TMP_InputField cheatInput;
    public bool unlockResearch;
    public bool hidden;
    public CheatCode[] employeeCodes;
    public bool activated = true;

    private bool _isBeta;

    /// <summary>
    /// On a matching code, an employee who is already hired leaves the loop and gets the
    /// invalid-code toast. Otherwise the employee is hired and the method returns. A code that
    /// matches nothing also gets the toast.
    /// </summary>
    public void ConfirmCheatCode()
    {
        PauseMenu.singleton.Hide();

        foreach (var employeeCode in employeeCodes)
        {
            if (employeeCode.code == cheatInput.text)
            {
                if (EmployeeManager.singleton.hiredEmployees.Exists(x => x.id == employeeCode.empId))
                {
                    break;
                }

                EmployeeManager.singleton.TryHireEmployee(employeeCode.empId, null, null, true);
                return;
            }
        }

        Toast.instance.Show(Util.Loc("invalidCode"), 3);
    }

    private void Start()
    {
        _isBeta = Application.isEditor || Steamworks.SteamApps.CurrentBetaName == "beta";
    }

    void Update()
    {
        if (!_isBeta)
        {
            return;
        }

        if (!activated && Input.GetKey(KeyCode.M) && Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.T))
        {
            activated = true;
            Toast.instance.Show("作弊模式开启", 3);
        }

        if (!activated)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Toast.instance.Show($"新增10000个刷新代币，10000000个<sprite=0>", 3);
            GameManager.singleton.refreshTokens += 10000;
            GameManager.singleton.currentMoney += 1000000000;
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Toast.instance.Show($"减少10000个刷新代币，-10000000个<sprite=0>", 3);
            GameManager.singleton.refreshTokens -= 10000;
            GameManager.singleton.currentMoney -= 100000000;
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            hidden = !hidden;
            Util.Fade(CanvasManager.singleton.gameObject, hidden ? 0 : 1, 0.2f);
            PhoneGoalManager.singleton.goal.SetActive(!hidden);
            // Hiding the UI also moves the phone rig from X 0.72 to the origin.
            PhoneParamController.singleton.transform.parent.localPosition =
                hidden ? new Vector3(0, 0, 0) : new Vector3(0.72f, 0, 0);
        }

        if (Input.GetKeyDown(KeyCode.Comma))
        {
            StatAdditionManager.AddStat(StatAddition.Stat.Luck, 0.1f);
            // The chances are recomputed after each luck change of 0.1.
            RougeLikeManager.singleton.GetChances();
        }

        if (Input.GetKeyDown(KeyCode.Period))
        {
            StatAdditionManager.AddStat(StatAddition.Stat.Luck, -0.1f);
            RougeLikeManager.singleton.GetChances();
        }

        if (Input.GetKeyDown(KeyCode.LeftBracket))
        {
            foreach (Employee employee in EmployeeManager.singleton.hiredEmployees)
            {
                employee.employeeData.GainAbility(5);
            }
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            GameManager.singleton.rougeAward.ShowAwards();
        }

        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            unlockResearch = !unlockResearch;
            Toast.instance.Show($"硬件全部解锁：{unlockResearch}", 3);
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            MerchantManager.singleton.ShowMerchant();
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            EmployeeInspirationManager.singleton.ShowInspireDialog();
        }

        if (Input.GetKeyDown(KeyCode.Keypad0))
        {
            foreach (Employee employee in EmployeeManager.singleton.hiredEmployees)
            {
                employee.employeeData.GainAbility(5);
            }
        }

        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
        {
            GameManager.singleton.isSandboxMode = true;
            UIManager.singleton.sandboxBtn.SetActive(true);
        }

        // F1 through F10 set the time scale to 1 through 10. For example, F3 gives 3x speed.
        for (int i = 0; i < 10; i++)
        {
            if (Input.GetKeyDown(KeyCode.F1 + i))
            {
                Time.timeScale = i + 1;
            }
        }
    }
}
