using System;
using System.Collections;
using UnityEngine;

public static class GameUtils
{
    private const string DailyRewardKey = "DailyRewardClaimedDate";

    /// <summary>
    /// True until the reward is claimed on the current UTC day.
    /// </summary>
    public static bool HasDailyReward()
    {
        return PlayerPrefs.GetString(DailyRewardKey) != DateTime.UtcNow.ToString("yyyy-MM-dd");
    }

    public static void DailyRewardClaimed()
    {
        PlayerPrefs.SetString(DailyRewardKey, DateTime.UtcNow.ToString("yyyy-MM-dd"));
    }

    /// <summary>
    /// Runs the action after the given seconds of game time, as a coroutine of the behaviour.
    /// </summary>
    public static void PerformActionWithDelay(this MonoBehaviour behaviour, float seconds, Action action)
    {
        behaviour.StartCoroutine(Delay(seconds, action));
    }

    private static IEnumerator Delay(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
