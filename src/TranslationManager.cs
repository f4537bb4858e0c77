/*
 * Builds localized name tables that other code reads by index: levels, jobs, stats, rarities and
 * phone attribute names. The tables are filled in Awake and rebuilt whenever LocalizationManager
 * reports a language change, and the handler is removed on destroy. Execution order -1 puts this
 * Awake before scripts at the default order, so they can read the tables in their own Awake.
 */
using Assets.SimpleLocalization.Scripts;

[UnityEngine.DefaultExecutionOrder(-1)]
public class TranslationManager : SingletonBehaviour<TranslationManager>
{
    /// <summary>
    /// Instance arrays are read through the singleton, while the static ones can be read without
    /// it; Init replaces every array rather than editing it.
    /// </summary>
    public string[] levelToChinese;
    public string[] jobToChinese;
    public static string[] statToChinese;
    public static string[] rarityToChinese;
    
    public static string[] attrNamesByType;


    protected override void Awake()
    {
        base.Awake();
        Init();
        LocalizationManager.OnLocalizationChanged += LocalizationManagerOnOnLocalizationChanged;
    }

    private void Init()
    {
        // Order matters, because callers index these arrays by enum or level value.
        levelToChinese = new[]{LocalizationManager.Localize("intern"), 
            LocalizationManager.Localize("junior"), 
            LocalizationManager.Localize("midLevel"), 
            LocalizationManager.Localize("senior"), 
            LocalizationManager.Localize("seniorPro"), 
            LocalizationManager.Localize("chief")};
        
        // Four entries for job indexes 0 to 3, which TransferJobUI loops over and indexes with a
        // cast EmployeeType.
        jobToChinese = new[]{LocalizationManager.Localize("prodMgr"), 
            LocalizationManager.Localize("hwEngineer"), 
            LocalizationManager.Localize("swEngineer"), 
            LocalizationManager.Localize("designer")};
            
        statToChinese = new[]{LocalizationManager.Localize("fanConvRate"), 
            LocalizationManager.Localize("baseSales"),
            LocalizationManager.Localize("luck")};
            
        rarityToChinese = new[]{LocalizationManager.Localize("ordinary"), 
            LocalizationManager.Localize("extraordinary"), 
            LocalizationManager.Localize("rare"), 
            LocalizationManager.Localize("veryRare")};

        // Eighteen attribute names in a fixed order.
        attrNamesByType = new[]
        {
            LocalizationManager.Localize("processor"),
            LocalizationManager.Localize("RAM"),
            LocalizationManager.Localize("memory"),
            LocalizationManager.Localize("speaker"),
            LocalizationManager.Localize("vibration"),
            LocalizationManager.Localize("chargingPort"),
            LocalizationManager.Localize("SDcard"),
            LocalizationManager.Localize("battery"),
            LocalizationManager.Localize("chargeRate"),
            LocalizationManager.Localize("baseband"),
            LocalizationManager.Localize("unlockMethod"),
            LocalizationManager.Localize("touchScreen"),
            LocalizationManager.Localize("extScreen"),
            LocalizationManager.Localize("keyboard"),
            LocalizationManager.Localize("waterResist"),
            LocalizationManager.Localize("frontCam"),
            LocalizationManager.Localize("rearCam"),
            LocalizationManager.Localize("earphoneJack")
        };
    }

    private void LocalizationManagerOnOnLocalizationChanged()
    {
        Init();
    }

    private void OnDestroy()
    {
        // Removing the handler keeps a destroyed instance from being called on later language
        // changes.
        LocalizationManager.OnLocalizationChanged -= LocalizationManagerOnOnLocalizationChanged;
    }
}
