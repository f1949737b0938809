using System;
using System.Collections.Generic;
using Frag.Services;
using Frag.Services.Leaderboards;
using Frag.Services.UserManagement;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The device's account on the Frag backend. The credentials are kept in PlayerPrefs: on the first
/// start a new account is registered and initialised with the app's default data.
/// </summary>
public class FragServerManager : MonoBehaviour
{
    private const string ApiKey = "CRICKET_API_KEY";
    private const int AppId = 1;
    private const float AppVersion = 1.0f;
    private const string UserNameKey = "FragUserName";
    private const string PasswordKey = "FragPassword";

    private readonly UserManagementService _userManagement = new UserManagementService(ApiKey, AppId, Protocol.Https);

    private string UserName
    {
        get { return PlayerPrefs.GetString(UserNameKey); }
    }

    private string Password
    {
        get { return PlayerPrefs.GetString(PasswordKey); }
    }

    /// <summary>Gives the user's game data (JSON), registering this device's account first if it has none.</summary>
    public void LoadGameData(Action<string> onLoaded)
    {
        if (PlayerPrefs.HasKey(UserNameKey))
        {
            _userManagement.GetUserData(UserName, Password, response => onLoaded(response.Data.ToString()));
            return;
        }
        PlayerPrefs.SetString(UserNameKey, Guid.NewGuid().ToString());
        PlayerPrefs.SetString(PasswordKey, Guid.NewGuid().ToString("N"));
        _userManagement.RegisterUser(UserName, Password, UserName + "@guest.cricket", registered =>
            _userManagement.InitUserWithDefaultData(UserName, Password, response => onLoaded(response.Data.ToString())));
    }

    /// <summary>Gives the app's metadata (JSON). Call after LoadGameData.</summary>
    public void LoadMetaData(Action<string> onLoaded)
    {
        _userManagement.GetAppMetaData(UserName, Password, AppVersion, response => onLoaded(response.Data.ToString()));
    }

    public void SaveGameData(JObject data)
    {
        _userManagement.SaveUserData(UserName, Password, data, response =>
        {
            if (!response.IsSuccess)
            {
                GameLogs.Log("Saving game data failed: " + response.ErrorMessage, LogType.Error);
            }
        });
    }

    public void SaveUserStats(Dictionary<string, double> stats, Action<LeaderboardResponse> callback)
    {
        new LeaderboardService(ApiKey, AppId, UserName, Password, Protocol.Https).SaveUserStats(stats, callback);
    }
}
