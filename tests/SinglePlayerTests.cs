/*
 * Plays single-player innings through Play and uses Bat to tap at chosen offsets from each
 * delivery's sweet spot. Most tests build on PlayInnings and then check the end screen and its
 * buttons, the saved user data read through Play.Inside, and the main menu score. Other tests
 * check a late slog, pausing the game, and running out of energy.
 */
using Xunit;

/// <summary>
/// The single-player innings, played through the host.
/// </summary>
public class SinglePlayerTests
{
    /// <summary>
    /// Four, two and six at the sweet spot, one tap too early, then four balls left alone: five
    /// wickets end the innings on 12 runs.
    /// </summary>
    private static Play PlayInnings()
    {
        // The batting tutorial appears first, and deliveries start only after it is marked
        // complete.
        Play play = new Play(1, "wait 1", "press PopupManager.OnFirstButton", "press PopupManager.OnOneButton",
            "press MainMenuUIHandler.QuickPlay", "wait 1");
        Assert.Contains("SinglePlayerGameController.BattingTutorial: shown", play.Show());
        play.Do("press SinglePlayerGameController.OnBattingTutorialComplete");
        play.Bat(1, "SinglePlayerGameController.Hit", ball => 0);
        // The tap lands halfway between the ball's four offset and its two offset.
        play.Bat(1, "SinglePlayerGameController.Hit", ball => (ball.FourOffset + ball.TwoOffset) / 2);
        play.Bat(1, "SinglePlayerGameController.Slog", ball => 0);
        play.Do("wait 0.1");
        Assert.Contains("inGameScoreLabel: 12-0", play.Show());
        // A tap 0.1 s before the negative two offset is early enough to lose a wicket and show the
        // early hint.
        play.Bat(1, "SinglePlayerGameController.Hit", ball => -ball.TwoOffset - 0.1f);
        play.Do("wait 0.6");
        string shown = play.Show();
        Assert.Contains("SinglePlayerGameController.inGameScoreLabel: 12-1", shown);
        Assert.Contains("SinglePlayerGameController.hintLabel: Too early!", shown);
        // The rest of the balls are left alone until the final score prints; WaitFor throws if
        // that takes more than 20 seconds.
        play.WaitFor("Final Score", 20);
        return play;
    }

    [Fact]
    public void AnInningsScoresHitsAndSlogsAndEndsAfterFiveWickets()
    {
        Play play = PlayInnings();
        Assert.Contains("1> startTime", play.Output);
        string shown = play.Show();
        Assert.Contains("SinglePlayerGameController.gameEndScoreLabel: 12", shown);
        Assert.Contains("SinglePlayerGameController.sixesLabel: 1", shown);
        Assert.Contains("SinglePlayerGameController.stadiumBonusLabel: x1", shown);
        Assert.Contains("SinglePlayerGameController.characterBonusLabel: 2", shown);
        Assert.Contains("SinglePlayerGameController.totalRunsLabel: 14", shown);
        // The first cross marks the first wicket lost.
        Assert.Contains("SinglePlayerGameController.crosses[0]: sprite Cross", shown);
        // The six animation may print while the innings is played or only when the view is shown,
        // so both texts are searched.
        Assert.Contains("EventAnimation: animator speed 1 six", play.Output + shown);
        Assert.Contains("total runs posted", play.Output);
        // Inside runs SavedUserData within player 1's context, so the saved total comes from that
        // player's own statics.
        Assert.Contains("\"TotalScore\": 114", (string)play.Inside(1, "SavedUserData"));
    }

    [Fact]
    public void MissesShowWhyTheWicketFell()
    {
        Play play = new Play(1, "wait 1", "press MainMenuUIHandler.QuickPlay", "wait 1",
            "press SinglePlayerGameController.OnBattingTutorialComplete");
        // A slog 0.02 s after the slog-four offset is too late and costs a wicket with no runs.
        play.Bat(1, "SinglePlayerGameController.Slog", ball => ball.SlogFourOffset + 0.02f);
        play.Do("wait 0.6");
        string shown = play.Show();
        Assert.Contains("SinglePlayerGameController.hintLabel: Too late!", shown);
        Assert.Contains("SinglePlayerGameController.inGameScoreLabel: 0-1", shown);
    }

