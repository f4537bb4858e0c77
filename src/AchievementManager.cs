/*
 * Triggers Steam achievements for the achievement watchers. An achievement already unlocked is
 * left alone; while Steam is not running Util.IsUnlocked counts every achievement as unlocked,
 * so nothing is triggered then and callers need no guard of their own.
 */
using Steamworks.Data;

public static class AchievementManager
{
    public static void TriggerAchievement(Achievement achievement)
    {
        if (Util.IsUnlocked(achievement))
        {
            return;
        }

        achievement.Trigger(true);
    }
}
