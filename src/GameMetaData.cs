/*
 * Holds game configuration: gameplay constants, purchasable skins and stadiums, in-app offers and
 * the per-delivery bowling table. The lists are filled through the public properties.
 * PopulateDataToDictionary then copies skins, stadiums and in-apps into private name-keyed
 * dictionaries, which the three lookup methods read. A lookup returns null until that copy has
 * run, and also for any name that is not present.
 */
using System.Collections.Generic;

public class GameMetadata
{
    Dictionary<string, PlayerSkin> PlayerSkinsDictionary;
    Dictionary<string, Stadium> StadiumsDictionary;
    Dictionary<string, InApps> InAppsDictionary;

    public GameMetadata()
    {
        PlayerSkinsDictionary = new Dictionary<string, PlayerSkin>();
        StadiumsDictionary = new Dictionary<string, Stadium>();
        InAppsDictionary = new Dictionary<string, InApps>();
    }

    public GameplayVariables gameplayVariables { get; set; }
    public List<PlayerSkin> PlayerSkins { get; set; }
    public List<Stadium> Stadiums { get; set; }
    public List<InApps> InApps { get; set; }
    public BowlingData[] BallList { get; set; }

    /// <summary>
    /// Uses Dictionary.Add, so a repeated Name, a null Name or a second call on the same instance
    /// throws; a null list throws as well.
    /// </summary>
    public void PopulateDataToDictionary()
    {
        foreach (PlayerSkin playerSkin in PlayerSkins)
        {
            PlayerSkinsDictionary.Add(playerSkin.Name, playerSkin);
        }

        foreach (Stadium stadium in Stadiums)
        {
            StadiumsDictionary.Add(stadium.Name, stadium);
        }

        foreach (InApps inApp in InApps)
        {
            InAppsDictionary.Add(inApp.Name, inApp);
        }
    }

    /// <summary>
    /// Returns the stored skin, or null when the name is absent; a null name makes TryGetValue
    /// throw.
    /// </summary>
    public PlayerSkin GetPlayerSkinByName(string playerSkinName)
    {
        PlayerSkin playerSkin = null;

        if (PlayerSkinsDictionary.TryGetValue(playerSkinName, out playerSkin))
        {
            return playerSkin;
        }

        return playerSkin;
    }

    public Stadium GetStadiumByName(string stadium)
    {
        Stadium _stadium = null;

        if (StadiumsDictionary.TryGetValue(stadium, out _stadium))
        {
            return _stadium;
        }
        return _stadium;
    }

    public InApps GetInAppByName(string inAppName)
    {
        InApps inApp = null;
        if (InAppsDictionary.TryGetValue(inAppName,out inApp))
        {
            return inApp;
        }
        return inApp;
    }

}
/// <summary>
/// Shared fields of buyable items; Name is the key used by the lookup dictionaries.
/// </summary>
public abstract class Item
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int DaysOfPlay { get; set; }
    public int Price { get; set; }
}

public class PlayerSkin : Item
{

}

public class Stadium : Item
{
    /// <summary>
    /// Multiplies the raw run score at the end of a single-player game; 1.5 turns 33 runs into 49.5
    /// before bonuses.
    /// </summary>
    public float ScoreMult { get; set; }
}
public class GameplayVariables
{
    public int WinBonus { get; set; }
    public int LossScore { get; set; }
    public int DailyBonus { get; set; }
}
/// <summary>
/// One delivery type. SweetSpot is the delay in seconds from release to the ideal shot. The offsets
/// are half-widths of the scoring windows around it, and Tween1 plus Tween2 give the flight time.
/// </summary>
public class BowlingData
{
    public string BallType { get; set; }
    public float Tween1 { get; set; }
    public float Tween2 { get; set; }
    public float SweetSpot { get; set; }
    public float FourOffset { get; set; }
    public float TwoOffset { get; set; }
    public float SlogSixOffset { get; set; }
    public float SlogFourOffset { get; set; }
}

public class InApps
{
    public string Name { get; set; }
    public string ID { get; set; }
    public int Reward { get; set; }
    public float Price { get; set; }
}
