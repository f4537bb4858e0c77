/*
 * Holds the game clock, money, fans, research points, refresh tokens, transfer cards and bought
 * items, and raises a change event for most of them. FixedUpdate accumulates a fractional day
 * scaled by gameSpeed. Each full day moves currentTime on, fires onDayPassed and then
 * onDayPassedLate, and counts days spent in debt toward bankruptcy. Pause requests are counted, so
 * speed returns to defaultSpeed only once resumes catch up with pauses. Money changes pass through
 * the currentMoney setter, which books yearly income or expense and withholds the invested share
 * of gains.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using Beans;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : SingletonBehaviour<GameManager>
{
    public GameObject brokeUI;
    public string companyName = "Mobilio";
    public float defaultSpeed = 0.75f;
    public int maxBrokenDays = 180;
    /// <summary>
    /// On a given day, every onDayPassed subscriber runs before any onDayPassedLate subscriber.
    /// </summary>
    public Action onDayPassed;
    public Action onDayPassedLate;
    public Action onGameSpeedChanged;
    public Image dayProgress;
    private float _gameSpeed;
    public int dayCnt = 0;
    /// <summary>
    /// Fraction of the start-to-end span already elapsed, counted in whole days.
    /// </summary>
    public float gameTimeRatio;
    public AwardSelectionUI rougeAward;
    public ValueChange onMoneyChanged;
    public ValueChange onFanCntChanged;
    public ValueChange onResearchCntChanged;
    public ValueChange onRefreshTokenChanged;
    public bool isSandboxMode;
    public long maxMoney = 0;
    /// <summary>
    /// Consecutive days that ended with a negative balance; reset on the first day that ends at
    /// zero or above.
    /// </summary>
    private int _brokenDays;
    private int _refreshTokens;
    /// <summary>
    /// Share of each gain withheld from the balance; 0.2 keeps 80 of a 100 gain.
    /// </summary>
    public float investedPercentage;
    
    public float gameSpeed
    {
        get => _gameSpeed;
        set
        {
            _gameSpeed = value;
            // Assigning an unchanged value still raises onGameSpeedChanged.
            onGameSpeedChanged?.Invoke();
        }
    }

    /// <summary>
    /// With maxBrokenDays at 180 and 30 days in debt, 150 days remain.
    /// </summary>
    public int untilBankruptDays => maxBrokenDays - _brokenDays;

    public string startTimeString = "2013-03-01";
    public DateTime startTime = DateTime.Parse("2009-03-01");
    public DateTime currentTime = DateTime.Parse("2009-03-01");
    public DateTime endTime = DateTime.Parse("2023-12-31");

    /// <summary>
    /// Count per TransferCardType, indexed by the enum's int value, with room for two types.
    /// </summary>
    private int[] _transferCards = new int[2];

    private Dictionary<int, long> _totalIncomeByYear = new();
    private Dictionary<int, long> _totalExpenseByYear = new();

    private long _currentMoney = 500000;

    public long currentMoney
    {
        get => _currentMoney;
        set
        {
            // The delta is taken before the invested cut, so the yearly books record the full
            // change while the balance gets less. With investedPercentage 0.25, raising money from
            // 1000 to 1400 books 400 as income, adds 300 to the balance, and passes 300 to
            // listeners.
            var delta = value - _currentMoney;
            DoAccountant(delta);
            if (delta > 0)
            {
                delta -= (long)(delta * (double)investedPercentage);
            }
            _currentMoney += delta;
            onMoneyChanged?.Invoke(_currentMoney, delta);
            if (maxMoney < currentMoney)
            {
                maxMoney = currentMoney;
            }
            // Here currentMoney - delta is the previous balance, so the warning appears only when
            // the balance crosses from zero or above into the negative, not on every further loss.
            if (currentMoney - delta >= 0 && _currentMoney < 0)
            {
                Dialog.singleton.Show(LocalizationManager.Localize("bankruptRisk"),
                    string.Format(LocalizationManager.Localize("willBeBankrupt"),untilBankruptDays),
                    LocalizationManager.Localize("Noted"));
            }
        }
    }
    
    private long _fanCnt = 0;

    public long fanCnt
    {
        get => _fanCnt;
        set
        {
            // Clamped at zero, so listeners receive the clamped change as delta.
            if (value < 0)
                value = 0;
            var delta = value - _fanCnt;
            _fanCnt = value;
            onFanCntChanged?.Invoke(_fanCnt, delta);
        }
    }

    private int _researchCnt = 0;

    public int researchCnt
    {
        get => _researchCnt;
        set
        {
            // In sandbox mode research points never change.
            if (isSandboxMode)
                return;
            var delta = value - _researchCnt;
            // Listeners run before the field updates, so reading researchCnt inside them still
            // gives the old value.
            onResearchCntChanged?.Invoke(value, delta);
            _researchCnt = value;
        }
    }

    public int refreshTokens
    {
        get => _refreshTokens;
        set
        {
            var delta = value - _refreshTokens;
            // As with research points, listeners see the old refreshTokens value if they read the
            // property.
            onRefreshTokenChanged?.Invoke(value, delta);
            _refreshTokens = value;
        }
    }

    /// <summary>
    /// Years since the start, capped at the number of years in the start-to-end span.
    /// </summary>
    public int yearCnt => Mathf.Min(currentTime.Year - startTime.Year, endTime.Year - startTime.Year);
    
    public readonly Dictionary<AttrItem, int> boughtItems = new();

    public int GetTransferCardCnt(TransferCardType type)
    {
        return _transferCards[(int)type];
    }

    public void AddTransferCard(TransferCardType type, int amount = 1)
    {
        _transferCards[(int)type] += amount;
    }
    
    public void Save()
    {
        DataSerializer.Save("companyName", companyName);
        DataSerializer.Save("money", _currentMoney);
        DataSerializer.Save("fan", fanCnt);
        DataSerializer.Save("time", currentTime);
        DataSerializer.Save("yearIncome", _totalIncomeByYear);
        DataSerializer.Save("yearExpense", _totalExpenseByYear);
        DataSerializer.Save("investPercent", investedPercentage);
        DataSerializer.Save("refreshTokens", refreshTokens);
        DataSerializer.Save("transferCards", _transferCards);
        DataSerializer.Save("brokenDays", _brokenDays);
        // Research points are stored with Util.SetInt rather than DataSerializer, and Awake
        // restores them with Util.GetInt.
        Util.SetInt("researchPoint", researchCnt);
    }

    public void Load()
    {
        _brokenDays = DataSerializer.Load("brokenDays", 0);
        currentMoney = DataSerializer.Load("money", 0L);
        fanCnt = DataSerializer.Load("fan", 0L);
        currentTime = DataSerializer.Load("time", default(DateTime));
        refreshTokens = DataSerializer.Load("refreshTokens", 0);
        _totalIncomeByYear = DataSerializer.Load("yearIncome", (Dictionary<int, long>)null);
        _totalExpenseByYear = DataSerializer.Load("yearExpense", (Dictionary<int, long>)null);
        investedPercentage = DataSerializer.Load("investPercent", 0f);
        _transferCards = DataSerializer.Load("transferCards", new int[2]);
        // dayCnt is recomputed from the loaded time instead of being saved.
        dayCnt = (currentTime - startTime).Days;

        // After loading, the UI and every AttrDataGetter, including inactive ones, are refreshed
        // so their displays match the loaded values.
        UIManager.singleton.OnDayPassed();
        var getters = FindObjectsByType<AttrDataGetter>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        foreach (var getter in getters)
        {
            getter.Refresh();
        }

        gameTimeRatio = (float)(currentTime - startTime).Days / (endTime - startTime).Days;
    }

    protected override void Awake()
    {
        base.Awake();
        isSandboxMode = DataSerializer.Load("sandboxMode", false);
        companyName = DataSerializer.Load("companyName", "My Phone Company");
        // The seed is the current millisecond, so there are at most a thousand distinct seeds.
        UnityEngine.Random.InitState(DateTime.Now.Millisecond);
        currentTime = DateTime.Parse(startTimeString);
        // This goes through the setter, so the change from the initial 500000 is booked as income
        // for the start year. With the default 8000000, that books 7500000.
        currentMoney = Util.GetInt("startFund", 8000000);
        fanCnt = Util.GetInt("startFans", 0);
        _researchCnt = Util.GetInt("researchPoint", 0);
        dayCnt = (currentTime - startTime).Days;
        // _pauseDemands starts at 0, so this decrement goes negative and is clamped, and the clock
        // starts at defaultSpeed.
        ResumeGame();
        gameTimeRatio = (float)(currentTime - startTime).Days / (endTime - startTime).Days;
    }

    public long GetLastYearIncome()
    {
        int lastYear = currentTime.Year - 1;
        // A year with no entry yields 0.
        return _totalIncomeByYear.GetValueOrDefault(lastYear);
    }

    private void DoAccountant(long delta)
    {
        // Both yearly entries are created first so the additions below never hit a missing key. A
        // negative delta is stored as a positive expense, and a zero delta lands in the expense
        // branch and adds nothing.
        _totalIncomeByYear.TryAdd(currentTime.Year, 0);
        _totalExpenseByYear.TryAdd(currentTime.Year, 0);
        if (delta > 0)
        {
            _totalIncomeByYear[currentTime.Year] += delta;
        }
        else
        {
            _totalExpenseByYear[currentTime.Year] -= delta;
        }
    }

    public void AddMoney(int delta)
    {
        currentMoney += delta;
    }

    public void AddFans(int delta)
    {
        fanCnt += delta;
    }

    public void AddRefreshTokens(int delta)
    {
        refreshTokens += delta;
    }

    private int _pauseDemands;
    public void PauseGame()
    {
        gameSpeed = 0;
        // Every call adds a demand, even when the game is already paused, and each needs its own
        // ResumeGame.
        _pauseDemands++;
        Debug.Log("pause");
    }

    public void ResumeGame()
    {
        if (--_pauseDemands <= 0)
        {
            // The clamp stops extra resumes from building up credit that would cancel later
            // pauses.
            _pauseDemands = 0;
            gameSpeed = defaultSpeed;
        }
        Debug.Log("resume");
    }

    private void Start()
    {
        var getters = FindObjectsByType<AttrDataGetter>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        foreach (var getter in getters)
        {
            getter.Init();
        }
    }

    public float GetCertainTimeRatio(int time)
    {
        // Gives 0 at startTime and 1 at endTime, and goes outside that range for dates beyond
        // either end.
        return (float)(Util.ParseIntDate(time).Ticks - startTime.Ticks) / (endTime.Ticks - startTime.Ticks);
    }

    public float GetTimeRatio()
    {
        return (float)(currentTime.Ticks - startTime.Ticks) / (endTime.Ticks - startTime.Ticks);
    }
    
    private float _currentDayRatio = 0;

    private void FixedUpdate()
    {
        // With a fixedDeltaTime of 0.02 and a speed of 0.75, a day takes about 67 fixed steps. Any
        // overshoot past 1 is discarded when the ratio resets.
        _currentDayRatio += Time.fixedDeltaTime * gameSpeed;
        dayProgress.fillAmount = _currentDayRatio;
        if (_currentDayRatio >= 1)
        {
            currentTime = currentTime.AddDays(1);
            _currentDayRatio = 0;
            // An exception is caught so the day count and bankruptcy checks still run. A throwing
            // subscriber still stops later onDayPassed subscribers and all of onDayPassedLate for
            // that day.
            try
            {
                onDayPassed?.Invoke();
                onDayPassedLate?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            dayCnt++;
            gameTimeRatio = (float)(currentTime - startTime).Days / (endTime - startTime).Days;
            if (currentTime.Year == 2027 && currentTime.DayOfYear == 30)
            {
                Dialog.singleton.Show(LocalizationManager.Localize("successfulStartup"),
                    LocalizationManager.Localize("SuccessfullyOperatedFor10Years") + LocalizationManager.Localize("EnjoyTheGame"),
                    LocalizationManager.Localize("ok"));
            }

            if (currentMoney < 0)
            {
                _brokenDays++;
                // With maxBrokenDays at 180, the game stops on the 181st consecutive day in debt.
                // The pause then halts further day ticks.
                if (_brokenDays > maxBrokenDays)
                {
                    brokeUI.SetActive(true);
                    PauseGame();
                }
            }

            if (currentMoney >= 0 && _brokenDays > 0)
            {
                _brokenDays = 0;
            }
        }
    }

    public void ForceBankrupt()
    {
        brokeUI.SetActive(true);
        PauseGame();
    }

    public int GetInInventory(AttrItem attrItem)
    {
        return boughtItems.GetValueOrDefault(attrItem);
    }

    public void AddToInventory(AttrItem attrItem, int cnt)
    {
        // TryAdd seeds a new item at 0, so the first add sets it to cnt.
        boughtItems.TryAdd(attrItem, 0);
        boughtItems[attrItem] += cnt;
    }

    public delegate void ValueChange(long val, long delta);
}
