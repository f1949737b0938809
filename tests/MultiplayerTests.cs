/*
 * Drives two-player matches through Play, which runs script lines against one console session and
 * returns each player's printed view from Show. Every match test begins with StartMatch: it clears
 * both players' opening popups, has player 1 search and wait alone, and then lets player 2 search
 * so that the two meet at the toss. Time moves forward through "wait" lines or WaitFor. "N:" sends
 * a command to player N, and player N's output lines begin with "N> ". The toss is random, so each
 * test reads the roles from the printed toss message before it asserts on labels, banners and the
 * shared output.
 */
using Xunit;

/// <summary>
/// Matches between two players in one host.
/// </summary>
public class MultiplayerTests
{
    /// <summary>The first player creates a room and loads the toss level; the second joins and follows.</summary>
    private static Play StartMatch()
    {
        // Both players dismiss the two opening popups, but only player 1 starts searching, so for
        // now it is alone.
        Play play = new Play(2, "wait 1", "1:press PopupManager.OnFirstButton", "1:press PopupManager.OnOneButton",
            "2:press PopupManager.OnFirstButton", "2:press PopupManager.OnOneButton", "1:press MainMenuUIHandler.PlayMultiplayer");
        // The loading message right after the press, followed a second later by the waiting popup,
        // shows that player 1 made a room and is holding it open.
        Assert.Contains("LoadingMessage: Searching for a match!", play.Show(1));
        play.Do("wait 1");
        Assert.Contains("OneButtonMessage: Waiting for other player...", play.Show(1));
        // Player 2 searches only now, so it joins player 1's room instead of making its own; the
        // extra second lets both players load the toss level.
        play.Do("2:press MainMenuUIHandler.PlayMultiplayer", "wait 1");
        return play;
    }

    [Fact]
    public void TwoPlayersFromTheMenuMeetAtTheToss()
    {
        Play play = StartMatch();
        // Both players must see the toss panel with the same pairing of names, and neither may
        // still have the waiting popup open.
        foreach (int player in new[] { 1, 2 })
        {
            string shown = play.Show(player);
            Assert.Contains("InGameUIHandler.TossPanel: shown", shown);
            Assert.Contains("InGameUIHandler.PlayersName: Guest [AA0000]VS[-] Guest", shown);
            Assert.DoesNotContain("OneButtonPopup", shown);
        }
        play.Do("wait 3");
        // Joining both views lets the check pass whichever player won the toss; it still needs one
        // player to bat and the other to bowl.
        string toss = play.Show(1) + play.Show(2);
        Assert.Contains("You bat first!", toss);
        Assert.Contains("You bowl first!", toss);
    }

    [Fact]
    public void AMatchSwitchesRolesAndEndsInAWinAndALoss()
    {
        Play play = StartMatch();
        play.Do("wait 3.5");
        int batter = play.Show(1).Contains("You bat first!") ? 1 : 2;
        // Gives the other player number: batter 1 gives 1 to 3 - 1 = 2, and batter 2 gives 1.
        int bowler = 3 - batter;
        play.Do("wait 5");
        Assert.Contains("InGameUIHandler.BowlingPanel: shown", play.Show(bowler));
        // The bowler chooses a ball type and a speed before bowling, and choosing makes the second
        // trajectory marker appear on its screen.
        play.Do(bowler + ":press MultiplayerGameController.SetCustomBallType Good",
            bowler + ":press MultiplayerGameController.SetCustomBallSpeed 50");
        Assert.Contains("MultiplayerGameController.trajectories[1]: shown", play.Show(bowler));
        // A slog timed exactly on the sweet spot puts 6-0 on the bowler's scoreboard.
        play.Bat(batter, "MultiplayerGameController.Play Slog", ball => 0);
        play.Do("wait 1");
        Assert.Contains("MultiplayerGameController.currentScoreLabel: 6-0", play.Show(bowler));

        // The batter's OnOwnershipRequest marks the change of innings, after which the first
        // batter sees a target and the first bowler gets the batting panel.
        play.WaitFor(batter + "> OnOwnershipRequest", 60);
        play.Do("wait 1");
        Assert.Contains("MultiplayerGameController.targetScoreLabel: To Win: [FFFFFF]6-5[-]", play.Show(batter));
        Assert.Contains("InGameUIHandler.BattingPanel: shown", play.Show(bowler));
        // No one taps during the second innings, so it runs out on its own until the wins are
        // posted.
        play.WaitFor("total wins posted", 60);
        play.Do("wait 0.1");

        string winner = play.Show(batter);
        Assert.Contains("MultiplayerGameController.winRunsLabel: 6", winner);
        // The winner ends bowling: its character bonus comes from its own 6 runs.
        Assert.Contains("MultiplayerGameController.winCharacterBonusLabel: 1", winner);
        Assert.Contains("MultiplayerGameController.winTotalPointsLabel: 57", winner);
        // The first bowler scores nothing while batting, so it falls short of the target and sees
        // the lost banner.
        string loser = play.Show(bowler);
        Assert.Contains("MultiplayerGameController._lostBanner: shown", loser);
        Assert.Contains("MultiplayerGameController.lostTotalPointsLabel: 10", loser);

        // The winner watches the ad, toggles the volume and shares. After that its points label
        // shows the doubled "2x" form, its volume button becomes the mute button, and the share
        // line appears under its own prefix.
        play.Do(batter + ":press MultiplayerGameController.WatchAd", batter + ":press MultiplayerGameController.VolumeToggle",
            batter + ":press MultiplayerGameController.ShareScoreOnFB");
        winner = play.Show(batter);
        Assert.Contains("winTotalPointsLabel: 2x57", winner);
        Assert.Contains("MultiplayerGameController.volumeButton: button MuteButton", winner);
        Assert.Contains(batter + "> FacebookSNS: I just scored 57-", play.Output);
        play.Do(batter + ":press MultiplayerGameController.GoToMainMenu", "wait 1");
        Assert.Contains("MainMenuUIHandler.PlayerScore: 214", play.Show(batter));
    }

