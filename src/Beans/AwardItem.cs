/*
 * Models one reward card and what it does when applied. Refresh works out the card's concrete
 * payload from current game state, such as an amount, an employee id, a furniture index or a card
 * type. It stores that payload in _customData and builds the localized title or description.
 * GiveAward later applies that payload through the singleton managers and reports back through
 * onSuccess or onCancel. GiveAward reads customData, which only Refresh or the copy constructor
 * sets, so a fresh card must be refreshed before it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using UI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Beans
{
    [Serializable]
    public class AwardItem
    {
        /// <summary>
        /// The declaration order matters: price indexes an array by (int)rarity.
        /// </summary>
        public enum Rarity
        {
            Common,
            Uncommon,
            Rare,
            VeryRare
        }
        
        public Rarity rarity;
        public int id;
        public string title;
        public string description;
        public string descriptionKey;
        public Texture2D icon;
        public int extraData;
        public AwardType awardType;
        /// <summary>
        /// Holds the per-card payload chosen in Refresh: a money or fan amount, an employee id, a
        /// furniture index or id, a loan amount, or a transfer card type.
        /// </summary>
        private int _customData;

        /// <summary>
        /// The price table must have one entry per Rarity value, in enum order.
        /// </summary>
        public long price => RougeLikeManager.singleton.priceByRarity[(int)rarity];

        public int customData => _customData;

        /// <summary>
        /// Copies every field, including the already rolled _customData, so a copied card keeps its
        /// payload until Refresh runs again.
        /// </summary>
        public AwardItem(AwardItem source)
        {
            this.rarity = source.rarity;
            this.id = source.id;
            this.title = source.title;
            this.description = source.description;
            this.icon = source.icon;
            this.extraData = source.extraData;
            this.awardType = source.awardType;
            this.descriptionKey = source.descriptionKey;
            this._customData = source.customData;
        }

        public enum AwardType
        {
            Investment,
            AddFans,
            AddEmployee,
            UpdateEmployee,
            GainIntel,
            AddFurniture,
            AddDecoration,
            GainMoney,
            GainResearch,
            GetLoan,
            GetUsury,
            GetRefreshToken,
            GetTransferCard,
            WorkOvertime
        }

        /// <summary>
        /// A savedData of 0 or more is a restored value (employee id 0 and furniture 0 are valid);
        /// the default -1 rolls a fresh result. Branches that never read savedData recompute from
        /// current state every time.
        /// </summary>
        public void Refresh(int savedData = -1)
        {
            switch (awardType)
            {
                case AwardType.Investment:
                    // The investment is last year's income clamped to 10,000,000..500,000,000,
                    // quartered, then rounded down to a multiple of 10,000. For example,
                    // 123,456,789 becomes 30,864,197 and then 30,860,000, and 2,000,000 is raised
                    // to 10,000,000 and gives 2,500,000.
                    long investCnt = GameManager.singleton.GetLastYearIncome();

                    if (investCnt < 10000000)
                    {
                        investCnt = 10000000;
                    }

                    if (investCnt > 500000000)
                    {
                        investCnt = 500000000;
                    }

                    investCnt /= 4;           
                    
                    investCnt = investCnt / 10000 * 10000;

                    // The clamp keeps the result at or below 125,000,000, so the cast to int
                    // cannot overflow.
                    _customData = savedData >= 0 ? savedData : (int)investCnt;
                    description = Util.Loc("acquireFunding", _customData);
                    break;
                case AwardType.AddFans:
                    // The fan count is capped at 10,000,000. Uncommon takes a third with a floor
                    // of 10,000, Rare takes half with a floor of 50,000, and other rarities keep
                    // the full count. With 90,000 fans, Uncommon gives 30,000, and Rare gives
                    // 45,000, which is raised to 50,000.
                    long fanCnt = GameManager.singleton.fanCnt;
                    
                    if (fanCnt > 10000000)
                    {
                        fanCnt = 10000000;
                    }

                    if (rarity == Rarity.Uncommon)
                    {
                        fanCnt /= 3;
                        if (fanCnt <= 10000)
                        {
                            fanCnt = 10000;
                        }
                    }

                    if (rarity == Rarity.Rare)
                    {
                        fanCnt /= 2;
                        if (fanCnt <= 50000)
                        {
                            fanCnt = 50000;
                        }
                    }
                    _customData = savedData >= 0 ? savedData : (int)fanCnt;
                    description = Util.Loc("acquireFans", _customData);
                    break;
                case AwardType.GainMoney:
                    // Income is clamped to 3,000,000..1,000,000,000 and divided by 3 for Uncommon
                    // or by 2 for Rare, then rounded down to 10,000. For example, 9,000,000 on an
                    // Uncommon card gives 3,000,000. The upper clamp keeps the int cast in range.
                    long getMoney = GameManager.singleton.GetLastYearIncome();

                    if (getMoney < 3000000)
                    {
                        getMoney = 3000000;
                    }

                    if (getMoney > 1000000000)
                    {
                        getMoney = 1000000000;
                    }

                    if (rarity == Rarity.Uncommon)
                    {
                        getMoney /= 3;
                    }
                    else if (rarity == Rarity.Rare)
                    {
                        getMoney /= 2;
                    }
                    
                    getMoney = getMoney / 10000 * 10000;

                    _customData = savedData >= 0 ? savedData : (int)getMoney;
                    description = Util.Loc("FoundMoney", _customData);
                    break;
                case AwardType.AddEmployee:
                    // A random free employee is drawn first, and a saved id (0 or more) then
                    // replaces it with the stored employee's data.
                    EmployeeData employeeData =
                        EmployeeManager.singleton.GetRandomFreeEmployee(extraData / 10f);
                    if (savedData >= 0)
                    {
                        employeeData = EmployeeManager.singleton.GetEmpDataById(savedData);
                    }


                    _customData = employeeData.id;
                    // The job name comes from jobToChinese indexed by the employee type, and the
                    // specialty is shown through its PhoneType name.
                    description = string.Format(LocalizationManager.Localize("abilitySalary"),
                        LocalizationManager.Localize(employeeData.name), employeeData.ability,
                        TranslationManager.singleton.jobToChinese[(int)employeeData.type],
                        employeeData.salary,
                        LocalizationManager.Localize($"personality{employeeData.personality}"),
                        Util.Loc(((PhoneType)employeeData.specialty).ToString()));
                    break;
                case AwardType.UpdateEmployee:
                    EmployeeData emp = null;

                    var random = new System.Random();

                    // This builds a random permutation of the hired-employee indices by sorting on
                    // System.Random keys. It is evaluated lazily, only when the foreach below
                    // runs.
                    var randomOrder = Enumerable.Range(0, EmployeeManager.singleton.hiredEmployees.Count).OrderBy(x => random.Next());

                    if (savedData >= 0)
                    {
                        var empl = EmployeeManager.singleton.hiredEmployees.Find(empl => empl.id == savedData);
                        // This uses the element's implicit bool conversion, so a missing id leaves
                        // emp null and falls through to random selection.
                        if (empl)
                        {
                            emp = empl.employeeData;
                        }
                        
                    }

                    if (emp == null)
                    {
                        // Picks the first employee, in random order, whose ability is still below
                        // their talent.
                        foreach (int index in randomOrder)
                        {
                            if (EmployeeManager.singleton.hiredEmployees[index].employeeData
                                    .ability <
                                EmployeeManager.singleton.hiredEmployees[index].employeeData.talent)
                            {
                                emp = EmployeeManager.singleton.hiredEmployees[index].employeeData;
                                break;
                            }
                        }
                    }

                    // If every employee is already at talent, the first hired employee is used.
                    // With nobody hired, the case exits and leaves _customData and description as
                    // they were.
                    if (emp == null)
                    {
                        if (EmployeeManager.singleton.hiredEmployees.Count <= 0)
                        {
                            break;
                        }

                        emp = EmployeeManager.singleton.hiredEmployees[0].employeeData;
                    }

                    _customData = emp.id;
                    // The ability gain is capped at talent. For example, ability 6, extraData 3
                    // and talent 8 give 8. The preview shows salary rising by 1000 per point
                    // actually gained, here 2000.
                    int finalAbility = Mathf.Min(emp.ability + extraData, emp.talent);
                    description = string.Format(LocalizationManager.Localize("updateAbilitySalary"),
                        LocalizationManager.Localize(emp.name), emp.ability,
                        finalAbility,
                        TranslationManager.singleton.jobToChinese[(int)emp.type], emp.salary,
                        emp.salary + 1000 * (finalAbility - emp.ability),
                        LocalizationManager.Localize($"personality{emp.personality}"),
                        Util.Loc(((PhoneType)emp.specialty).ToString()));
                    break;
                case AwardType.AddFurniture:
                    // extraData is used directly as an index into allFurniturePrefabs and kept as
                    // the payload for GiveAward.
                    _customData = extraData;
                    title = Office.OfficeFurnitureManager.singleton
                        .allFurniturePrefabs[extraData].furName;
                    description = Office.OfficeFurnitureManager.singleton
                        .allFurniturePrefabs[extraData].description;
                    break;
                case AwardType.GainIntel:
                    description = Util.Loc(descriptionKey);
                    break;
                case AwardType.AddDecoration:
                {
                    // A saved value is treated as an index into allFurniturePrefabs. A fresh roll
                    // instead stores the chosen item's furnitureId, and GiveAward indexes
                    // allFurniturePrefabs with it. The two paths agree only when a prefab's
                    // furnitureId equals its position in that array.
                    if (savedData >= 0)
                    {
                        _customData = savedData;
                        title = Office.OfficeFurnitureManager.singleton
                            .allFurniturePrefabs[_customData].furName;
                        description = Office.OfficeFurnitureManager.singleton
                            .allFurniturePrefabs[_customData].description;
                    }
                    else
                    {
                        List<GridItem> furnitureList =
                            Office.OfficeFurnitureManager.singleton.GetFurnitureByRarity(rarity);

                        // The integer Range excludes its upper bound, so any list element can be
                        // picked. The rarity list must not be empty.
                        int randomInt = Random.Range(0, furnitureList.Count);

                        title = furnitureList[randomInt].furName;
                        description = furnitureList[randomInt].description;
                        _customData = furnitureList[randomInt].furnitureId;
                    }

                    break;
                }
                case AwardType.GainResearch:
                    description = Util.Loc("getResearchCnt", extraData);
                    break;
                case AwardType.GetLoan:
                case AwardType.GetUsury:
                    // The multiplier is 1.1 for GetLoan and 1.5 for GetUsury. The description
                    // shows it applied to the amount, and GiveAward passes it to AddLoan.
                    float interestRate = awardType == AwardType.GetLoan ? 1.1f : 1.5f;
                    _customData = extraData;

                    // Common cards offer a quarter of last year's income and other rarities offer
                    // half, capped at 50,000,000. The amount is the larger of that and extraData,
                    // and savedData is ignored. For example, income 60,000,000 on a Rare GetLoan
                    // card gives 30,000,000, described as 30,000,000 and 33,000,000.
                    int ratio = rarity == Rarity.Common ? 4 : 2;
                    long yearlyMoney =
                        GameManager.singleton.GetLastYearIncome() / ratio;
                    if (yearlyMoney > 50000000)
                    {
                        yearlyMoney = 50000000;
                    }
                    
                    if (customData < yearlyMoney)
                    {
                        _customData = (int)yearlyMoney;
                    }

                    description =
                        string.Format(LocalizationManager.Localize(descriptionKey), _customData, _customData * interestRate);
                    break;
                case AwardType.GetRefreshToken:
                    description = Util.Loc("getToken", extraData);
                    break;
                case AwardType.GetTransferCard:
                    // A Common card stores type 0 with an empty job name. Other rarities store
                    // type 1 with jobToChinese[0]. GiveAward casts this value to TransferCardType.
                    if (rarity == Rarity.Common)
                    {
                        _customData = 0;
                        description = string.Format(LocalizationManager.Localize("getTransferCard"), "");
                    }
                    else
                    {
                        _customData = 1;
                        description = string.Format(LocalizationManager.Localize("getTransferCard"),
                            TranslationManager.singleton.jobToChinese[0]);
                    }
                    break;
                case AwardType.WorkOvertime:
                    // The text takes extraData and 60, matching the WorkOvertime(60, extraData /
                    // 100f) call in GiveAward.
                    description = Util.Loc("getOvertime", extraData, 60);
                    break;
            }
        }

        /// <summary>
        /// Most branches apply the payload and call onSuccess at once. AddEmployee and the two
        /// placement branches hand both callbacks to the managers, which finish later.
        /// </summary>
        public void GiveAward(Action onSuccess, Action onCancel)
        {
            switch (awardType)
            {
                case AwardType.Investment:
                    LoanManager.singleton.GetInvested(customData, 0.05f);
                    onSuccess?.Invoke();
                    break;
                case AwardType.AddFans:
                    GameManager.singleton.fanCnt += customData;
                    onSuccess?.Invoke();
                    break;
                case AwardType.AddEmployee:
                    // Hiring needs at least one desk. Otherwise a 3-second toast is shown,
                    // onCancel fires, and the method returns before any hire is attempted.
                    if (Office.OfficeFurnitureManager.singleton.desks.Count <= 0)
                    {
                        Toast.instance.Show(LocalizationManager.Localize("noDesk"), 3f);
                        onCancel?.Invoke();

                        return;
                    }

                    // Uses the employee id chosen in Refresh.
                    EmployeeManager.singleton.TryHireEmployee(_customData, onSuccess, onCancel, true);
                    break;
                case AwardType.AddFurniture:
                    // Starts interactive placement of the prefab at index customData. Whether the
                    // award succeeds or is cancelled is decided by ItemPlaceManager.
                    ItemPlaceManager.singleton.StartPlacing(Office.OfficeFurnitureManager.singleton.allFurniturePrefabs[customData], onSuccess, onCancel);
                    break;
                case AwardType.AddDecoration:
                    ItemPlaceManager.singleton.StartPlacing(Office.OfficeFurnitureManager.singleton.allFurniturePrefabs[customData], onSuccess, onCancel);
                    break;
                case AwardType.UpdateEmployee:
                    // Looks up the hired employee by the id chosen in Refresh and raises their
                    // ability by extraData. With nobody of that id hired any more, the award is
                    // cancelled.
                    var empl =
                        EmployeeManager.singleton.hiredEmployees.Find(emp => emp.id == customData);
                    if (!empl)
                    {
                        onCancel?.Invoke();
                        break;
                    }

                    empl.employeeData.GainAbility(extraData);
                    onSuccess?.Invoke();
                    break;
                case AwardType.GainIntel:

                    Dialog.singleton.Show(LocalizationManager.Localize("intelligence"),
                        MarketPreferenceManager.singleton.GetIntelText(), LocalizationManager.Localize("Noted"));
                    onSuccess?.Invoke();
                    break;
                case AwardType.GainMoney:
                    // The money gain is also written to the ledger under "getMoney".
                    GameManager.singleton.currentMoney += customData;
                    StatisticsManager.singleton.RecordLedger("getMoney", customData);
                    onSuccess?.Invoke();
                    break;
                case AwardType.GainResearch:
                    // Research uses extraData directly, not customData.
                    GameManager.singleton.researchCnt += extraData;
                    onSuccess?.Invoke();
                    break;
                case AwardType.GetLoan:
                case AwardType.GetUsury:
                    float interestRate = awardType == AwardType.GetLoan ? 1.1f : 1.5f;
                    // The loan is due six months after the current game time.
                    LoanManager.singleton.AddLoan(customData,
                        GameManager.singleton.currentTime.AddMonths(6), interestRate);
                    onSuccess?.Invoke();
                    break;
                case AwardType.GetRefreshToken:
                    GameManager.singleton.refreshTokens += extraData;
                    onSuccess?.Invoke();
                    break;
                case AwardType.GetTransferCard:
                    GameManager.singleton.AddTransferCard((TransferCardType)customData, 1);
                    onSuccess?.Invoke();
                    break;
                case AwardType.WorkOvertime:
                    EmployeeManager.singleton.WorkOvertime(60, extraData / 100f);
                    onSuccess?.Invoke();
                    break;
            }
        }
    }
}
