// The console host's level builders: the objects of levels 0 (main menu), 1 (single-player game) and
// 2 (multiplayer toss and match), as the Unity scenes would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds each level's objects in code. Make creates a named GameObject carrying one component.
/// Fill then gives the serialized fields still left null a blank object, so the game's scripts find
/// the references a scene would give them.
/// </summary>
public static class Levels
{
    /// <summary>The array fields the code indexes, and their sizes.</summary>
    private static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
    {
        { "wickets", 5 }, { "crosses", 5 }, { "trajectories", 4 }
    };

    /// <summary>Objects that start inactive: panels the code shows later.</summary>
    private static readonly HashSet<string> Inactive = new HashSet<string>
    {
        "BattingTutorial", "BallTypeTutorial", "BallSpeedTutorial", "_scorePanel", "_pauseScreen", "WatchAdButton",
        "DoubleYourRewardLabel", "readyToBat", "readyToBall", "_timerPanel", "_roleSwitchPanel", "_winPanel", "_lossPanel",
        "_drawBanner", "_currentScorePanel", "_targetScorePanel", "trajectories", "WinnerWatchAdButton",
        "WinnerDoubleYourRewardLabel", "LoserWatchAdButton", "LoserDoubleYourRewardLabel", "TossPanel", "BattingPanel",
        "BowlingPanel", "chatPanel", "ChatMsgs", "LoadingPopup", "OneButtonPopup", "TwoButtonPopup"
    };

    /// <summary>Widgets that stand on a panel of the same component, so that they show only with it.</summary>
    private static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
    {
        { "LoadingMessage", "LoadingPopup" }, { "OneButtonMessage", "OneButtonPopup" }, { "OneButtonLabel", "OneButtonPopup" },
        { "TwoButtonMessage", "TwoButtonPopup" }, { "FirstButtonLabel", "TwoButtonPopup" }, { "SecondButtonLabel", "TwoButtonPopup" },
        { "ChatMsgCount", "ChatMsgs" }, { "PlayersName", "TossPanel" }, { "TossResult", "TossPanel" }, { "BowlingHint", "BowlingPanel" },
        { "gameEndScoreLabel", "_scorePanel" }, { "sixesLabel", "_scorePanel" }, { "stadiumBonusLabel", "_scorePanel" },
        { "characterBonusLabel", "_scorePanel" }, { "totalRunsLabel", "_scorePanel" }, { "WatchAdButton", "_scorePanel" },
        { "DoubleYourRewardLabel", "_scorePanel" }, { "oversLabel", "_gamePanel" }, { "inGameScoreLabel", "_gamePanel" },
        { "hintLabel", "_gamePanel" }, { "playerScored", "_roleSwitchPanel" }, { "scoreToBeat", "_roleSwitchPanel" },
        { "readyToBat", "_roleSwitchPanel" }, { "readyToBall", "_roleSwitchPanel" }, { "currentScoreLabel", "_currentScorePanel" },
        { "currentBallsLabel", "_currentScorePanel" }, { "targetScoreLabel", "_targetScorePanel" }, { "targetBallsLabel", "_targetScorePanel" },
        { "_lostBanner", "_lossPanel" }, { "_drawBanner", "_lossPanel" }, { "lostRunsLabel", "_lossPanel" },
        { "lostBonusLabel", "_lossPanel" }, { "lostStadiumBonusLabel", "_lossPanel" }, { "lostCharacterBonusLabel", "_lossPanel" },
        { "lostTotalPointsLabel", "_lossPanel" }, { "LoserWatchAdButton", "_lossPanel" }, { "LoserDoubleYourRewardLabel", "_lossPanel" },
        { "winRunsLabel", "_winPanel" }, { "winBonusLabel", "_winPanel" }, { "winStadiumBonusLabel", "_winPanel" },
        { "winCharacterBonusLabel", "_winPanel" }, { "winTotalPointsLabel", "_winPanel" }, { "WinnerWatchAdButton", "_winPanel" },
        { "WinnerDoubleYourRewardLabel", "_winPanel" }
    };

    /// <summary>
    /// Searches the assemblies of GameUIHandler, UILabel and GameObject in that order and returns
    /// the first type with that simple name. An unknown name makes First throw, and Player's
    /// command loop reports that as an error.
    /// </summary>
    public static Type FindType(string name)
    {
        return new[] { typeof(GameUIHandler), typeof(UILabel), typeof(GameObject) }
            .Select(t => t.Assembly.GetTypes().FirstOrDefault(type => type.Name == name))
            .First(t => t != null);
    }