    [Fact]
    public void ASpeedWithNoBallTypeBowlsThatSpeedsShortBall()
    {
        // Only a speed is set before the first ball. The second ball is bowled after a new speed
        // is picked, and the two deliveries together score ten runs.
        Play play = StartMatch();
        play.Do("wait 3.5");
        int batter = play.Show(1).Contains("You bat first!") ? 1 : 2;
        int bowler = 3 - batter;
        // The five-second wait brings the bowler to its panel before it picks the speed.
        play.Do("wait 5", bowler + ":press MultiplayerGameController.SetCustomBallSpeed 50");
        play.Bat(batter, "MultiplayerGameController.Play Default", ball => 0);
        // The three-second wait lets the first delivery finish before the bowler picks the next
        // speed.
        play.Do("wait 3", bowler + ":press MultiplayerGameController.SetCustomBallSpeed 80");
        play.Bat(batter, "MultiplayerGameController.Play Slog", ball => 0);
        play.Do("wait 1");
        Assert.Contains("MultiplayerGameController.currentScoreLabel: 10-0", play.Show(bowler));
    }

    [Fact]
    public void EqualScoresTie()
    {
        Play play = StartMatch();
        // Neither player taps in either innings, so both end on the same score, and both see the
        // draw banner with the same points label.
        play.WaitFor("OnOwnershipRequest", 60);
        play.Do("wait 45");
        foreach (int player in new[] { 1, 2 })
        {
            string shown = play.Show(player);
            Assert.Contains("MultiplayerGameController._drawBanner: shown", shown);
            Assert.Contains("MultiplayerGameController.lostTotalPointsLabel: 10", shown);
        }
    }

    [Fact]
    public void AnOpponentWhoLeavesGivesAForcedWin()
    {
        Play play = StartMatch();
        // Player 2's network is cut nine seconds into the match. Half a second later player 1
        // holds a forced win with a bonus, player 2 is shown the connection-lost popup, and
        // dismissing that popup takes player 2 back to the main menu.
        play.Do("wait 9", "2:net off", "wait 0.5");
        string shown = play.Show(1);
        Assert.Contains("MultiplayerGameController._winPanel: shown", shown);
        Assert.Contains("MultiplayerGameController.winBonusLabel: 50", shown);
        Assert.Contains("OneButtonMessage: Oops! Connection lost with server. Slow internet connection :(", play.Show(2));
        play.Do("2:press PopupManager.OnOneButton", "wait 0.5");
        Assert.Contains("MainMenuUIHandler.PlayerName: Guest", play.Show(2));
    }

    [Fact]
    public void ASearchMadeAsTheLinkIsCutReachesNoRoom()
    {
        // Player 2 searches first and waits alone. Player 1 loses its link just before it presses
        // search, so it never reaches the room: player 2 keeps waiting, and player 1 shows no
        // loading popup and a greyed multiplayer button.
        Play play = new Play(2, "wait 1", "2:press MainMenuUIHandler.PlayMultiplayer", "wait 1", "1:net off",
            "1:press MainMenuUIHandler.PlayMultiplayer", "wait 3");
        Assert.Contains("OneButtonMessage: Waiting for other player...", play.Show(2));
        string shown = play.Show(1);
        Assert.DoesNotContain("LoadingPopup", shown);
        Assert.Contains("MainMenuUIHandler.multiplayerButton: button  greyed", shown);
    }

    [Fact]
    public void SearchingNeedsAConnectionAndShowsTheInterstitialOnceTutorialsAreDone()
    {
        // This is a one-player session. A search with the network off gives the no-internet popup.
        // Once the network is back, the first press tries to reconnect, and a second press while
        // the connection is still being made asks the player to wait.
        Play play = new Play(1, "wait 1", "net off", "wait 0.1", "press MainMenuUIHandler.PlayMultiplayer");
        Assert.Contains("OneButtonMessage: No internet connection available.", play.Show());
        play.Do("press PopupManager.OnOneButton", "net on", "press MainMenuUIHandler.PlayMultiplayer");
        Assert.Contains("LoadingMessage: Trying to reconnect with server!", play.Show());
        play.Do("press MainMenuUIHandler.PlayMultiplayer");
        Assert.Contains("OneButtonMessage: Wait! Establishing connection with server.", play.Show());

        // This line completes the batting tutorial in quick play and the ball-type tutorial during
        // a multiplayer search, and no interstitial may appear while they run.
        play.Do("press PopupManager.OnOneButton", "press MainMenuUIHandler.QuickPlay", "wait 1",
            "press SinglePlayerGameController.OnBattingTutorialComplete", "press SinglePlayerGameController.GoToMainMenu",
            "wait 1", "press MainMenuUIHandler.PlayMultiplayer", "wait 1",
            "press MultiplayerGameController.OnBallTypeTutorialComplete", "press PopupManager.OnOneButton", "wait 1");
        Assert.DoesNotContain("interstitial", play.Output);
        // Moves the output mark so that only what this search prints is checked; with both
        // tutorials done, the search now shows an interstitial before it starts.
        play.Since();
        play.Do("press MainMenuUIHandler.PlayMultiplayer");
        Assert.Contains("1> AdmobAd: interstitial shown", play.Since());
        Assert.Contains("LoadingMessage: Searching for a match!", play.Show());
    }
}
