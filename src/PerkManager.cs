/*
 * Applies the saved perk at Start. It loads the perk index (default 0) and takes that entry from
 * perkData. It then sets the matching multiplier on other managers according to the perk's id.
 */
using ScriptableObjects;
using UnityEngine;

public class PerkManager : SingletonBehaviour<PerkManager>
{
    public PerkData perkData;
    public PerkData.PerkItem currentPerk;

    private void Start()
    {
        int index = ToolBox.Serialization.DataSerializer.Load("perkIndex", 0);
        var perk = perkData.perks[index];
        currentPerk = perk;

        DoPerk(perk);
    }

    private void DoPerk(PerkData.PerkItem perkItem)
    {
        switch (perkItem.id)
        {
            case 0:
                // perkValue is a percentage; e.g. 20 gives a multiplier of 1.2.
                SellCountCalculator.singleton.smallProfitMulti = 1 + perkItem.perkValue / 100f;
                break;
            case 1:
                // Id 1 shortens by the percentage: 20 gives 0.8, and 10 sell days become (int)8.0
                // = 8, the cast dropping any fraction.
                float multi = 1 - perkItem.perkValue / 100f;
                TaskManager.singleton.durationMultiplier = multi;
                SellCountCalculator.singleton.ChangeSellDays((int)(SellCountCalculator.singleton.sellDays * multi));
                break;
            case 2:
                TaskManager.singleton.durationMultiplier = 1 + perkItem.perkValue / 100f;
                break;
            case 3:
                SellCountCalculator.singleton.highEndMulti = 1 + perkItem.perkValue / 100f;
                break;
            case 4:
                EmployeeManager.singleton.boostAddition = perkItem.perkValue / 100f;
                break;
            case 5:
                EmployeeManager.singleton.expGainMultiplier = 1 + perkItem.perkValue / 100f;
                break;
        }
    }
}
