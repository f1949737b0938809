using System;
using Frag.Services;
using Frag.Services.UserManagement;
using UnityEngine;

/// <summary>
/// Test code that runs in a player's own context (see Play.Inside), so it sees that player's statics.
/// </summary>
public static class Inside
{
    /// <summary>The device account's game data, as the backend now holds it.</summary>
    public static string SavedUserData()
    {
        string data = null;
        new UserManagementService("CRICKET_API_KEY", 1, Protocol.Https).GetUserData(
            PlayerPrefs.GetString("FragUserName"), PlayerPrefs.GetString("FragPassword"), response => data = response.Data.ToString());
        return data;
    }

    /// <summary>As on a device: the app goes to the background for the interstitial and is back before its close reaches the game.</summary>
    public static void AppResumesBeforeTheAdCloses()
    {
        AdmobAd.Instance().InterstitialClosed += () =>
        {
            EngineHost.Pause(true);
            EngineHost.Pause(false);
        };
    }

    public static void LastEnergyTime(double minutesAgo, int energy)
    {
        Singleton<GameDataHandler>.Instance.SetLastEnergyTime(DateTime.UtcNow.AddMinutes(-minutesAgo), energy);
    }
}
