/// <summary>
/// The panels of the main menu, one per GameUIHandler panel.
/// </summary>
public enum GameUI
{
    mainUI,
    InAppsUI,
    playerSelectionUI,
    leaderboardsUI,
    settingsUI,
    creditsUI
}

/// <summary>
/// Level indices as loaded by Application.LoadLevel.
/// </summary>
public enum GameScenes
{
    MainMenuScene = 0,
    SinglePlayerScene = 1,
    MultiplayerTossScene = 2
}

public enum Role
{
    Batting,
    Bowling
}

public enum BallType
{
    Short,
    Good,
    Yorker,
    FullToss,
    Fail
}

public enum PlayType
{
    Default,
    Slog
}

/// <summary>
/// The kinds of item that GameMetadata lists with whole-number prices.
/// </summary>
public enum ShopItemType
{
    PlayerSkin,
    Stadium
}

public enum BATSMAN_ANIMATION_STATE
{
    idle,
    hit,
    slog
}

/// <summary>
/// One member per scoring delivery outcome; each is an Animator trigger of the same name.
/// </summary>
public enum EVENT_ANIMATION_STATE
{
    two,
    four,
    six
}