    public static void Build(int level)
    {
        // Both ad listeners are made for every level, before that level's own objects. A level
        // other than 0, 1 or 2 gets only these two.
        Make<AdmobAdListener>("AdmobAdListener", null);
        Make<VungleAdListener>("VungleAdListener", null);
        switch (level)
        {
            case 0:
                BuildMainMenu();
                break;
            case 1:
                BuildSinglePlayer();
                break;
            case 2:
                BuildMultiplayer();
                break;
        }
    }

    private static void BuildMainMenu()
    {
        Fill(Make<PopupManager>("PopupManager", null));
        Make<UITexture>("Stadium", null).gameObject.tag = "Stadium";
        GameUIHandler ui = Make<GameUIHandler>("UI Root", null);
        // One panel is made per GameUI name, in enum order, so panels[(int)ui] is the panel ShowUI
        // turns on for ui; for example settingsUI is 4, so its panel is panels[4].
        ui.panels = Enum.GetNames(typeof(GameUI)).Select(name => new GameObject(name)).ToArray();
        foreach (GameObject panel in ui.panels)
        {
            panel.transform.parent = ui.transform;
            // Only mainUI starts active. The other handlers go onto inactive panels, so their
            // OnEnable, such as InAppsUIHandler reading the metadata, waits until ShowUI shows
            // that panel.
            panel.SetActive(panel.name == GameUI.mainUI.ToString());
        }
        MainMenuUIHandler menu = ui.panels[(int)GameUI.mainUI].AddComponent<MainMenuUIHandler>();
        Fill(menu);
        // PlayerImage exists only after Fill(menu), so this lookup must follow it.
        FindField<UI2DSprite>(menu, "PlayerImage").gameObject.AddComponent<UI2DSpriteAnimation>();
        Fill(ui.panels[(int)GameUI.InAppsUI].AddComponent<InAppsUIHandler>());
        SettingsUIHandler settings = ui.panels[(int)GameUI.settingsUI].AddComponent<SettingsUIHandler>();
        Fill(settings);
        // The sliders are Fill's blanks, so they are wired after Fill. Each delegate reads the
        // slider's value when the change event fires.
        settings.MusicSlider.onChange.Add(new EventDelegate(() => settings.OnMusicVolumeChanged(settings.MusicSlider.value)));
        settings.SfxSlider.onChange.Add(new EventDelegate(() => settings.OnSfxVolumeChanged(settings.SfxSlider.value)));
    }

    private static void BuildSinglePlayer()
    {
        SinglePlayerGameController game = Make<SinglePlayerGameController>("SinglePlayerGameController", null);
        game._ballPrefab = Prefab("SP_Ball", "Ball", typeof(SP_Ball));
        SetBallPaths(game);
        // Setting _batsman before Fill makes Fill skip that field. Batsman.SetState needs the
        // Animator added here.
        game._batsman = Make<Batsman>("Batsman", game.transform);
        game._batsman.gameObject.AddComponent<Animator>();
        // The tween runs 3 seconds once the game enables it, then calls HideTimerAndBowl. It is
        // assigned before Fill, so Fill keeps it.
        TweenRotation timerHand = Make<TweenRotation>("TimerHand", game.transform);
        timerHand.duration = 3;
        timerHand.enabled = false;
        timerHand.onFinished.Add(new EventDelegate(game.HideTimerAndBowl));
        game.TimerHand = timerHand.gameObject;
        Fill(game);
        // After Fill, volumeButton is a blank button. The sprite name is what Show prints for it.
        game.volumeButton.normalSprite = "VolumeUpButton";
        Make<Animator>("EventAnimation", null).gameObject.AddComponent<EventAnimation>();
    }

    private static void BuildMultiplayer()
    {
        MultiplayerGameController game = Make<MultiplayerGameController>("MultiplayerGameController", null);
        // The ball prefab also gets a PhotonView, because MP_Ball sends its wicket through
        // photonView.RPC.
        game.gameObject.AddComponent<PhotonView>().viewID = 1;
        game._ballPrefab = Prefab("MP_Ball", "Ball", typeof(MP_Ball), typeof(PhotonView));
        SetBallPaths(game);
        game._batsman = Make<Batsman>("Batsman", game.transform);
        game._batsman.gameObject.AddComponent<Animator>();
        // The timer panel is made by hand and starts inactive. The 5-second BallTimer sits under
        // it, so it shows only with the panel, and Fill skips both fields because they are already
        // set.
        game._timerPanel = new GameObject("MultiplayerGameController._timerPanel");
        game._timerPanel.transform.parent = game.transform;
        game._timerPanel.SetActive(false);
        game._ballTimer = Make<TweenRotation>("BallTimer", game._timerPanel.transform);
        game._ballTimer.duration = 5;
        game._ballTimer.enabled = false;
        game._ballTimer.onFinished.Add(new EventDelegate(game.PreCountdown));
        Fill(game);
        game.volumeButton.normalSprite = "VolumeUpButton";
        Make<Animator>("EventAnimation", null).gameObject.AddComponent<EventAnimation>();
    }

