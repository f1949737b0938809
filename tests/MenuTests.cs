/*
 * Tests the main menu, settings, energy and chat by driving a scripted Play session for player 1.
 * Each test starts a Play with steps such as "wait 1", "press Class.Method arg", "key Escape",
 * "net on/off" and "chat Name text", adds more through Do, and asserts on the text Show gives, on
 * the log in Output or Since, or on Session.Quit. Inside calls a method of the Inside class in the
 * player's context; the refill tests use it to backdate the stored energy time and so fake elapsed
 * minutes. Log lines carry player 1's "1> " prefix.
 */
using Xunit;

/// <summary>
/// The main menu and settings, played through the host.
/// </summary>
public class MenuTests
{
    [Fact]
    public void MainMenuShowsThePlayerAndTheDailyRewardWhichClaimAdds()
    {
        // State on a first run: guest name, zero score, the stadium and player images given by
        // their resource paths, and a full energy bar (slider 1). The daily-reward popup is
        // already up after the first second.
        Play play = new Play(1, "wait 1");
        string shown = play.Show();
        Assert.Contains("MainMenuUIHandler.PlayerName: Guest", shown);
        Assert.Contains("MainMenuUIHandler.PlayerScore: 0", shown);
        Assert.Contains("Stadium: texture Stadiums/StadiumImages/Karachi", shown);
        Assert.Contains("MainMenuUIHandler.PlayerImage: sprite Players/ClassicImage", shown);
        Assert.Contains("MainMenuUIHandler.EnergyBar: slider 1", shown);
        Assert.Contains("Collect 100 coins.\nWatch Ad to double reward.", shown);
        Assert.Contains("PopupManager.FirstButtonLabel: Claim", shown);

        play.Do("press PopupManager.OnFirstButton");
        shown = play.Show();
        Assert.Contains("PopupManager.OneButtonMessage: 100 reward bonus claimed!", shown);
        Assert.Contains("MainMenuUIHandler.PlayerScore: 100", shown);

        // Claimed today: the menu loaded again offers no reward.
        play.Do("press PopupManager.OnOneButton", "press MainMenuUIHandler.QuickPlay", "wait 1",
            "press SinglePlayerGameController.GoToMainMenu", "wait 1");
        Assert.DoesNotContain("PopupManager.TwoButtonPopup: shown", play.Show());
    }

    [Fact]
    public void WatchingTheAdDoublesTheDailyReward()
    {
        // The second button watches the ad instead, so the same reward doubles from 100 to 200.
        Play play = new Play(1, "wait 1", "press PopupManager.OnSecondButton");
        string shown = play.Show();
        Assert.Contains("PopupManager.OneButtonMessage: 200 reward bonus claimed!", shown);
        Assert.Contains("MainMenuUIHandler.PlayerScore: 200", shown);
        // The exact three-line order checks that audio is muted before the ad plays and unmuted
        // after it.
        Assert.Contains("1> MasterAudio: muted\n1> VungleAd: ad played\n1> MasterAudio: unmuted", play.Output);
    }

    [Fact]
    public void QuickPlayCostsOneEnergyAndStartsTheCountdown()
    {
        Play play = new Play(1, "wait 1", "press MainMenuUIHandler.QuickPlay", "wait 1");
        Assert.Contains("SinglePlayerGameController.playerNameLabel: Guest", play.Show());

        play.Do("press SinglePlayerGameController.GoToMainMenu", "wait 1.5");
        string shown = play.Show();
        // Ten points fill the bar, so one point spent gives 0.9. The timer shows what is left of
        // the six-minute period, 05:xx or 06:xx once the seconds spent in the game are allowed
        // for.
        Assert.Contains("MainMenuUIHandler.EnergyBar: slider 0.9", shown);
        Assert.Matches(@"MainMenuUIHandler.energyTimer: 0[56]:[0-5][0-9]", shown);
    }

