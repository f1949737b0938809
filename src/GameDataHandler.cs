using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game's data from the backend (metadata and the saved GameState, both loaded on creation) and
/// the player's energy, which refills by one point every six minutes up to ten.
/// </summary>
public class GameDataHandler : MonoBehaviour
{
    private const string TimeStampKey = "TimeStampKey";
    private const string PlayerEnergyKey = "PlayerEnergyKey";
    private const int MaxEnergy = 10;
    private static readonly TimeSpan EnergyPeriod = TimeSpan.FromMinutes(6);

    public GameMetadata MetaData { get; private set; }

    /// <summary>How long after LastEnergyLossTime the next energy point comes.</summary>
    public TimeSpan RemainingTime { get; set; } = EnergyPeriod;

    /// <summary>The start of the current refill period (UTC); DateTime.MinValue when none is kept.</summary>
    public DateTime LastEnergyLossTime
    {
        get { return new DateTime(long.Parse(PlayerPrefs.GetString(TimeStampKey, "0")), DateTimeKind.Utc); }
    }

    void Awake()
    {
        FragServerManager server = Singleton<FragServerManager>.Instance;
        server.LoadGameData(GameState.ParseGameState);
        server.LoadMetaData(json =>
        {
            MetaData = JsonConvert.DeserializeObject<GameMetadata>(json);
            MetaData.PopulateDataToDictionary();
        });
    }

    public void UpdateGameStateOnServer()
    {
        Singleton<FragServerManager>.Instance.SaveGameData(JObject.FromObject(GameState.Instance));
    }

    /// <summary>Keeps the energy and the start of its refill period; at full energy no timestamp is kept.</summary>
    public void SetLastEnergyTime(DateTime time, int energy)
    {
        if (energy >= MaxEnergy)
        {
            PlayerPrefs.DeleteKey(TimeStampKey);
        }
        else
        {
            PlayerPrefs.SetString(TimeStampKey, time.Ticks.ToString());
        }
        PlayerPrefs.SetInt(PlayerEnergyKey, energy);
    }

    /// <summary>
    /// Full energy on the first start; later one point per whole period since the timestamp, which
    /// moves on by those periods so the countdown goes on with the current one.
    /// </summary>
    public void UpdatePlayerEnergy()
    {
        if (!PlayerPrefs.HasKey(PlayerEnergyKey))
        {
            PlayerPrefs.SetInt(PlayerEnergyKey, MaxEnergy);
        }
        else if (PlayerPrefs.HasKey(TimeStampKey))
        {
            long periods = (DateTime.UtcNow - LastEnergyLossTime).Ticks / EnergyPeriod.Ticks;
            int energy = (int)Math.Min(MaxEnergy, PlayerPrefs.GetInt(PlayerEnergyKey) + periods);
            SetLastEnergyTime(LastEnergyLossTime.AddTicks(periods * EnergyPeriod.Ticks), energy);
            RemainingTime = EnergyPeriod;
        }
    }
}