    /// <summary>The four BallPath prefabs, one per ball type, that both games instantiate for a delivery.</summary>
    private static void SetBallPaths(object game)
    {
        foreach (string type in new[] { "short", "good", "yorker", "fullToss" })
        {
            // Builds the field name and prefab name from each type; for example "fullToss" gives
            // field _fullTossPrefab and prefab FullTossBallPath, tagged BallPath. GetField sees
            // only public instance fields.
            game.GetType().GetField("_" + type + "Prefab").SetValue(game, Prefab(char.ToUpper(type[0]) + type.Substring(1) + "BallPath", "BallPath"));
        }
    }

    private static GameObject Prefab(string path, string tag, params Type[] components)
    {
        // The tag is set first, then the components are added in the order given.
        GameObject prefab = EngineHost.NewPrefab(path);
        prefab.tag = tag;
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    /// <summary>The host's `add`: a game object with those components in the current level.</summary>
    public static void Add(string name, Type[] types)
    {
        // The object stays inactive while its components are added and filled. Awake and OnEnable
        // run on activation, so they see filled fields instead of nulls.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type type in types)
        {
            Component component = go.AddComponent(type);
            if (component is MonoBehaviour behaviour)
            {
                Fill(behaviour);
            }
        }
        go.SetActive(true);
    }

    private static T Make<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object at the root.
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    private static T FindField<T>(object owner, string name)
    {
        // Reads public and non-public instance fields. A missing name or a value of another type
        // throws.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>Gives every serialized field still empty a blank object named `Component.field`.</summary>
    private static void Fill(MonoBehaviour owner)
    {
        Type type = owner.GetType();
        Dictionary<string, Transform> made = new Dictionary<string, Transform>();
        // Only fields declared by the class itself count, and only public or [SerializeField]
        // ones; "_ball" is left null. Sorting on Parents puts fields without a parent panel first,
        // so a panel such as _scorePanel is made before its children, such as WatchAdButton, look
        // it up.
        IEnumerable<FieldInfo> fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.DeclaringType == type && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.Name != "_ball")
            .OrderBy(f => Parents.ContainsKey(f.Name));
        foreach (FieldInfo field in fields)
        {
            string name = type.Name + "." + field.Name;
            // The child's panel must have been created as a blank GameObject earlier in this same
            // call, because made holds only those.
            Transform parent = Parents.TryGetValue(field.Name, out string panel) ? made[panel] : owner.transform;
            // Arrays named in ArraySizes are always replaced, whatever they held, with that many
            // blanks; for example wickets gets five, named "Type.wickets[0]" to "Type.wickets[4]".
            // Other arrays are left as they are.
            if (field.FieldType.IsArray && ArraySizes.TryGetValue(field.Name, out int size))
            {
                Array array = Array.CreateInstance(field.FieldType.GetElementType(), size);
                for (int i = 0; i < size; i++)
                {
                    array.SetValue(Blank(field.FieldType.GetElementType(), name + "[" + i + "]", field.Name, parent), i);
                }
                field.SetValue(owner, array);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && (UnityEngine.Object)field.GetValue(owner) == null)
            {
                UnityEngine.Object blank = Blank(field.FieldType, name, field.Name, parent);
                field.SetValue(owner, blank);
                if (blank is GameObject go)
                {
                    // Only blank GameObjects are recorded, since only they serve as parent panels.
                    made[field.Name] = go.transform;
                }
            }
        }
    }

    private static UnityEngine.Object Blank(Type type, string name, string field, Transform parent)
    {
        // Engine objects that are neither GameObjects nor components are created directly and
        // named, with no place in the hierarchy.
        if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
        {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        // The active state goes by field name alone, so a name in Inactive starts hidden in any
        // component, and array elements follow their array's name.
        go.SetActive(!Inactive.Contains(field));
        if (type == typeof(GameObject))
        {
            return go;
        }
        Component component = go.AddComponent(type);
        // Only behaviours from the game's own assembly are filled recursively. Each nested Fill
        // keeps its own made table.
        if (component is MonoBehaviour behaviour && type.Assembly == typeof(GameUIHandler).Assembly)
        {
            Fill(behaviour);
        }
        return component;
    }
}
