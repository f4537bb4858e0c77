/// <summary>
/// Two public static string arrays of fifty fixed entries each, one for male and one for female
/// names. Any code can index them directly without an instance, and every caller shares the same
/// arrays.
/// </summary>
public static class RandomNames
{
    /// <summary>
    /// Fifty entries, so valid indexes run from 0 to 49. The entry at index i ends in i + 1, so
    /// index 0 holds maleName1.
    /// </summary>
    public static string[] maleNames = { "maleName1", "maleName2", "maleName3", "maleName4", "maleName5", "maleName6", "maleName7", "maleName8", "maleName9", "maleName10", "maleName11", "maleName12", "maleName13", "maleName14", "maleName15", "maleName16", "maleName17", "maleName18", "maleName19", "maleName20", "maleName21", "maleName22", "maleName23", "maleName24", "maleName25", "maleName26", "maleName27", "maleName28", "maleName29", "maleName30", "maleName31", "maleName32", "maleName33", "maleName34", "maleName35", "maleName36", "maleName37", "maleName38", "maleName39", "maleName40", "maleName41", "maleName42", "maleName43", "maleName44", "maleName45", "maleName46", "maleName47", "maleName48", "maleName49", "maleName50" };
    /// <summary>
    /// Same layout as maleNames: fifty entries at indexes 0 to 49, with index 49 holding
    /// femaleName50.
    /// </summary>
    public static string[] femaleNames = { "femaleName1", "femaleName2", "femaleName3", "femaleName4", "femaleName5", "femaleName6", "femaleName7", "femaleName8", "femaleName9", "femaleName10", "femaleName11", "femaleName12", "femaleName13", "femaleName14", "femaleName15", "femaleName16", "femaleName17", "femaleName18", "femaleName19", "femaleName20", "femaleName21", "femaleName22", "femaleName23", "femaleName24", "femaleName25", "femaleName26", "femaleName27", "femaleName28", "femaleName29", "femaleName30", "femaleName31", "femaleName32", "femaleName33", "femaleName34", "femaleName35", "femaleName36", "femaleName37", "femaleName38", "femaleName39", "femaleName40", "femaleName41", "femaleName42", "femaleName43", "femaleName44", "femaleName45", "femaleName46", "femaleName47", "femaleName48", "femaleName49", "femaleName50" };
}