    [Fact]
    public void EnergyRefillsOnePointPerSixMinutes()
    {
        Play play = new Play(1, "wait 1", "press MainMenuUIHandler.QuickPlay", "wait 1");
        // Energy 4 stamped 13 minutes ago: 13 / 6 gives two whole periods, so 4 + 2 = 6 points
        // (slider 0.6). One minute into the third period leaves about 5 minutes, shown as 04:xx or
        // 05:xx.
        play.Inside(1, "LastEnergyTime", 13.0, 4);
        play.Do("press SinglePlayerGameController.GoToMainMenu", "wait 1.5");
        string shown = play.Show();
        Assert.Contains("MainMenuUIHandler.EnergyBar: slider 0.6", shown);
        Assert.Matches(@"MainMenuUIHandler.energyTimer: 0[45]:[0-5][0-9]", shown);

        // The countdown at zero gives a point and starts the next six minutes.
        play.Inside(1, "LastEnergyTime", 6.0, 6);
        // Energy 6 stamped exactly six minutes ago: the next tick completes one period, so 6 + 1 =
        // 7 (slider 0.7).
        play.Do("wait 1");
        Assert.Contains("MainMenuUIHandler.EnergyBar: slider 0.7", play.Show());

        // Back after a period and a half away, the countdown passed zero between ticks: a point a period gone.
        play.Inside(1, "LastEnergyTime", 9.0, 7);
        // Energy 7 stamped nine minutes ago: one period adds a point (8, slider 0.8). The 3
        // minutes left, less the 2 seconds waited, show as 02:xx or 03:xx.
        play.Do("wait 2");
        shown = play.Show();
        Assert.Contains("MainMenuUIHandler.EnergyBar: slider 0.8", shown);
        Assert.Matches(@"MainMenuUIHandler.energyTimer: 0[23]:[0-5][0-9]", shown);

        // Refilled to full by the countdown, no timestamp is kept: the next point spent stores a fresh one.
        play.Do("press MainMenuUIHandler.QuickPlay", "wait 1");
        // 5.99 × 60 = 359.4 seconds, 0.6 short of a period, so the 1.5-second wait reaches it and
        // 9 becomes 10, a full bar.
        play.Inside(1, "LastEnergyTime", 5.99, 9);
        play.Do("press SinglePlayerGameController.GoToMainMenu", "wait 1.5");
        Assert.Contains("MainMenuUIHandler.EnergyBar: slider 1", play.Show());
        play.Do("press MainMenuUIHandler.QuickPlay");
        // Spending from a full bar logs two Time Stamp lines in a row, and the second reports
        // Energy Now: 9, which is 10 less the point spent.
        Assert.Matches(@"1> Time Stamp: [^\n]*\n1> Time Stamp: [^\n]* Energy Now: 9", play.Since());
    }

    [Fact]
    public void MenuScreensAndTheBackKey()
    {
        // The daily reward is taken through the ad button and its result popup closed before the
        // screens are visited.
        Play play = new Play(1, "wait 1", "press PopupManager.OnSecondButton", "press PopupManager.OnOneButton",
            "press MainMenuUIHandler.GoToPlayerSelectionScreen");
        Assert.Contains("playerSelectionUI: shown", play.Show());
        play.Do("press GameUIHandler.ShowUI mainUI", "press MainMenuUIHandler.GoToInApps");
        Assert.Contains("InAppsUIHandler.ItemName: CoinsPack", play.Show());
        play.Do("press GameUIHandler.ShowUI mainUI", "press MainMenuUIHandler.GoToLeaderboardsScreen");
        Assert.Contains("leaderboardsUI: shown", play.Show());

        // Back closes the chat first, then asks to exit; a second back does not ask twice.
        play.Do("press GameUIHandler.ShowUI mainUI", "press MainMenuUIHandler.ToggleChatPanel", "key Escape", "wait 0.1");
        string shown = play.Show();
        Assert.DoesNotContain("chatPanel", shown);
        Assert.DoesNotContain("Are you sure", shown);

        play.Do("net off", "wait 0.1", "press MainMenuUIHandler.GoToLeaderboardsScreen");
        shown = play.Show();
        Assert.Contains("PopupManager.OneButtonMessage: No internet connection available.", shown);
        Assert.Contains("MainMenuUIHandler.leaderboardButton: button  greyed", shown);
        play.Do("press PopupManager.OnOneButton");
        play.Do("key Escape", "wait 0.1", "key Escape", "wait 0.1");
        Assert.Contains("TwoButtonMessage: Are you sure you want to exit?", play.Show());
        play.Do("press PopupManager.OnSecondButton", "key Escape", "wait 0.1");
        // Quit stays false after the second button and another back; only the first button then
        // sets it.
        Assert.False(play.Session.Quit);
        play.Do("press PopupManager.OnFirstButton");
        Assert.True(play.Session.Quit);
    }

