/*
 * Drives the main menu. It plays the menu music and tints the leaderboard, chat and multiplayer
 * buttons from chat, Photon and internet status events. It shows the player's name, score, stadium
 * and skin, and runs an energy system capped at 10 with a countdown coroutine that ticks once per
 * second. Start subscribes to the singletons' events after the first frame and then pushes the
 * current states through the same handlers. OnEnable and OnDisable pair up the ad listener and
 * energy subscriptions and start and stop the countdown. Menu buttons route through the
 * GameUIHandler found in Start, and popups gate each action on energy, connection or internet
 * state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//Controls the Main Menu Screen
public class MainMenuUIHandler : MonoBehaviour
{
    #region SERIALIZABLE FEILDS

    [SerializeField]
    private UIButton leaderboardButton = null;

    [SerializeField]
    private UIButton chatButton = null;

    [SerializeField]
    private UIButton multiplayerButton = null;

    [SerializeField]
    private GameObject chatPanel = null;

    [SerializeField]
    private UILabel PlayerName = null;

    [SerializeField]
    private UILabel PlayerScore = null;

    [SerializeField]
    private UI2DSprite PlayerImage = null;

    [SerializeField]
    private GameObject ChatMsgs = null;

    [SerializeField]
    private UILabel ChatMsgCount = null;

    [SerializeField]
    private UIButton FacebookButton = null;

    [SerializeField]
    private UILabel energyTimer = null;

    [SerializeField]
    private UISlider EnergyBar = null;

    #endregion

    #region PRIVATE FIELDS

    private GameUIHandler _parentUI;

    /// <summary>
    /// Unread messages from other players; write it through ChatMessagesCount so the badge and
    /// label stay in step with it.
    /// </summary>
    private int _chatMessagesCount;

    bool invite = false;

    private VungleAdListener _vungleAdListener;

    private AdmobAdListener _admobAdListener;

    /// <summary>
    /// Set by WatchAdCallBack so the next AdMob AdSeen grants energy instead of continuing to
    /// matchmaking; AdSeen clears it.
    /// </summary>
    private bool energyAd;

    private IEnumerator _energyBarRoutine;
    #endregion

    #region UTILITY PROPERTIES

    public int ChatMessagesCount
    {
        get { return _chatMessagesCount; }
        // The label is rewritten only below 50, so from 50 upward it keeps its last text (49 when
        // counting up one at a time); the badge object is shown for any nonzero count and hidden
        // at 0.
        set
        {
            _chatMessagesCount = value;

            if (_chatMessagesCount < 50)
                ChatMsgCount.text = _chatMessagesCount.ToString();

            NGUITools.SetActive(ChatMsgs, (_chatMessagesCount != 0));
        }
    }

    /// <summary>
    /// Lets another screen ask for a sub-screen on the next Start; Start opens the in-app store
    /// when this is InAppsUI and then resets it to mainUI so the request acts once.
    /// </summary>
    public static GameUI uiToLoad = GameUI.mainUI;

    #endregion

    #region MONOBEHAVIOUR METHODS

    void Awake()
    {
        
    }

    IEnumerator Start()
    {
        MasterAudio.StopEverything();
        MasterAudio.PlaySound("Super Cricket Song");

        // Event subscriptions and state reads wait until the end of the first frame of this
        // coroutine.
        yield return new WaitForEndOfFrame();

        Singleton<PhotonChatManager>.Instance.ChatConnectionStatus += ChatConnectionStatusChanged;
        Singleton<PhotonChatManager>.Instance.MessageReceived += ChatMessageReceived;
        
        Singleton<PhotonNetworkController>.Instance._connectionStateChangeEvent += PhotonStateChangeEvent;
        Singleton<PhotonNetworkController>.Instance._internetStatusChangeEvent += InternetStatusChangeEvent;

        // The handlers otherwise run only on changes, so they are called once with the current
        // connection and chat states to tint the buttons right away.
        PhotonStateChangeEvent(Singleton<PhotonNetworkController>.Instance._connectionState);
        ChatConnectionStatusChanged(Singleton<PhotonChatManager>.Instance.CurrentChatStatus);

        UpdateLeaderboardButton();

        _parentUI = FindObjectOfType(typeof(GameUIHandler)) as GameUIHandler;

        // RefreshScore stays subscribed until OnDestroy and is also called once now to fill the
        // labels.
        GameState.Instance._valueChangedEvent += RefreshScore;
        RefreshScore();

        RefreshStadiumAndPlayer();

        if (_parentUI == null)
        {
            GameLogs.Log("GameUIHandler object not found", LogType.Error);
            yield return null;
        }

        // Chat is connected only when the internet is up and chat is fully disconnected, so a
        // connection already in progress is not started a second time.
        if (Singleton<PhotonNetworkController>.Instance.IsInternetAvailable() &&
            Singleton<PhotonChatManager>.Instance.CurrentChatStatus == ChatStatus.Disconnected)
        {
            Singleton<PhotonChatManager>.Instance.Connect();
        }

        AdmobAd.Instance().LoadInterstitialAd(true);

        CheckDailyReward();

        if (uiToLoad == GameUI.InAppsUI)
        {
            // Count - 2 selects the second-to-last in-app entry; with 6 entries the index is 4.
            // GetEnergyRefillCallBack uses the same index.
            InAppsUIHandler.indexOfItem = Singleton<GameDataHandler>.Instance.MetaData.InApps.Count - 2;
            GoToInApps();
        }

        uiToLoad = GameUI.mainUI;
    }

    void Update()
    {
        // Back closes the chat panel first; only with the panel closed and no button popup already
        // showing does it ask to quit, so repeated presses do not stack dialogs.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenDeviceBack");

            if (NGUITools.GetActive(chatPanel))
            {
                HideChatPanel();
            }
            else if (!Singleton<PopupManager>.Instance.IsShowingButtonPopup())
            {
                Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.TwoButton,
                    "Are you sure you want to exit?",
                    new KeyValuePair<string, EventDelegate.Callback>("Yes", () =>
                    {
                        Application.Quit();
                    }),
                    new KeyValuePair<string, EventDelegate.Callback>("No", () =>
                    {
                    }));
            }
        }
    }

    /// <summary>
    /// The chat, network and energy handlers are removed here only while a level is loading (OnDisable
    /// removes the energy handler as well). The AdMob handler is not removed here.
    /// </summary>
    void OnDestroy()
    {
        _vungleAdListener.AdSeenEvent -= VungleAdSeen;

        GameState.Instance._valueChangedEvent -= RefreshScore;
        if ((Application.isLoadingLevel))
        {
            Singleton<PhotonChatManager>.Instance.MessageReceived -= ChatMessageReceived;
            Singleton<PhotonChatManager>.Instance.ChatConnectionStatus -= ChatConnectionStatusChanged;

            Singleton<PhotonNetworkController>.Instance._connectionStateChangeEvent -= PhotonStateChangeEvent;
            Singleton<PhotonNetworkController>.Instance._internetStatusChangeEvent -= InternetStatusChangeEvent;
            GameState.Instance.OnEnergyChanged -= PlayerEnergyChanged;
        }

        StopCoroutine(_energyBarRoutine);
    }

    #endregion

    #region EVENT HANDLERS

    void InternetStatusChangeEvent(PhotonNetworkController.InternetStatus internetStatus)
    {
        switch (internetStatus)
        {
            case PhotonNetworkController.InternetStatus.Available:
                break;

            case PhotonNetworkController.InternetStatus.Unavailable:
                // Losing the internet dismisses any loading popup, such as the match search or
                // reconnect popups this class shows.
                Singleton<PopupManager>.Instance.HideLoadingPopup();
                break;
        }
    }

    void ChatMessageReceived(string sender, string message)
    {
        // Only messages from other players that arrive while the chat panel is hidden count as
        // unread.
        if (!sender.Equals(GameState.Instance.Player.Name) && !chatPanel.activeInHierarchy)
        {
            ChatMessagesCount++;
        }
    }

    void ChatConnectionStatusChanged(ChatStatus status)
    {
        // Any chat status change ends a pending reconnect popup from ToggleChatPanel and rechecks
        // the internet for the leaderboard tint; Connecting leaves the chat button's color as it
        // was.
        Singleton<PopupManager>.Instance.HideLoadingPopup();

        UpdateLeaderboardButton();

        switch (status)
        {
            case ChatStatus.Connected:
                chatButton.defaultColor = Color.white;
                break;

            case ChatStatus.Disconnected:
                chatButton.defaultColor = chatButton.disabledColor;
                break;
        }
    }

    #endregion

    public void RefreshStadiumAndPlayer()
    {
        // The stadium texture and both player sprites are loaded from Resources by name, so the
        // current stadium and skin must match asset names; skin S loads Players/SImage and
        // Players/SHeadShake as the two animation frames.
        var  stadiumImage = GameObject.FindGameObjectWithTag("Stadium").GetComponent<UITexture>();
        stadiumImage.mainTexture = (Texture)Resources.Load("Stadiums/StadiumImages/" + GameState.Instance.CurrentStadium, typeof(Texture)); ;
        PlayerImage.sprite2D = (Sprite)Resources.Load("Players/" + GameState.Instance.CurrentSkin + "Image", typeof(Sprite));
        Sprite[] sprites = new Sprite[2];
        sprites[0] = (Sprite)Resources.Load("Players/" + GameState.Instance.CurrentSkin + "Image", typeof(Sprite));
        sprites[1] = (Sprite)Resources.Load("Players/" + GameState.Instance.CurrentSkin + "HeadShake", typeof(Sprite));
        PlayerImage.GetComponent<UI2DSpriteAnimation>().frames = sprites;
    }

    #region PRIVATE METHODS

	void PlayerEnergyChanged()
	{

		// At 10 energy or more no countdown is needed and TimeStampKey is removed; below 10 a
		// start time of now is recorded only when that key is absent.
		if (GameState.Instance.PlayerEnergy >= 10)
		{
			PlayerPrefs.DeleteKey("TimeStampKey");
			GameLogs.Log("Deleting key: TimeStampKey", LogType.Normal);
		}
		else if(!PlayerPrefs.HasKey("TimeStampKey"))
		{
			Singleton<GameDataHandler>.Instance.SetLastEnergyTime(DateTime.UtcNow,GameState.Instance.PlayerEnergy);

			GameLogs.Log("Time Stamp: "+Singleton<GameDataHandler>.Instance.LastEnergyLossTime, LogType.Normal);
		}
        // The bar fills in tenths: 7 energy gives 0.7, 10 gives 1.
        EnergyBar.value = GameState.Instance.PlayerEnergy / 10.0f;
		GameLogs.Log("Time Stamp: "+Singleton<GameDataHandler>.Instance.LastEnergyLossTime + " Energy Now: " + GameState.Instance.PlayerEnergy,LogType.Normal);
	}

    /// <summary>
    /// Ticks once per second while the component is enabled; it is started in OnEnable and stopped
    /// in OnDisable and OnDestroy.
    /// </summary>
    IEnumerator UpdateEnergyBar()
    {
        while (true)
        {
			if(GameState.Instance.PlayerEnergy < 10)
			{
				DateTime lastEnergyTime = Singleton<GameDataHandler>.Instance.LastEnergyLossTime;
				// The next point is due at LastEnergyLossTime plus RemainingTime: last 12:00:00, 6
				// minutes remaining and now 12:04:30 leave 01:30 on the label.
				TimeSpan timeSpan = lastEnergyTime.Add(Singleton<GameDataHandler>.Instance.RemainingTime) - DateTime.UtcNow;
				// A countdown that passed zero between ticks (the app was away) counts as zero.
				if(timeSpan < TimeSpan.Zero)
				{
					timeSpan = TimeSpan.Zero;
				}
				energyTimer.text = timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
				// Only minutes and seconds are checked, so hours are ignored.
				if(timeSpan.Minutes == 0 && timeSpan.Seconds == 0)
				{	
					// Adds one energy point, starts the next period where this one ended (so
					// periods missed while away give a point each tick), and resets the interval
					// to 6 minutes.
					Singleton<GameDataHandler>.Instance.SetLastEnergyTime(lastEnergyTime.Add(Singleton<GameDataHandler>.Instance.RemainingTime),  ++GameState.Instance.PlayerEnergy);
					Singleton<GameDataHandler>.Instance.RemainingTime = TimeSpan.FromMinutes(6);
				}
			}
			else
			{
				// At full energy the timer label is blank.
				energyTimer.text = string .Empty;
			}
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Copies name and total score to the labels; runs on every GameState value change and from
    /// Start and OnEnable.
    /// </summary>
    void RefreshScore()
    {
        PlayerName.text = GameState.Instance.Player.Name;
        PlayerScore.text = GameState.Instance.Player.TotalScore.ToString();
    }

    void PhotonStateChangeEvent(ConnectionState connectionState)
    {
        // Each case null-checks multiplayerButton. The button is tinted disabled while connecting
        // or disconnected, and the loading popup is hidden once an attempt ends either way.
        switch (connectionState)
        {
            case ConnectionState.Connected:

                if (multiplayerButton != null)
                    multiplayerButton.defaultColor = Color.white;

                Singleton<PopupManager>.Instance.HideLoadingPopup();
                break;

            case ConnectionState.Connecting:

                if (multiplayerButton != null)
                    multiplayerButton.defaultColor = multiplayerButton.disabledColor;

                break;

            case ConnectionState.Disconnected:

                if (multiplayerButton != null)
                    multiplayerButton.defaultColor = multiplayerButton.disabledColor;

                Singleton<PopupManager>.Instance.HideLoadingPopup();
                break;
        }
    }

    void CreateOrJoinRandomRoom()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenMultiplayer");

        // Three outcomes: a ready connection searches a random room with JoinedRoom as the
        // callback; no connection retries when the internet is up or reports that it is missing; a
        // connection that exists but is not ready asks the player to wait.
        if (PhotonNetwork.connectedAndReady)
        {
            Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.LoadingPopup,"Searching for a match!");
            PhotonNetwork.playerName = GameState.Instance.Player.Name;
            Singleton<PhotonNetworkController>.Instance.JoinRandomRoom(JoinedRoom);
        }
        else if (!PhotonNetwork.connected)
        {
            if (Singleton<PhotonNetworkController>.Instance.IsInternetAvailable())
            {
                Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.LoadingPopup,
                "Trying to reconnect with server!");
                Singleton<PhotonNetworkController>.Instance.CheckInternetConnectivity();
            }
            else
            {
                var action = new KeyValuePair<string, EventDelegate.Callback>("OK", EmptyCallBack);
                Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.OneButton,
                                                           "No internet connection available.", action);
            }
        }
        else
        {
            var action = new KeyValuePair<string, EventDelegate.Callback>("OK", EmptyCallBack);
            Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.OneButton,
                                                           "Wait! Establishing connection with server.", action);
        }
    }

    void JoinedRoom()
    {
        MasterAudio.FadeOutAllOfSound("Super Cricket Song", 1.0f);
        GameLogs.Log("Successfully Joined Room", LogType.Normal);
        Singleton<PhotonChatManager>.Instance.DisconnectChat();

        // Chat is dropped and the skin is published as the player's "skin" custom property on
        // every client that joins.
        ExitGames.Client.Photon.Hashtable myCustomProperties = new ExitGames.Client.Photon.Hashtable();
        myCustomProperties["skin"] = GameState.Instance.CurrentSkin;

        PhotonNetwork.player.SetCustomProperties(myCustomProperties);

        // Only the master client sets the room's "std" stadium property and loads the toss scene
        // through PhotonNetwork.
        if (PhotonNetwork.isMasterClient)
        {
            myCustomProperties = new ExitGames.Client.Photon.Hashtable();
            myCustomProperties["std"] = GameState.Instance.CurrentStadium;
            
            PhotonNetwork.room.SetCustomProperties(myCustomProperties);

            PhotonNetwork.LoadLevel((int)GameScenes.MultiplayerTossScene);
        }
    }

    #endregion

    #region UI BUTTON ACTIONS

    public void QuickPlay()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenSingleplayer");

        // Starting a match spends one energy point; the pre-decrement stores the new value, so 3
        // energy saves 2 under PlayerEnergyKey. At 0 the player gets OK or Buy, and Buy opens the
        // in-app store.
        if (GameState.Instance.PlayerEnergy > 0)
        {
            MasterAudio.FadeOutAllOfSound("Super Cricket Song", 1.0f);
            PlayerPrefs.SetInt("PlayerEnergyKey", --GameState.Instance.PlayerEnergy);
            _parentUI.StartQuickPlay();
        }
        else
        {
            var action = new KeyValuePair<string, EventDelegate.Callback>("OK", EmptyCallBack);
            var action1 = new KeyValuePair<string, EventDelegate.Callback>("Buy", GetEnergyRefillCallBack);
			Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.TwoButton, "You're out of Energy!", action, action1);
        }
    }

    public void GoToPlayerSelectionScreen()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenShop");
        _parentUI.ShowUI(GameUI.playerSelectionUI);
    }

    public void GoToLeaderboardsScreen()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenLeaderboards");

        // The tint is refreshed on every tap, but the screen itself opens only while the internet
        // is available.
        UpdateLeaderboardButton();

        if (!Singleton<PhotonNetworkController>.Instance.IsInternetAvailable())
        {
            var action = new KeyValuePair<string, EventDelegate.Callback>("OK", EmptyCallBack);
            Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.OneButton,
                                                           "No internet connection available.", action);
        }
        else
        {
            _parentUI.ShowUI(GameUI.leaderboardsUI);
        }
    }

    public void GoToSettings()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenSettings");
        _parentUI.ShowUI(GameUI.settingsUI);
    }

    public void GoToInApps()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenInApps");
        _parentUI.ShowUI(GameUI.InAppsUI);
    }

    public void ToggleChatPanel()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenChat");

        // The unread badge is cleared before any status check, even when the panel does not open.
        // Connected opens the panel, Connecting asks the player to wait, and otherwise chat
        // reconnects if the internet is up.
        ChatMessagesCount = 0;
        if (Singleton<PhotonChatManager>.Instance.CurrentChatStatus == ChatStatus.Connected)
        {
            NGUITools.SetActive(chatPanel, true);
        }
        else if (Singleton<PhotonChatManager>.Instance.CurrentChatStatus == ChatStatus.Connecting)
        {
            var action = new KeyValuePair<string, EventDelegate.Callback>("OK", EmptyCallBack);
            Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.OneButton,
                                                           "Wait! Establishing connection with server.", action);
        }
        else if (Singleton<PhotonNetworkController>.Instance.IsInternetAvailable())
        {
            Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.LoadingPopup, "Trying to reconnect with server!");
            Singleton<PhotonChatManager>.Instance.Connect();
        }
        else
        {
            var action = new KeyValuePair<string, EventDelegate.Callback>("OK", EmptyCallBack);
            Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.OneButton,
                                                           "No internet connection available.", action);
        }
    }

    public void HideChatPanel()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenCloseChat");

        NGUITools.SetActive(chatPanel, false);
    }

    #endregion

    void CheckDailyReward()
    {
        // With a cached Vungle ad a Watch Ad option is added: it mutes all audio and plays the ad,
        // and VungleAdSeen later unmutes and claims twice the bonus, so 100 becomes 200. Without a
        // cached ad the player can only claim or dismiss.
        int amount = Singleton<GameDataHandler>.Instance.MetaData.gameplayVariables.DailyBonus;
        if (GameUtils.HasDailyReward())
        {
            if (VungleAd.Instance().IsAdCached())
            {
                Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.TwoButton,
                                                   String.Format("Your daily reward is here. Collect {0} coins.", amount) +
                                                   "\nWatch Ad to double reward.",
                                                   new KeyValuePair<string, EventDelegate.Callback>("Claim", () =>
                                                   {
                                                       ClaimReward(amount);
                                                   }),
                                                   new KeyValuePair<string, EventDelegate.Callback>("Watch Ad", () =>
                                                   {
                                                       MasterAudio.MuteEverything();
                                                       VungleAd.Instance().PlayAd();
                                                   }));
            }
            else
            {
                Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.TwoButton,
                                                    String.Format("Your daily reward is here. Collect {0} coins.", amount),
                                                    new KeyValuePair<string, EventDelegate.Callback>("Claim", () =>
                                                    {
                                                        ClaimReward(amount);
                                                    }),
                                                    new KeyValuePair<string, EventDelegate.Callback>("Dismiss", EmptyCallBack));
            }
        }
    }

    private void ClaimReward(int amount)
    {
        // Adds the coins, pushes the game state to the server, marks the daily reward claimed
        // through GameUtils, then confirms the amount in a popup.
        GameState.Instance.UpdateTotalScore(amount);
        Singleton<GameDataHandler>.Instance.UpdateGameStateOnServer();
        GameUtils.DailyRewardClaimed();
        var action = new KeyValuePair<string, EventDelegate.Callback>("OK", EmptyCallBack);
        Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.OneButton,
                                                       String.Format("{0} reward bonus claimed!", amount), action);
    }

    private void UpdateLeaderboardButton()
    {
        // Only the default tint changes; the button stays clickable, and GoToLeaderboardsScreen
        // does the internet check.
        if (!Singleton<PhotonNetworkController>.Instance.IsInternetAvailable())
        {
            leaderboardButton.defaultColor = leaderboardButton.disabledColor;
        }
        else
        {
            leaderboardButton.defaultColor = Color.white;
        }
    }

	private void GetEnergyRefillCallBack()
	{
			// Buy in the out-of-energy popup logs its own event and preselects the same store
			// entry as Start.
			Singleton<AnalyticsManager>.Instance.LogEvent("EnergyRefillMainMenu");
			InAppsUIHandler.indexOfItem = Singleton<GameDataHandler>.Instance.MetaData.InApps.Count - 2;
            GoToInApps();
	}

	void WatchAdCallBack()
	{
		// Marks the next AdMob AdSeen as an energy reward rather than as the ad shown before
		// multiplayer.
		energyAd = true;
		if (AdmobAdListener.HasInterstitialAdLoaded())
		{
			AdmobAd.Instance().ShowInterstitialAd();
		}
	}

	void EmptyCallBack()
	{
	    // Used as the action of OK and Dismiss buttons; it only closes the button popup.
	    Singleton<PopupManager>.Instance.HideButtonPopup();
	}

	public void MainScreenFbButtonAction()
	{
		Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenFacebook");

	}

	void OnEnable()
	{
		// Both ad listeners are looked up each time the menu is enabled and their AdSeenEvent
		// handlers attached; OnDisable detaches them.
		_admobAdListener = FindObjectOfType<AdmobAdListener>();
		_admobAdListener.AdSeenEvent += AdSeen;

        _vungleAdListener = FindObjectOfType<VungleAdListener>();
        _vungleAdListener.AdSeenEvent += VungleAdSeen;

        // Energy is updated, OnEnergyChanged is subscribed, and only then is PlayerEnergy loaded
        // from PlayerPrefs (0 if missing), so a change notification raised by that assignment
        // reaches PlayerEnergyChanged.
        Singleton<GameDataHandler>.Instance.UpdatePlayerEnergy();
        GameState.Instance.OnEnergyChanged += PlayerEnergyChanged;
        GameState.Instance.PlayerEnergy = PlayerPrefs.GetInt("PlayerEnergyKey", 0);
        // The enumerator is kept in _energyBarRoutine so OnDisable and OnDestroy can stop this
        // same instance.
        _energyBarRoutine = UpdateEnergyBar();
        StartCoroutine(_energyBarRoutine);
        RefreshStadiumAndPlayer();
        RefreshScore();
	}

    void OnDisable()
    {
        _vungleAdListener.AdSeenEvent -= VungleAdSeen;
        _admobAdListener.AdSeenEvent -= AdSeen;
        GameState.Instance.OnEnergyChanged -= PlayerEnergyChanged;
        StopCoroutine(_energyBarRoutine);
    }



	public void PlayMultiplayer()
	{
		// The interstitial comes before matchmaking only when ads are not removed, both tutorials
		// are complete and an ad is loaded; AdSeen then continues to matchmaking because energyAd
		// is false. In any other case matchmaking starts at once.
		if(PlayerPrefs.GetInt("AdsRemovedKey") != 1
		   && PlayerPrefs.GetInt("BallingTutorialComplete") == 1
		   && PlayerPrefs.GetInt("BattingTutorialComplete") == 1
		   && AdmobAdListener.HasInterstitialAdLoaded())
		{
			AdmobAd.Instance().ShowInterstitialAd();
		}
		else
		{
            CreateOrJoinRandomRoom();
		}
	}

    void VungleAdSeen()
    {
        MasterAudio.UnmuteEverything();
        ClaimReward(Singleton<GameDataHandler>.Instance.MetaData.gameplayVariables.DailyBonus * 2);
    }

	void AdSeen()
	{

        // The energy branch adds one point up to 10 (9 becomes 10, 10 stays) and clears the flag;
        // otherwise the ad was the one shown before multiplayer, and matchmaking continues.
        if (energyAd)
        {
            Singleton<AnalyticsManager>.Instance.LogEvent("MainScreenWatchAdForEnergy");
            if (GameState.Instance.PlayerEnergy < 10)
                GameState.Instance.PlayerEnergy++;
            energyAd = false;
        }
        else
        {
            CreateOrJoinRandomRoom();
        }

	}

}
