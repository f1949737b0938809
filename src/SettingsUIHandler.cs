/*
 * Runs the settings screen. It restores the music and effects volumes and the audio language
 * choice from PlayerPrefs and writes them back as the player changes them. While the internet is
 * available it shows the live ping as a latency bar. Ping and Reconnect disconnects Photon; the
 * Disconnected event, with a flag set, then clears the stored best region and rechecks
 * connectivity. Other buttons open credits, the store rating prompt or a prefilled support email,
 * or reset tutorial progress, and Back or Escape returns to the main menu through GameUIHandler.
 */
using UnityEngine;

//Contols the Settings Screen
public class SettingsUIHandler : MonoBehaviour 
{
    #region PUBLIC FIELDS

    public UIButton PingAndReconnectButton;

    public UIButton UrduSfxButton;

    public UIButton EnglishSfxButton;

    public UISlider MusicSlider;

    public UISlider SfxSlider;

    public GameObject LatencyPanel;

    public UISlider LatencySlider;

    public UILabel PingValue;

    #endregion

    #region PRIVATE FIELDS

    private GameUIHandler _parentUI;
    
    private bool _isEventRaised;

    #endregion

    #region MONOBEHAVIOUR METHODS

    
    void Start()
    {
        _parentUI = FindObjectOfType(typeof(GameUIHandler)) as GameUIHandler;

        // Without GameUIHandler, Start stops before subscribing to network events or loading any
        // settings.
        if (_parentUI == null)
        {
            GameLogs.Log("GameUIHandler object not found", LogType.Error);
            return;
        }
       
        Singleton<PhotonNetworkController>.Instance._connectionStateChangeEvent += PhotonStateChangeEvent;
        Singleton<PhotonNetworkController>.Instance._internetStatusChangeEvent += InternetStatusChangeEvent;

        // A missing key reads as full volume, so on first launch both sliders start at full volume.
        MusicSlider.value = PlayerPrefs.GetFloat("MusicVolume", 1);
        SfxSlider.value = PlayerPrefs.GetFloat("SfxVolume", 1);

        // Only a stored value of Urdu highlights the Urdu button; any other value, including
        // Saeen, highlights English.
        if (PlayerPrefs.GetString("AudioLanguage").Equals("Urdu"))
        {
            UrduSfxButton.normalSprite = "UrduSfxButtonActive";
            EnglishSfxButton.normalSprite = "EnglishSfxButtonInactive";
        }
        else
        {
            UrduSfxButton.normalSprite = "UrduSfxButtonInactive";
            EnglishSfxButton.normalSprite = "EnglishSfxButtonActive";
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Singleton<AnalyticsManager>.Instance.LogEvent("SettingsDeviceBack");
            GoBackToMain();
        }
    }

    void FixedUpdate()
    {
        if (Singleton<PhotonNetworkController>.Instance._internetStatus == PhotonNetworkController.InternetStatus.Available)
        {
            // The bar value is 1500 divided by the ping, rounded, then divided by 10: 100 ms gives
            // 1.5 and 300 ms gives 0.5, so a lower ping means a fuller bar.
            LatencySlider.value = Mathf.Round(1500.0f / PhotonNetwork.GetPing()) / 10;
            PingValue.text = "Ping: " + PhotonNetwork.GetPing();
        }
        else if(LatencyPanel.activeSelf)
        {
            // Without internet the latency panel is hidden; InternetStatusChangeEvent shows it
            // again when the internet returns.
            NGUITools.SetActive(LatencyPanel, false);
        }
    }

    #endregion

    #region EVENT HANDLERS

    void PhotonStateChangeEvent(ConnectionState connectionState)
    {
        switch (connectionState)
        {
            case ConnectionState.Disconnected:
                // Only a disconnect started by PingAndReconnectToBestServer acts here: the flag is
                // cleared so later disconnects are ignored, the stored best region is reset and
                // connectivity is rechecked.
                if (_isEventRaised)
                {
                    _isEventRaised = false;
                    PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.none;
                    Singleton<PhotonNetworkController>.Instance.CheckInternetConnectivity();
                }

                break;

            case ConnectionState.Connected:
                // The loading popup is hidden on connect only while this screen's object is
                // active.
                if (gameObject.activeSelf)
                {
                    Singleton<PopupManager>.Instance.HideLoadingPopup();
                }
                break;
        }
    }

