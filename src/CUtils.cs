using System;
using UnityEngine;

public static class CUtils
{
    // Kept as UTC ticks, so a period lasts across sessions.
    public static void SetActionTime(string action)
    {
        PlayerPrefs.SetString("ActionTime_" + action, DateTime.UtcNow.Ticks.ToString());
    }

    /// <summary>
    /// Whether period seconds have passed since the action's kept time; availableFirstTime when no
    /// time was ever kept.
    /// </summary>
    public static bool IsActionAvailable(string action, int period, bool availableFirstTime = true)
    {
        string kept = PlayerPrefs.GetString("ActionTime_" + action, "");
        if (kept == "")
            return availableFirstTime;
        return (DateTime.UtcNow - new DateTime(long.Parse(kept))).TotalSeconds >= period;
    }

    // The remove-ads purchase would keep this flag; nothing sells it, so ads stay on.
    public static bool IsAdsRemoved()
    {
        return PlayerPrefs.GetInt("RemoveAds", 0) == 1;
    }
}
