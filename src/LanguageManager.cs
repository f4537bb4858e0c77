/*
 * Loads the LanguageData asset from Resources into a static field at startup, before the first
 * scene loads.
 */
using Beans;
using UnityEngine;

public static class LanguageManager
{
    public static LanguageData languageData;
    
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    private static void Setup()
    {
        languageData = Resources.Load<LanguageData>("LanguageData");
    }
}