    void InternetStatusChangeEvent(PhotonNetworkController.InternetStatus internetStatus)
    {
        switch (internetStatus)
        {
            case PhotonNetworkController.InternetStatus.Available:
                PingAndReconnectButton.isEnabled = true;
                NGUITools.SetActive(LatencyPanel, true);
                break;

            case PhotonNetworkController.InternetStatus.Unavailable:
                PingAndReconnectButton.isEnabled = false;
                break;
        }
    }

    #endregion

    void OnDestroy()
    {
        Singleton<PhotonNetworkController>.Instance._connectionStateChangeEvent -= PhotonStateChangeEvent;
        Singleton<PhotonNetworkController>.Instance._internetStatusChangeEvent -= InternetStatusChangeEvent;
    }

    #region UI BUTTON ACTIONS

    public void GoBackToMain()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SettingsBack");

        _parentUI.ShowUI(GameUI.mainUI);
    }

    public void OnMusicVolumeChanged(float volume)
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SettingsMusic");

        // Each change goes straight to the MasterAudio bus and to the key that Start reads back.
        MasterAudio.SetBusVolumeByName("Music", volume);
        PlayerPrefs.SetFloat("MusicVolume", volume);
    }

    public void OnSfxVolumeChanged(float volume)
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SettingsSfx");

        MasterAudio.SetBusVolumeByName("Sfx", volume);
        PlayerPrefs.SetFloat("SfxVolume", volume);
    }

    public void ClearTutorialPrefs()
    {
        // With these keys gone, PlayMultiplayer on the main menu skips its interstitial until both
        // keys are set to 1 again.
        PlayerPrefs.DeleteKey("BattingTutorialComplete");
        PlayerPrefs.DeleteKey("BallingTutorialComplete");
    }

    public void OpenStoreToRate()
    {
        UniRate.Instance.RateIfNetworkAvailable();
    }

    public void ShowCredits()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SettingsCredits");

        _parentUI.ShowUI(GameUI.creditsUI);
    }

    public void SupportEmail()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SettingsSupport");

        var email = "support@studio.example";
        var subject = MyEscapeURL("Super Cricket | Support");
        var body = MyEscapeURL(string.Format("Hey,\nWhat's in your mind?\r\n" +
            "\n--- Don't write/remove content below ---" +
            "\nUTC Time: {0}" +
            "\nGame Version: {1}" +
            "\nUser Name: {2}" +
            "\nDevice Type: {3}" +
            "\nOS Version: {4}",
            System.DateTime.UtcNow, "1.2", GameState.Instance.Player.Name,
        SystemInfo.deviceModel, SystemInfo.operatingSystem));
        // Subject and body are escaped so spaces and line breaks survive in the mailto link.
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public void PingAndReconnectToBestServer()
    {
        // Does nothing without internet; the flag marks the coming Disconnected event as requested
        // from this button.
        if (Singleton<PhotonNetworkController>.Instance._internetStatus == PhotonNetworkController.InternetStatus.Available)
        {
            _isEventRaised = true;
            Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.LoadingPopup, "Reconnecting to the best server!");
            PhotonNetwork.Disconnect();
        }
    }

    public void SwitchToUrduSfx()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SettingsUrdu");

        UrduSfxButton.normalSprite = "UrduSfxButtonActive";
        EnglishSfxButton.normalSprite = "EnglishSfxButtonInactive";
		// With the Saeen skin only AudioLanguage is set, to Saeen, and DefaultAudioLanguage keeps
		// its value; otherwise both get the chosen language.
		if(GameState.Instance.CurrentSkin.Equals("Saeen"))
		{
			PlayerPrefs.SetString("AudioLanguage", "Saeen");
		}
		else
		{
			PlayerPrefs.SetString("AudioLanguage", "Urdu");
			PlayerPrefs.SetString("DefaultAudioLanguage",  "Urdu");
		}
    }

    public void SwitchToEnglishSfx()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SettingsEnglish");

        UrduSfxButton.normalSprite = "UrduSfxButtonInactive";
        EnglishSfxButton.normalSprite = "EnglishSfxButtonActive";

		// Same rule as SwitchToUrduSfx, with English as the chosen language.
		if(GameState.Instance.CurrentSkin.Equals("Saeen"))
		{
			PlayerPrefs.SetString("AudioLanguage", "Saeen");
		}
		else
		{
			PlayerPrefs.SetString("AudioLanguage", "English");
			PlayerPrefs.SetString("DefaultAudioLanguage",  "English");
		}
    }

    #endregion

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

}
