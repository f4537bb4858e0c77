/*
 * Builds a market research text: the localized heading, followed by one randomly picked phone type
 * and a requirement that PhoneDataManager exposes for it.
 */
using System.Text;
using Assets.SimpleLocalization.Scripts;
using UnityEngine;

public class MarketPreferenceManager : SingletonBehaviour<MarketPreferenceManager>
{
    public string GetIntelText()
    {
        StringBuilder text = new StringBuilder(LocalizationManager.Localize("marketResearch"));

        // Integer Random.Range excludes 7, so types 0 through 6 can be picked.
        var type = (PhoneType)Random.Range(0, 7);
        string requirement = PhoneDataManager.singleton.ExposeRandomTypeRequirement(type);

        text.Append(Util.Loc("UserPreferences", Util.Loc(type.ToString()), requirement));
        return text.ToString();
    }
}