    [Fact]
    public void ChatBadgeCountsOthersMessagesAndOpeningFollowsTheChatState()
    {
        // The player is named Guest, so of the three messages only Bob's two count toward the
        // badge.
        Play play = new Play(1, "wait 1", "chat Bob hello", "chat Guest mine", "chat Bob again", "wait 0.1");
        Assert.Contains("MainMenuUIHandler.ChatMsgCount: 2", play.Show());

        // Opening the panel clears the badge, and a message that arrives while the panel is open
        // adds none.
        play.Do("press MainMenuUIHandler.ToggleChatPanel", "chat Bob seen", "wait 0.1");
        string shown = play.Show();
        Assert.Contains("MainMenuUIHandler.chatPanel: shown", shown);
        Assert.DoesNotContain("ChatMsgCount", shown);
        play.Do("press MainMenuUIHandler.HideChatPanel");
        Assert.DoesNotContain("chatPanel", play.Show());

        play.Do("net off", "wait 0.1", "press MainMenuUIHandler.ToggleChatPanel");
        Assert.Contains("OneButtonMessage: No internet connection available.", play.Show());
        // Right after the network returns, opening chat shows a reconnect loading popup. A second
        // try during it gives a wait notice, and after a frame the panel opens with no loading
        // popup left.
        play.Do("press PopupManager.OnOneButton", "net on", "press MainMenuUIHandler.ToggleChatPanel");
        Assert.Contains("LoadingMessage: Trying to reconnect with server!", play.Show());
        play.Do("press MainMenuUIHandler.ToggleChatPanel");
        Assert.Contains("OneButtonMessage: Wait! Establishing connection with server.", play.Show());
        play.Do("press PopupManager.OnOneButton", "wait 0.1", "press MainMenuUIHandler.ToggleChatPanel");
        shown = play.Show();
        Assert.Contains("MainMenuUIHandler.chatPanel: shown", shown);
        Assert.DoesNotContain("LoadingPopup", shown);
    }

    [Fact]
    public void SettingsControls()
    {
        Play play = new Play(1, "wait 1", "press MainMenuUIHandler.GoToSettings", "wait 0.1");
        string shown = play.Show();
        // A first start keeps the sound on.
        Assert.DoesNotContain("volume 0", play.Output);
        Assert.Contains("SettingsUIHandler.MusicSlider: slider 1", shown);
        Assert.Contains("SettingsUIHandler.PingValue: Ping: ", shown);
        Assert.Contains("SettingsUIHandler.EnglishSfxButton: button EnglishSfxButtonActive", shown);

        play.Do("press SettingsUIHandler.OnMusicVolumeChanged 0.5", "press SettingsUIHandler.SwitchToUrduSfx",
            "press SettingsUIHandler.SupportEmail", "press SettingsUIHandler.OpenStoreToRate");
        Assert.Contains("MasterAudio: Music volume 0.5", play.Output);
        Assert.Contains("SettingsUIHandler.UrduSfxButton: button UrduSfxButtonActive", play.Show());
        Assert.Matches(@"OpenURL mailto:support@studio\.example\?subject=\S*%7C%20Support&body=Hey%2C", play.Output);
        Assert.Contains("User%20Name%3A%20Guest", play.Output);
        Assert.Contains("OpenURL market://details", play.Output);

        // Since is called once and its result dropped, so that the next Since covers only the
        // reconnect.
        play.Since();
        play.Do("press SettingsUIHandler.PingAndReconnectToBestServer", "wait 0.1");
        Assert.Contains("Photon Disconnected\n1> Photon Connecting\n1> Photon Connected", play.Since());
        Assert.DoesNotContain("LoadingPopup", play.Show());

        // Offline, the reconnect button is disabled and the latency panel hidden.
        play.Do("net off", "wait 0.1");
        shown = play.Show();
        Assert.Contains("PingAndReconnectButton: button  disabled", shown);
        Assert.DoesNotContain("LatencyPanel", shown);
        play.Do("net on", "press SettingsUIHandler.ShowCredits");
        Assert.Contains("creditsUI: shown", play.Show());

        // Back by key; the saved volume comes back with the next start of the panel's level.
        play.Do("press GameUIHandler.ShowUI settingsUI", "key Escape", "wait 0.1");
        Assert.DoesNotContain("settingsUI", play.Show());
        play.Do("press MainMenuUIHandler.QuickPlay", "wait 1", "press SinglePlayerGameController.GoToMainMenu",
            "wait 1", "press MainMenuUIHandler.GoToSettings", "wait 0.1");
        Assert.Contains("SettingsUIHandler.MusicSlider: slider 0.5", play.Show());
    }

    [Fact]
    public void ClearingTutorialsShowsTheBattingTutorialAgain()
    {
        // After the batting tutorial is finished once, the next game leaves it out; clearing the
        // tutorial prefs in settings brings it back.
        Play play = new Play(1, "wait 1", "press MainMenuUIHandler.QuickPlay", "wait 1",
            "press SinglePlayerGameController.OnBattingTutorialComplete", "press SinglePlayerGameController.GoToMainMenu",
            "wait 1", "press MainMenuUIHandler.QuickPlay", "wait 1");
        Assert.DoesNotContain("BattingTutorial", play.Show());
        play.Do("press SinglePlayerGameController.GoToMainMenu", "wait 1", "press MainMenuUIHandler.GoToSettings", "wait 0.1",
            "press SettingsUIHandler.ClearTutorialPrefs", "press SettingsUIHandler.GoBackToMain",
            "press MainMenuUIHandler.QuickPlay", "wait 1");
        Assert.Contains("SinglePlayerGameController.BattingTutorial: shown", play.Show());
    }
}
