/*
 * Saves every game subsystem in one pass, on demand, on quit, or automatically after a set number
 * of in-game days, and restores them through Load. Start subscribes to the day-passed event, which
 * counts days toward autoSaveDays. Each Save fades in the saveSuccess indicator and arms a
 * two-second timer that Update counts down before fading it out again.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class SaveManager : SingletonBehaviour<SaveManager>
{
    
    private float _timer=0;
    public GameObject saveSuccess;
    private int _currentProfile;
    public int autoSaveDays = 90;
    /// <summary>
    /// Days since the last automatic save; only an automatic save resets it, a manual Save does
    /// not.
    /// </summary>
    private int _days;

    private void Start()
    {
        // by day
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDayPassed()
    {
        _days++;
        
        // With the default of 90, the ninetieth day-passed event saves and restarts the count; a
        // value of zero or less saves every day.
        if (_days >= autoSaveDays)
        {
            Save();
            _days = 0;
        }
    }

    public void Save()
    {
        GameStarter.singleton.Save();
        ItemPlaceManager.singleton.Save();
        GameManager.singleton.Save();
        EmployeeManager.singleton.Save();
        SellCountCalculator.singleton.Save();
        TaskManager.singleton.Save();
        MissionManager.singleton.Save();
        PhoneGalleryManager.singleton.Save();
        StatisticsManager.singleton.Save();
        LoanManager.singleton.Save();
        SalesmanManager.singleton.Save();
        GameTextureManager.singleton.Save();
        PhoneGoalManager.singleton.Save();
        PhoneAttrDevelopManager.singleton.Save();
        DecorationManager.singleton.Save();
        StockManager.singleton.Save();
        AttrResearchManager.singleton.Save();
        ProficiencyManager.singleton.Save();
        NewsManager.singleton.Save();
        PhoneDataManager.singleton.Save();
        RougeLikeManager.singleton.Save();
        WarehouseManager.singleton.Save();
        MerchantManager.singleton.Save();
        Beans.OtherCompanyManager.singleton.Save();

        // Office unlockers are not reached through a singleton, so every active instance in the
        // loaded scenes is found, unsorted, and saved one by one.
        var officeUnlockers = FindObjectsByType<OfficeUnlocker>(FindObjectsSortMode.None);

        foreach (var officeUnlocker in officeUnlockers)
        {
            officeUnlocker.Save();
        }

        Util.Fade(saveSuccess, 1, 0.2f);
        // Update fades the indicator out once these two seconds of Time.deltaTime have elapsed;
        // saving again restarts the countdown.
        _timer = 2;
    }

    public void SaveAndQuit()
    {
        Save();
        // Returns to the scene at build index 0 after the save has completed.
        SceneManager.LoadScene(0);
    }
    
    public void Load()
    {
        ItemPlaceManager.singleton.Load();
        GameManager.singleton.Load();
        EmployeeManager.singleton.Load();
        SellCountCalculator.singleton.Load();
        TaskManager.singleton.Load();
        MissionManager.singleton.Load();
        PhoneGalleryManager.singleton.Load();
        StatisticsManager.singleton.Load();
        LoanManager.singleton.Load();
        SalesmanManager.singleton.Load();
        PhoneGoalManager.singleton.Load();
        PhoneAttrDevelopManager.singleton.Load();
        DecorationManager.singleton.Load();
        StockManager.singleton.Load();
        AttrResearchManager.singleton.Load();
        ProficiencyManager.singleton.Load();
        NewsManager.singleton.Load();
        PhoneDataManager.singleton.Load();
        RougeLikeManager.singleton.Load();
        WarehouseManager.singleton.Load();
        MerchantManager.singleton.Load();
        BuyStockAwardManager.singleton.Load();
    }

    private void Update()
    {
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
         
            if (_timer <= 0)
            {
                Util.Fade(saveSuccess, 0, 0.2f);
            }
        }
    }
}
