/*
 * Keeps the player's progress as one lazily created shared instance that Json.NET can read and
 * write. ParseGameState and SetServerState swap in a whole new instance, so handlers subscribed to
 * OnEnergyChanged or _valueChangedEvent on the old one stop receiving events. Energy changes and
 * score updates each raise their event so listeners can refresh.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameState
{
    private static GameState _instance;

    public delegate void PlayerEnergyDelegate();
    public event PlayerEnergyDelegate OnEnergyChanged;

    public delegate void ValueChangedDelegate();
    public event ValueChangedDelegate _valueChangedEvent;

    [JsonProperty(PropertyName = "_id")]
    public string Id { get; set; }
    /// <summary>
    /// Energy is excluded from JSON, so a parsed state starts with zero energy until it is set
    /// again.
    /// </summary>
    [JsonIgnore]
    private int _playerEnergy;

    /// <summary>
    /// Private so callers go through Instance, while the attribute still lets Json.NET create
    /// objects through it.
    /// </summary>
    [JsonConstructor]
    private GameState() { }


    public static GameState Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameState();
            }
            return _instance;
        }
    }

    [JsonIgnore]
    public int PlayerEnergy
    {
        get
        {
            return _playerEnergy;
        }
        set
        {
            _playerEnergy = value;
            if (OnEnergyChanged != null)
            {
                OnEnergyChanged();
            }
        }
    }

    public Player Player { get; set; }

    public string CurrentSkin { get; set; }

    public string CurrentStadium { get; set; }

    public static void SetServerState(GameState gamestate)
    {
        _instance = gamestate;
    }

    public static void ParseGameState(string json)
    {
        _instance = JsonConvert.DeserializeObject<GameState>(json);
    }

    /// <summary>
    /// Adds to the running total, whereas ChangeScore overwrites it; both need Player to be set.
    /// </summary>
    public void UpdateTotalScore(int score)
    {
        Player.TotalScore += score;
        if (_valueChangedEvent != null)
        {
            _valueChangedEvent();
        }
    }

    public void ChangeScore(int score)
    {
        Player.TotalScore = score;

        if (_valueChangedEvent != null)
        {
            _valueChangedEvent();
        }
    }
}

public class BallDataModel
{
    public BallData[] ballList;
}

public class BallData
{
    public string BallType { get; set; }
    public float Speed { get; set; }
    public float SweetSpot { get; set; }
    public float SixOffset { get; set; }
    public float FourOffset { get; set; }
    public float TwoOffset { get; set; }
    public float SlogSixOffset { get; set; }
    public float SlogFourOffset { get; set; }
}

/// <summary>
/// Cumulative stats; the Count of Skins (owned skin names) feeds the character bonus at game end.
/// </summary>
public class Player
{
    public string Name { get; set; }

    public int TotalScore { get; set; }

    public int TotalMatchesPlayed { get; set; }

    public int TotalWins { get; set; }

    public int TotalMultiplayerSixes { get; set; }
    public int TotalWicketsTaken{ get; set; }

    public int HighestScoreInSP { get; set; }

    public List<string> Skins { get; set; }

    public List<string> Stadiums { get; set; }
}