    [Fact]
    public void EndOfInningsAdVolumeShareAndHome()
    {
        Play play = PlayInnings();
        // The ad doubles the reward shown as "2x", the toggle turns the volume button into mute,
        // and the share posts the score before the player returns home.
        play.Do("press SinglePlayerGameController.WatchAd", "press SinglePlayerGameController.VolumeToggle",
            "press SinglePlayerGameController.ShareScoreOnFB");
        string shown = play.Show();
        Assert.Contains("SinglePlayerGameController.totalRunsLabel: 2x14", shown);
        Assert.Contains("SinglePlayerGameController.DoubleYourRewardLabel: Reward doubled!", shown);
        Assert.Contains("SinglePlayerGameController.volumeButton: button MuteButton", shown);
        Assert.Contains("FacebookSNS: I just scored 14-5 in ", play.Output);
        play.Do("press SinglePlayerGameController.GoToMainMenu", "wait 1");
        Assert.Contains("MainMenuUIHandler.PlayerScore: 128", play.Show());
    }

    [Fact]
    public void PauseStopsTheGameAndPlayAgainRunsOutOfEnergy()
    {
        // Pressing Escape right after the tutorial pauses the game, and five seconds go by with no
        // delivery.
        Play play = new Play(1, "wait 1", "press MainMenuUIHandler.QuickPlay", "wait 1",
            "press SinglePlayerGameController.OnBattingTutorialComplete", "key Escape", "wait 5");
        Assert.Contains("SinglePlayerGameController._pauseScreen: shown", play.Show());
        Assert.DoesNotContain("startTime", play.Output);
        // Leaving the pause screen with Escape and then pausing and resuming the app still leaves
        // the game paused; only ResumeGame lets the next delivery start within four seconds.
        play.Do("key Escape", "wait 0.1", "pause", "resume");
        Assert.Contains("_pauseScreen: shown", play.Show());
        play.Do("press SinglePlayerGameController.ResumeGame");
        play.WaitFor("startTime", 4);

        // Back in front before the next game's interstitial closes: closing it lifts the pause.
        play.Inside(1, "AppResumesBeforeTheAdCloses");
        play.Do("press SinglePlayerGameController.PlayAgain", "wait 0.1");
        Assert.Contains("AdmobAd: interstitial shown", play.Since());
        play.WaitFor("startTime", 4);

        // Nine presses of PlayAgain, eight here and one after the loop, use up the energy, and the
        // last press shows the out-of-energy popup, whose second button opens the energy refill in
        // the store.
        for (int energy = 7; energy >= 0; energy--)
        {
            play.Do("press SinglePlayerGameController.PlayAgain", "wait 0.1");
        }
        play.Do("press SinglePlayerGameController.PlayAgain");
        Assert.Contains("TwoButtonMessage: You're out of Energy!", play.Show());
        play.Do("press PopupManager.OnSecondButton", "wait 0.1");
        Assert.Contains("InAppsUIHandler.ItemName: EnergyRefill", play.Show());

        // Quick play from the menu with an empty energy bar brings the popup back, and its first
        // button simply closes it.
        play.Do("press GameUIHandler.ShowUI mainUI", "press MainMenuUIHandler.QuickPlay");
        string shown = play.Show();
        Assert.Contains("MainMenuUIHandler.EnergyBar: slider 0", shown);
        Assert.Contains("TwoButtonMessage: You're out of Energy!", shown);
        play.Do("press PopupManager.OnFirstButton");
        Assert.DoesNotContain("TwoButtonPopup", play.Show());
    }
}
