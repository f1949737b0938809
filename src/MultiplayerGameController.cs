/*
 * Runs a two-player networked cricket match over Photon, where each client bats or bowls and the
 * batter's tap timing against a sweet spot turns hits into runs. RPCs carry each step between
 * clients: FlipCoin and CoinToss pick roles, the bowler's PreCountdown sends a ball RPC to the
 * others, and the batter's PostBowl counts the delivery and sends StartCounterAgain, SwitchRole or
 * EndGame. Score, lives, overs and balls are mirrored on both clients by UpdateScore and
 * StartCounterAgain, and SwitchRole saves the first innings as the target. EndGame turns the
 * result into reward points, saves them, and may offer an ad that grants the points a second time.
 */
using Frag.Services.Leaderboards;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultiplayerGameController : Photon.MonoBehaviour
{
    public GameObject _ballPrefab, _shortPrefab, _goodPrefab, _yorkerPrefab, _fullTossPrefab;
    public MP_Ball _ball;
    /// <summary>
    /// Set by the Hit and Slog RPCs on every client; Update reads them on the batting client and
    /// clears both at the end of each frame.
    /// </summary>
    public bool hit = false, slog = false;
    /// <summary>
    /// played allows one scoring check per delivery and is cleared by each ball RPC; ready opens
    /// the scoring window; roleSwitched tells PostBowl whether an innings end means SwitchRole or
    /// EndGame; gameEnded gates the ad reward.
    /// </summary>
    private bool played,ready,roleSwitched,gameEnded;
    /// <summary>
    /// sweetValue is the delay from delivery start to the ideal hit moment; sweetSpot is that
    /// moment as an absolute Time.time, set by the ball RPCs.
    /// </summary>
    private float sweetValue = 0.5f,startTime,endTime,sweetSpot,duration = 1;
    /// <summary>
    /// Half-widths, in seconds, of the timing windows around sweetSpot; the ball RPCs overwrite
    /// these defaults with the values for the chosen delivery.
    /// </summary>
    private float fourOffset = 0.15f,twoOffset = 0.2f,slogSixOffset = 0.8f,slogFourOffset = 0.12f;
    /// <summary>
    /// Hold the first innings as passed by SwitchRole, so the chasing side can compare against it;
    /// totalScore is the reward computed by EndGame and reused by AdSeen and ShareScoreOnFB.
    /// </summary>
    private int totalScore,targetScore,targetLives,livesLost;
    private byte targetBalls,targetOvers;

    /// <summary>
    /// Runs in the current innings; the batting client sends it to all clients through UpdateScore,
    /// so both sides hold the same value.
    /// </summary>
    private int score;
    /// <summary>
    /// Deliveries in the current over (0 to 5) and completed overs; PostBowl rolls six balls into
    /// one over.
    /// </summary>
    private byte balls,overs;
    /// <summary>
    /// Starts at 5 for each innings; 5 - lives is the wicket count shown next to the score.
    /// </summary>
    private int lives;
    private int randomBallNumber;

    #region TUTORIAL VARS
    public GameObject BattingTutorial,BallTypeTutorial,BallSpeedTutorial;
    #endregion

    public UILabel currentPlayerName;
    public UILabel currentScoreLabel,currentBallsLabel;
    public UILabel targetScoreLabel,targetBallsLabel,inGameScoreLabel;
    public UILabel winRunsLabel,winBonusLabel,winStadiumBonusLabel,winCharacterBonusLabel,winTotalPointsLabel;
    public UILabel lostRunsLabel,lostBonusLabel,lostStadiumBonusLabel,lostCharacterBonusLabel,lostTotalPointsLabel;
    public UIButton volumeButton;
    public UILabel playerScored,scoreToBeat;
    public GameObject readyToBat,readyToBall;
    private BallDataModel ballData;
    public Batsman _batsman;
    public TweenRotation _ballTimer;
    public GameObject _timerPanel,_gamePanel,_scorePanel,_roleSwitchPanel,_winPanel, _lossPanel;
    public GameObject _lostBanner, _drawBanner;
    public GameObject _currentScorePanel,_targetScorePanel;
    /// <summary>
    /// Per-life face sprites; Bowled uses lives - 1 as the index into crosses, so crosses needs at
    /// least five entries.
    /// </summary>
    public UISprite[] wickets,crosses;

    /// <summary>
    /// Trajectory previews for Short, Good, Yorker and FullToss at indices 0 to 3; PreCountdown
    /// hides all four.
    /// </summary>
    public GameObject[] trajectories;
    public Sprite _wicketNormal,_wicketHit;
    public SpriteRenderer _wicket;

    public UIButton WinnerWatchAdButton;
    public UILabel WinnerDoubleYourRewardLabel;
    public UIButton LoserWatchAdButton;
    public UILabel LoserDoubleYourRewardLabel;

    public InGameUIHandler _inGameUIHandler;

    #region Private Vars.
    private GameMetadata _metadata;
    #endregion

    #region Public Vars.
    public Role _role;
    #endregion

    #region Network Events
    private PhotonNetworkController _networkController;
    #endregion

    #region Ad Listeners.
    //ADMOB
    private AdmobAdListener _admobAdListener;
    //VUNGLE
    private VungleAdListener _vungleAdListener;
    #endregion

    /// <summary>
    /// Speed chosen by the bowler; PreCountdown maps it to a slow, medium, fast or full-toss
    /// delivery, and the default 86 falls into the full-toss band when the bowler never sets a
    /// speed.
    /// </summary>
    private float _ballSpeed = 86;
    /// <summary>
    /// Delivery kind agreed on by all clients through BroadcastBallType; StartCounterAgain resets
    /// it to Fail before each ball.
    /// </summary>
    private BallType _ballType = BallType.Fail;

    void Start () 
    {
        // Only the master client creates the stadium, as a room-owned scene object, so exactly one
        // copy exists for both players; the prefab loaded from Resources supplies the spawn
        // position and rotation.
        if(PhotonNetwork.isMasterClient)
        {
            GameObject stadiumPrefab = Resources.Load("Stadiums/" + GameState.Instance.CurrentStadium) as GameObject;
            PhotonNetwork.InstantiateSceneObject("Stadiums/" + GameState.Instance.CurrentStadium, stadiumPrefab.transform.position, stadiumPrefab.transform.rotation, 0, null);
        }
        _networkController = Singleton<PhotonNetworkController>.Instance;
        _metadata = Singleton<GameDataHandler>.Instance.MetaData;
        // PlayersReady starts the toss once the room fills; PlayerDisconnected ends the match as a
        // forced win for the player who stays.
        _networkController._MatchPlayersUpdated += PlayersReady;
        _networkController._MatchPlayersDisconnected += PlayerDisconnected;

        Singleton<PopupManager>.Instance.HideLoadingPopup();
        _batsman.gameObject.SetActive(false);

        // With both players already in the room the toss panel opens at once; otherwise a waiting
        // popup with a Leave button stays up until PlayersReady hides it.
        if(PhotonNetwork.room.playerCount == 2)
        {
            _inGameUIHandler.ShowTossPanel(true);
        }
        else
        {
            KeyValuePair<string, EventDelegate.Callback> buttonPair = new KeyValuePair<string, EventDelegate.Callback>("Leave", GoToMainMenu);
            Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.OneButton, "Waiting for other player...", buttonPair);
        }
        MasterAudio.PlaySound("Ambient");

        //ADMOB
        _admobAdListener = FindObjectOfType<AdmobAdListener>();
        //VUNGLE
        _vungleAdListener = FindObjectOfType<VungleAdListener>();
        // Granting the doubled reward depends on this subscription; OnDisable removes it again.
        _vungleAdListener.AdSeenEvent += AdSeen;
    }

    void PhotonStateChangeEvent(ConnectionState connectionState)
    {
        // Only a disconnect is handled: it unsubscribes from both events so this popup and the
        // forced-win path cannot also fire, then offers a way back to the menu.
        switch (connectionState)
        {
            case ConnectionState.Disconnected:
                _networkController._connectionStateChangeEvent -= PhotonStateChangeEvent;
                KeyValuePair<string, EventDelegate.Callback> buttonPair = new KeyValuePair<string, EventDelegate.Callback>("Leave", GoToMainMenu);
                Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.OneButton, "Oops! Connection lost with server. Slow internet connection :(", buttonPair);
                _networkController._MatchPlayersDisconnected -= PlayerDisconnected;
                break;
            default:
                break;
        }
    }

    void PlayerDisconnected()
    {
        EndGame(true);
    }

    void PlayersReady()
    {
        // Closing and hiding the room stops a third player from joining once the match begins.
        PhotonNetwork.room.open = false;
        PhotonNetwork.room.visible = false;
        Singleton<PopupManager>.Instance.HideButtonPopup();
        _inGameUIHandler.ShowTossPanel(true);

        //flip a coin and decide where
        string player1 = PhotonNetwork.playerName;
        // otherPlayers[0] is the single opponent, since this runs only once the room holds two
        // players.
        string player2 = PhotonNetwork.otherPlayers[0].name;
        // Sent AllViaServer so both clients get FlipCoin in the same order through the server, and
        // the local client runs it too.
        photonView.RPC("FlipCoin", PhotonTargets.AllViaServer, player1, player2);
    }

	public void StartGame(bool isBatting)
    {
        // Unsubscribing here stops a later player-list update from starting a second toss
        // mid-match.
        _networkController._MatchPlayersUpdated -= PlayersReady;
        NGUITools.SetActive(_currentScorePanel, true);

        if (isBatting)
        {
            // Only the batting client sets the batsman skin, and it sends it to all, so both
            // clients show the batter's chosen character.
            photonView.RPC("SetPlayerSkin", PhotonTargets.All, GameState.Instance.CurrentSkin);
            _inGameUIHandler.SetUIForBatting();
            _role = Role.Batting;

            if(PlayerPrefs.GetInt("BattingTutorialComplete") == 0)
            {
                PlayBattingTutorial();
            }

            //update the wicket and cross sprites
            foreach(UISprite wicket in wickets)
            {
                wicket.spriteName = GameState.Instance.CurrentSkin + "Face";
            }

            foreach (UISprite cross in crosses)
            {
                cross.spriteName = GameState.Instance.CurrentSkin + "Face";
            }

            // Only the batter spawns or finds the networked ball, so the batting client owns it
            // and is the one that receives BowlEvent.
            InstantiateBall();
        }
        else
        {
            if(PlayerPrefs.GetInt("BallingTutorialComplete") == 0)
            {
                PlayBallTypeTutorial();
            }

            _inGameUIHandler.SetUIForBowling();
            _role = Role.Bowling;
        }

        // Each innings starts at 0 runs and 5 lives; PostCountdown then shows these values and
        // starts the first countdown.
        score = 0;
        lives = 5;
        PostCountdown();
    }

    #region TUTORIAL
    private void PlayBattingTutorial()
    {
        NGUITools.SetActive(BattingTutorial, true);
    }

    public void OnBattingTutorialComplete()
    {
        NGUITools.SetActive(BattingTutorial, false);
        PlayerPrefs.SetInt("BattingTutorialComplete", 1);
    }

    private void PlayBallTypeTutorial()
    {
        NGUITools.SetActive(BallTypeTutorial, true);
    }

    public void OnBallTypeTutorialComplete()
    {
        NGUITools.SetActive(BallTypeTutorial, false);
        PlayBallSpeedTutorial();
        // Marked complete here as well as in OnBallSpeedTutorialComplete, so the bowling tutorial
        // is skipped next time even if the speed step is never finished.
        PlayerPrefs.SetInt("BallingTutorialComplete", 1);
    }

    private void PlayBallSpeedTutorial()
    {
        NGUITools.SetActive(BallSpeedTutorial, true);
    }

    public void OnBallSpeedTutorialComplete()
    {
        NGUITools.SetActive(BallSpeedTutorial, false);
        PlayerPrefs.SetInt("BallingTutorialComplete", 1);
    }
    #endregion

    void Update () 
    {
        // Scoring runs only on the batting client; the bowler also receives Hit and Slog, but
        // returns before using them.
        if (_role == Role.Bowling)
        {
            return;
        }

        if (ready)
        {
            // A Hit press scores only during the batting window and only once per ball, since
            // played is set even when the timing misses both windows.
            if (hit == true && played == false)
            {
                // Example: a ball starting at Time.time 10 with sweetValue 0.5 has sweetSpot 10.5;
                // with fourOffset 0.15 a press between 10.35 and 10.65 scores four.
                if (Time.time > (sweetSpot - fourOffset) && Time.time < (sweetSpot + fourOffset))
                {
                    _ball.fourHit = true;
                    hit = false;
                    ready = false;
                    score += 4;
                    // The new total goes to all clients so the bowler's label and score match;
                    // UpdateScore replaces the value rather than adding.
                    this.gameObject.GetPhotonView().RPC("UpdateScore",PhotonTargets.All, score);
                }
                else if (Time.time > (sweetSpot - twoOffset) && Time.time < (sweetSpot + twoOffset))
                {
                    _ball.twoHit = true;
                    hit = false;
                    ready = false;
                    score += 2;
                    this.gameObject.GetPhotonView().RPC("UpdateScore",PhotonTargets.All, score);
                }
                played = true;
            }

            // A Slog tests the six window first, so it scores four only when its time falls
            // outside the six window but inside the four window.
            if (slog == true && played == false)
            {
                if (Time.time > (sweetSpot - slogSixOffset) && Time.time < (sweetSpot + slogSixOffset))
                {
                    _ball.sixHit = true;
                    slog = false;
                    ready = false;
                    score += 6;
                    // The sixes stat is counted only on the batting client, which is the only one
                    // that reaches this branch.
                    GameState.Instance.Player.TotalMultiplayerSixes++;
                    this.gameObject.GetPhotonView().RPC("UpdateScore",PhotonTargets.All, score);
                }
                else if (Time.time > (sweetSpot - slogFourOffset) && Time.time < (sweetSpot + slogFourOffset))
                {
                    _ball.fourHit = true;
                    slog = false;
                    ready = false;
                    score += 4;
                    this.gameObject.GetPhotonView().RPC("UpdateScore", PhotonTargets.All, score);
                }
                played = true;
            }
        }
        // Presses are cleared every frame, so a Hit or Slog arriving while no ball is ready is
        // dropped instead of scoring on the next delivery.
        hit = false;
        slog = false;
    }

    private void InstantiateBall()
    {
        // A fresh ball is spawned over the network only when none is held; the prefab must be
        // loadable by name from Resources for PhotonNetwork.Instantiate.
        if(_ball == null)
        {
            GameObject eventBall = PhotonNetwork.Instantiate(_ballPrefab.name, _ballPrefab.transform.position, _ballPrefab.transform.rotation, 0);
            _ball = eventBall.GetComponent<MP_Ball>();
            // PostBowl is bound only on the client that bats, so deliveries are counted once.
            _ball.BowlEvent += PostBowl;
        }
        else
        {
            Debug.Log("An instance of ball is already in the scene");
            _ball = GameObject.FindGameObjectWithTag("Ball").GetComponent<MP_Ball>();
        }
    }

    void PostBowl()
    {
        // Removes one leftover object tagged BallPath, if any, before the next delivery.
        if(GameObject.FindGameObjectWithTag("BallPath") != null)
        {
            DestroyImmediate(GameObject.FindGameObjectWithTag("BallPath"));
        }

        balls++;

        // Example: after the sixth delivery balls reaches 6, so overs becomes 1 and balls 0; that
        // ends the innings because only overs below 1 keep play going.
        if (balls == 6)
        {
            overs++;
            balls = 0;
        }
        Debug.Log("Overs: " + overs + " Balls: " + balls);
        // The innings goes on while the batter has lives left and has not finished one over;
        // otherwise it ends.
        if (lives > 0 && overs < 1)
        {
            // The new counts go through the server so both clients set the same overs, balls and
            // lives and restart the countdown together.
            this.gameObject.GetPhotonView().RPC("StartCounterAgain", PhotonTargets.AllViaServer, overs, balls, lives);
        }
        else
        {
            // The first innings end hands the batter's score to both clients as the target; the
            // second innings end finishes the match on both.
            if (!roleSwitched)
                photonView.RPC("SwitchRole", PhotonTargets.AllViaServer, overs, balls, lives, score, PhotonNetwork.playerName);
            else
                photonView.RPC("EndGame",PhotonTargets.AllViaServer, false);
        }
    }

    /// <summary>
    /// Grants any ownership request at once, handing the view to the requesting player; SwitchRole
    /// depends on this when the new batter asks for the ball.
    /// </summary>
    public void OnOwnershipRequest(object[] viewAndPlayer)
    {
        PhotonView view = viewAndPlayer[0] as PhotonView;
        PhotonPlayer requestingPlayer = viewAndPlayer[1] as PhotonPlayer;
        Debug.Log("OnOwnershipRequest(): Player " + requestingPlayer + " requests ownership of: " + view + ".");
        view.TransferOwnership(requestingPlayer.ID);
    }

    #region RPC
    /* RPC CALLS */

    [RPC]
    void FlipCoin(string player1, string player2)
    {
        _inGameUIHandler.SetPlayersName(string.Format("{0} [AA0000]VS[-] {1}", player1, player2));
        // Connection-loss handling is attached only once the match has started, on each client.
        _networkController._connectionStateChangeEvent += PhotonStateChangeEvent;
        _inGameUIHandler.TossCoin();

        if (PhotonNetwork.isMasterClient)
        {
            // Random.Range with ints excludes the upper bound, so index is 0 to 9 and values 5 to
            // 9 (half the range) make isBatting true.
            int index = UnityEngine.Random.Range(0, 10);
            bool isBatting = false;
            string playerName = string.Empty;
            // isBatting is from the master client's view; CoinToss inverts it on the other client,
            // so exactly one side bats.
            if (index >= 5)
            {
                isBatting = true;
                playerName = player1;
            }
            else
            {
                isBatting = false;
                playerName = player2;
            }
            // Both RPCs go through the server, so every client gets the batting name before the
            // toss result.
            photonView.RPC("SetPlayerName", PhotonTargets.AllViaServer, playerName);
            photonView.RPC("CoinToss", PhotonTargets.AllViaServer, isBatting);
        }
    }

    [RPC]
    void CoinToss(bool isBatting)
    {
        // Waits 3 seconds to show the coin result, then 5 more before closing the toss panel and
        // starting roles, so play starts about 8 seconds after the toss.
        this.PerformActionWithDelay(3.0f, () =>
        {
            // The master client keeps the tossed value and the other client negates it, giving the
            // two players opposite roles.
            if (PhotonNetwork.isMasterClient)
            {
                _inGameUIHandler.CoinTossed(isBatting);
            }
            else
            {
                _inGameUIHandler.CoinTossed(!isBatting);
            }

            this.PerformActionWithDelay(5.0f, () =>
            {
                _inGameUIHandler.ShowTossPanel(false);
                if (PhotonNetwork.isMasterClient)
                {
                    StartGame(isBatting);
                } else
                {
                    StartGame(!isBatting);
                }
            });
        });
    }

    [RPC]
    void SetPlayerName(string _playerName)
    {
        currentPlayerName.text = _playerName;
    }

    [RPC]
    void SwitchRole(byte _targetOvers, byte _targetBalls, int _lives, int _score, string playerName)
    {
        // Marks the first innings as over, so the next innings end in PostBowl sends EndGame
        // instead of another switch.
        roleSwitched = true;
        // Both clients store the first innings here, since the RPC carries the batter's score,
        // lives, balls and overs.
        targetScore = _score;
        targetLives = _lives;
        targetBalls = _targetBalls;
        targetOvers = _targetOvers;

        _inGameUIHandler.HideBattingBowlingUI();
        NGUITools.SetActive(_currentScorePanel, false);
        NGUITools.SetActive(_roleSwitchPanel, true);

        playerScored.text = playerName + " has scored";
        // score was kept in sync by UpdateScore, so both clients show the first batter's runs
        // here.
        scoreToBeat.text = score + " Runs";

        // Still the old role at this point: the outgoing batter is told to get ready to bowl and
        // the outgoing bowler to bat.
        if (_role == Role.Batting)
        {
            NGUITools.SetActive(readyToBall, true);
        }
        else
        {
            NGUITools.SetActive(readyToBat, true);
            // The new batter sends its own name to all, so both clients show the new batter.
            photonView.RPC("SetPlayerName", PhotonTargets.All, PhotonNetwork.playerName);
        }

        this.PerformActionWithDelay(5.0f, () =>
        {
            NGUITools.SetActive(_roleSwitchPanel, false);
            NGUITools.SetActive(_currentScorePanel, true);

            // Chained assignment: sets both balls and overs to 0 for the new innings.
            this.overs =
            this.balls = 0;

            score = 0;
            lives = 5;

            Role nextRole = Role.Bowling;
            if (_role == Role.Batting)
            {
                nextRole = Role.Bowling;

                _inGameUIHandler.SetUIForBowling();
                if (PlayerPrefs.GetInt("BallingTutorialComplete") == 0)
                {
                    PlayBallTypeTutorial();
                }
                // The outgoing batter stops counting deliveries, so PostBowl runs only on the new
                // batter.
                _ball.BowlEvent -= PostBowl;
            }
            else if (_role == Role.Bowling)
            {
                nextRole = Role.Batting;

                _inGameUIHandler.SetUIForBatting();
                if (PlayerPrefs.GetInt("BattingTutorialComplete") == 0)
                {
                    PlayBattingTutorial();
                }

                photonView.RPC("SetPlayerSkin", PhotonTargets.All, GameState.Instance.CurrentSkin);

                foreach (UISprite wicket in wickets)
                {
                    wicket.spriteName = GameState.Instance.CurrentSkin + "Face";
                }

                foreach (UISprite cross in crosses)
                {
                    cross.spriteName = GameState.Instance.CurrentSkin + "Face";
                }

                // The new batter reuses the networked ball spawned in the first innings, takes it
                // over through OnOwnershipRequest on its owner, and starts counting deliveries.
                _ball = GameObject.FindGameObjectWithTag("Ball").GetComponent<MP_Ball>();
                _ball.photonView.RequestOwnership();
                _ball.BowlEvent += PostBowl;
            }

            NGUITools.SetActive(_targetScorePanel, true);
            // Shows the target as runs followed by wickets lost; example: 30 runs with 2 lives
            // left reads 30-3.
            targetScoreLabel.text = string.Format("To Win: [FFFFFF]{0}-{1}[-]", targetScore, 5 - targetLives);
            _role = nextRole;
            // Called locally, not as an RPC: each client runs this same delayed block, so both
            // restart their countdown themselves.
            StartCounterAgain(overs, balls, lives);
        });
    }

    [RPC]
    public void SetPlayerSkin(string skinName)
    {
        _batsman.gameObject.SetActive(true);
        // Loads the animator controller named after the skin from the Players folder in Resources.
        _batsman.GetComponent<Animator>().runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("Players/" + skinName, typeof(RuntimeAnimatorController));
    }
    [RPC]
    public void EndGame(bool forceWon)
    {
        NGUITools.SetActive(_gamePanel, false);
        gameEnded = true;
        // Detaching both events stops a later disconnect from showing the lost-connection popup or
        // calling EndGame again.
        _networkController._connectionStateChangeEvent -= PhotonStateChangeEvent;
        _networkController._MatchPlayersDisconnected -= PlayerDisconnected;

        totalScore = 0;

        // The stadium's score multiplier is looked up by the current stadium name and scales the
        // runs in each total.
        float stadiumBonus = _metadata.GetStadiumByName(GameState.Instance.CurrentStadium).ScoreMult;
		// Counts 10% of the player's own runs per owned skin, rounded up; the batter's runs are
		// score and the bowler's first-innings runs are targetScore. Example: 3 skins and 20 runs
		// give ceil(6.0) = 6.
		int characterBonus = Mathf.CeilToInt (GameState.Instance.Player.Skins.Count * 0.1f * (_role == Role.Batting ? score : targetScore));

        // A normal finish compares score, the chaser's runs, with targetScore, the first innings;
        // forceWon skips the comparison and always awards a win.
        if(!forceWon)
        {
            //Current Batting
            if(_role == Role.Batting)
            {
                //Tie
                if(score == targetScore)
                {
                    NGUITools.SetActive(_lossPanel, true);
                    NGUITools.SetActive(_drawBanner, true);
                    NGUITools.SetActive(_lostBanner, false);

                    lostRunsLabel.text = score.ToString();
                    lostBonusLabel.text = _metadata.gameplayVariables.LossScore.ToString();
                    lostStadiumBonusLabel.text = "x" + stadiumBonus;
					// Example total: 20 runs at a 1.5 multiplier, a bonus of 10 and a character
					// bonus of 6 give ceil(30 + 10 + 6) = 46.
					totalScore = Mathf.CeilToInt((score * stadiumBonus) + _metadata.gameplayVariables.LossScore + characterBonus);
                    lostTotalPointsLabel.text = totalScore.ToString();
					lostCharacterBonusLabel.text = characterBonus.ToString();

                    // The watch-ad offer appears only for a non-zero reward and only if an ad is
                    // already cached.
                    if (totalScore != 0 && VungleAd.Instance().IsAdCached())
                    {
                        NGUITools.SetActive(LoserWatchAdButton.gameObject, true);
                        NGUITools.SetActive(LoserDoubleYourRewardLabel.gameObject, true);
                    }
                }
                //Current player won
                else if (score > targetScore)
                {
                    NGUITools.SetActive(_winPanel, true);

                    winRunsLabel.text = score.ToString();
                    winBonusLabel.text = _metadata.gameplayVariables.WinBonus.ToString();
                    winStadiumBonusLabel.text = "x" + stadiumBonus;
					totalScore = Mathf.CeilToInt((score * stadiumBonus) + _metadata.gameplayVariables.WinBonus + characterBonus);
                    winTotalPointsLabel.text = totalScore.ToString();
					winCharacterBonusLabel.text = characterBonus.ToString();

                    //update total wins for current playing player
                    GameState.Instance.Player.TotalWins += 1;
                    PostMyWins();

                    if (totalScore != 0 && VungleAd.Instance().IsAdCached())
                    {
                        NGUITools.SetActive(WinnerWatchAdButton.gameObject, true);
                        NGUITools.SetActive(WinnerDoubleYourRewardLabel.gameObject, true);
                    }
                }
                //Other player won
                else
                {
                    NGUITools.SetActive(_lossPanel, true);

                    lostRunsLabel.text = score.ToString();
                    lostBonusLabel.text = _metadata.gameplayVariables.LossScore.ToString();
                    lostStadiumBonusLabel.text = "x" + stadiumBonus;
                    totalScore = Mathf.CeilToInt((score * stadiumBonus) + _metadata.gameplayVariables.LossScore + characterBonus);
                    lostTotalPointsLabel.text = totalScore.ToString();
					lostCharacterBonusLabel.text = characterBonus.ToString();

                    if (totalScore != 0 && VungleAd.Instance().IsAdCached())
                    {
                        NGUITools.SetActive(LoserWatchAdButton.gameObject, true);
                        NGUITools.SetActive(LoserDoubleYourRewardLabel.gameObject, true);
                    }
                }

                GameState.Instance.Player.TotalMatchesPlayed += 1;
                // Stats are added to the local game state first and then saved to the server as a
                // single update.
                GameState.Instance.UpdateTotalScore(totalScore);
                Singleton<GameDataHandler>.Instance.UpdateGameStateOnServer();
            }
            else
            {
                //Tie
                if (targetScore == score)
                {
                    NGUITools.SetActive(_lossPanel, true);
                    NGUITools.SetActive(_drawBanner, true);
                    NGUITools.SetActive(_lostBanner, false);

                    lostRunsLabel.text = targetScore.ToString();
                    lostBonusLabel.text = _metadata.gameplayVariables.LossScore.ToString();
                    lostStadiumBonusLabel.text = "x" + stadiumBonus;
					totalScore = Mathf.CeilToInt((targetScore * stadiumBonus) + _metadata.gameplayVariables.LossScore + characterBonus);
                    lostTotalPointsLabel.text = totalScore.ToString();
					lostCharacterBonusLabel.text = characterBonus.ToString();

                    if (totalScore != 0 && VungleAd.Instance().IsAdCached())
                    {
                        NGUITools.SetActive(LoserWatchAdButton.gameObject, true);
                        NGUITools.SetActive(LoserDoubleYourRewardLabel.gameObject, true);
                    }
                }
                //Current player won
                else if (targetScore > score)
                {
                    NGUITools.SetActive(_winPanel, true);

                    winRunsLabel.text = targetScore.ToString();
                    winBonusLabel.text = _metadata.gameplayVariables.WinBonus.ToString();
                    winStadiumBonusLabel.text = "x" + stadiumBonus;
					totalScore = Mathf.CeilToInt((targetScore * stadiumBonus) + _metadata.gameplayVariables.WinBonus + characterBonus);
                    winTotalPointsLabel.text = totalScore.ToString();
					winCharacterBonusLabel.text = characterBonus.ToString();

                    //update total wins for current playing player
                    GameState.Instance.Player.TotalWins += 1;
                    PostMyWins();

                    if (totalScore != 0 && VungleAd.Instance().IsAdCached())
                    {
                        NGUITools.SetActive(WinnerWatchAdButton.gameObject, true);
                        NGUITools.SetActive(WinnerDoubleYourRewardLabel.gameObject, true);
                    }
                }
                //Other player won
                else
                {
                    NGUITools.SetActive(_lossPanel, true);

                    lostRunsLabel.text = targetScore.ToString();
                    lostBonusLabel.text = _metadata.gameplayVariables.LossScore.ToString();
                    lostStadiumBonusLabel.text = "x" + stadiumBonus;
					totalScore = Mathf.CeilToInt((targetScore * stadiumBonus) + _metadata.gameplayVariables.LossScore + characterBonus);
                    lostTotalPointsLabel.text = totalScore.ToString();
					lostCharacterBonusLabel.text = characterBonus.ToString();

                    if (totalScore != 0 && VungleAd.Instance().IsAdCached())
                    {
                        NGUITools.SetActive(LoserWatchAdButton.gameObject, true);
                        NGUITools.SetActive(LoserDoubleYourRewardLabel.gameObject, true);
                    }
                }

                GameState.Instance.Player.TotalMatchesPlayed += 1;
                GameState.Instance.UpdateTotalScore(totalScore);
                Singleton<GameDataHandler>.Instance.UpdateGameStateOnServer();
            }
        }
        //No matter what current player won
        else
        {
            //Current player won
            if(_role == Role.Batting)
            {
                NGUITools.SetActive(_winPanel, true);

                winRunsLabel.text = score.ToString();
                winBonusLabel.text = _metadata.gameplayVariables.WinBonus.ToString();
                winStadiumBonusLabel.text = "x" + stadiumBonus;
				totalScore = Mathf.CeilToInt((score * stadiumBonus) + _metadata.gameplayVariables.WinBonus + characterBonus);
                winTotalPointsLabel.text = totalScore.ToString();
				winCharacterBonusLabel.text = characterBonus.ToString();

                //update total wins for current playing player
                GameState.Instance.Player.TotalWins += 1;
                GameState.Instance.Player.TotalMatchesPlayed += 1;
                GameState.Instance.UpdateTotalScore(totalScore);
                PostMyWins();
                Singleton<GameDataHandler>.Instance.UpdateGameStateOnServer();
            }
            else
            {
                NGUITools.SetActive(_winPanel, true);

                winRunsLabel.text = targetScore.ToString();
                winBonusLabel.text = _metadata.gameplayVariables.WinBonus.ToString();
                winStadiumBonusLabel.text = "x" + stadiumBonus;
				totalScore = Mathf.CeilToInt((targetScore * stadiumBonus) + _metadata.gameplayVariables.WinBonus + characterBonus);
                winTotalPointsLabel.text = totalScore.ToString();
				winCharacterBonusLabel.text = characterBonus.ToString();

                //update total wins for current playing player
                GameState.Instance.Player.TotalWins += 1;
                GameState.Instance.Player.TotalMatchesPlayed += 1;
                GameState.Instance.UpdateTotalScore(totalScore);
                PostMyWins();
                Singleton<GameDataHandler>.Instance.UpdateGameStateOnServer();
            }
        }
    }

    [RPC]
    public void UpdateScore(int newScore)
    {
        // Replaces, not adds: the batting client always sends its full running total.
        score = newScore;
        // The wicket count uses each client's own lives, which StartCounterAgain keeps in sync.
        currentScoreLabel.text = score + "-" + (5 - lives);
    }

    [RPC]
    public void StartCounterAgain(byte _overs,byte _balls,int _lives)
    {
        overs = _overs;
        balls = _balls;
        lives = _lives;

        // Stops every coroutine running on this component before the next countdown.
        base.StopAllCoroutines();
        // Resets the bowler's choices, so an unchosen next ball falls back to the Fail type and
        // the 86 speed.
        _ballType = BallType.Fail;
        _ballSpeed = 86;
        PostCountdown();
    }
    #endregion

    public void Bowled()
    {
        if(_role == Role.Batting)
        {
            // Example: with 5 lives the mark goes on crosses[4], then lives drops to 4; the lives
            // - 1 index needs lives to be at least 1 here.
            crosses[lives - 1].spriteName = "Cross";
            lives--;
            // livesLost counts across the whole match and is not reset between innings;
            // ShareScoreOnFB reports it.
            livesLost++;
        }
        if(_role == Role.Bowling)
        {
            GameState.Instance.Player.TotalWicketsTaken++;
        }
        _wicket.sprite = _wicketHit;
    }

    public void PostCountdown()
    {
        // Only the bowler's selection UI needs resetting between deliveries.
        if(_role == Role.Bowling)
        {
            _inGameUIHandler.ResetForBowling();
        }
        currentScoreLabel.text = score + "-" + (5 - lives);
        currentBallsLabel.text = "Overs: " + overs + "." + balls;
        _wicket.sprite = _wicketNormal;

        // Restarts the ball timer tween from the beginning, so the countdown begins again for the
        // next delivery.
        NGUITools.SetActive(_timerPanel, true);
        _ballTimer.ResetToBeginning();
        _ballTimer.PlayForward();
    }

    public void PreCountdown()
    {
        NGUITools.SetActive(_timerPanel, false);

        // Clears any trajectory preview the bowler turned on, since the choice is now locked in.
        for (int i = 0; i < 4; i++)
        {
            if (NGUITools.GetActive(trajectories[i]))
            {
                NGUITools.SetActive(trajectories[i], false);
            }
        }

        ready = true;

        if(_role == Role.Bowling)
        {
            // A FullToss choice overrides speed; for other types the speed bands are checked as
            // separate ifs, but they do not overlap, so at most one RPC is sent.
            if(_ballType == BallType.FullToss)
            {
                // Sent only to Others: the bowler never sets up the delivery locally; the batter's
                // client does.
                this.photonView.RPC("FullTossBall", PhotonTargets.Others);
            }
            else
            {
                // Speed bands: below 40 slow, 40 up to 75 medium, 75 up to 85 fast, and 85 or more
                // becomes a full toss with the type forced to Fail; a negative speed sends no
                // ball.
                if (_ballSpeed >= 0 && _ballSpeed < 40)
                {
                    //SlowBall
                    this.photonView.RPC("SlowBall", PhotonTargets.Others);
                }
                if (_ballSpeed >= 40 && _ballSpeed < 75)
                {
                    //Medium Ball
                    this.photonView.RPC("MediumBall", PhotonTargets.Others);
                }
                if (_ballSpeed >= 75 && _ballSpeed < 85)
                {
                    //Fast Ball
                    this.photonView.RPC("FastBall", PhotonTargets.Others);
                }
                if (_ballSpeed >= 85)
                {
                    //fail bowl
                    _ballType = BallType.Fail;
                    this.photonView.RPC("FullTossBall", PhotonTargets.Others);
                }
            }
        }
    }

    public void Play(PlayType playType)
    {
        if (playType == PlayType.Default)
        {
            Debug.Log("RPC HIT");
            // Buffered to all clients, so the press also plays the batsman animation on the
            // bowler's side, while only the batter's Update scores it.
            photonView.RPC("Hit", PhotonTargets.AllBuffered);
        }
        else if (playType == PlayType.Slog)
        {
            Debug.Log("RPC HIT");
            photonView.RPC("Slog", PhotonTargets.AllBuffered);
        }
    }

    /* The Attack Calls Below */

    [RPC]
    public void Hit()
    {
        hit = true;
        Debug.Log("RPC HIT");
        _batsman.SetState(BATSMAN_ANIMATION_STATE.hit);
    }

    [RPC]
    public void Slog()
    {
        slog = true;
        Debug.Log("RPC SLOG");
        _batsman.SetState(BATSMAN_ANIMATION_STATE.slog);
    }

    public void SetCustomBallType(BallType ballType)
    {
        // Picking a ball type closes the type tutorial and, through OnBallTypeTutorialComplete,
        // opens the speed tutorial.
        if(NGUITools.GetActive(BallTypeTutorial))
        {
            OnBallTypeTutorialComplete();
        }

        // Short, Good, Yorker and FullToss send 1 to 4, and Fail also sends 4, so
        // BroadcastBallType stores FullToss on every client for it; 0 is never sent from here.
        int index = 0;
        if(ballType == BallType.Short)
        {
            NGUITools.SetActive(trajectories[0], true);
            index = 1;
        }
        if(ballType == BallType.Good)
        {
            NGUITools.SetActive(trajectories[1], true);
            index = 2;
        }
        if(ballType == BallType.Yorker)
        {
            NGUITools.SetActive(trajectories[2], true);
            index = 3;
        }
        if(ballType == BallType.FullToss)
        {
            NGUITools.SetActive(trajectories[3], true);
            index = 4;
        }
        if(ballType == BallType.Fail)
        {
            index = 4;
        }
        // Sent to all, including the bowler, so PreCountdown on the bowler sees the same type the
        // batter uses when the ball RPC arrives.
        this.photonView.RPC("BroadcastBallType", PhotonTargets.All, index);
    }

    [RPC]
    public void BroadcastBallType(int type)
    {
        // An index outside 0 to 4 leaves _ballType unchanged.
        switch(type)
        {
            case 0:
                _ballType = BallType.Short;
                break;
            case 1:
                _ballType = BallType.Short;
                break;
            case 2:
                _ballType = BallType.Good;
                break;
            case 3:
                _ballType = BallType.Yorker;
                break;
            case 4:
                _ballType = BallType.FullToss;
                break;
        }
    }

    public void SetCustomBallSpeed(float speed)
    {
        if(NGUITools.GetActive(BallSpeedTutorial))
        {
            OnBallSpeedTutorialComplete();
        }

        _ballSpeed = speed;
    }

    [RPC]
    public void SlowBall()
    {
        // BallList holds three speeds per type, indexed as type block plus speed: Short 0 to 2,
        // Good 3 to 5, Yorker 6 to 8, slow first; index 9 is the full toss, so at least ten
        // entries are needed.
        if(_ballType == BallType.Short)
        {
            Instantiate(_shortPrefab);
            sweetValue = _metadata.BallList[0].SweetSpot;
            fourOffset = _metadata.BallList[0].FourOffset;
            twoOffset = _metadata.BallList[0].TwoOffset;
            slogSixOffset = _metadata.BallList[0].SlogSixOffset;
            slogFourOffset = _metadata.BallList[0].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[0].Tween1, _metadata.BallList[0].Tween2);
        }
        else if(_ballType == BallType.Good)
        {
            Instantiate(_goodPrefab);
            sweetValue = _metadata.BallList[3].SweetSpot;
            fourOffset = _metadata.BallList[3].FourOffset;
            twoOffset = _metadata.BallList[3].TwoOffset;
            slogSixOffset = _metadata.BallList[3].SlogSixOffset;
            slogFourOffset = _metadata.BallList[3].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[3].Tween1, _metadata.BallList[3].Tween2);
        }
        else if(_ballType == BallType.Yorker)
        {
            Instantiate(_yorkerPrefab);
            sweetValue = _metadata.BallList[6].SweetSpot;
            fourOffset = _metadata.BallList[6].FourOffset;
            twoOffset = _metadata.BallList[6].TwoOffset;
            slogSixOffset = _metadata.BallList[6].SlogSixOffset;
            slogFourOffset = _metadata.BallList[6].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[6].Tween1, _metadata.BallList[6].Tween2);
        }
        else if (_ballType == BallType.Fail)
        {
            Instantiate(_shortPrefab);
            sweetValue = _metadata.BallList[0].SweetSpot;
            fourOffset = _metadata.BallList[0].FourOffset;
            twoOffset = _metadata.BallList[0].TwoOffset;
            slogSixOffset = _metadata.BallList[0].SlogSixOffset;
            slogFourOffset = _metadata.BallList[0].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[0].Tween1, _metadata.BallList[0].Tween2);
        }

        // Resets the per-ball flags and sets the timing on the batting client's own clock, so
        // network delay does not shift the sweet spot.
        played = false;
        hit = false;
        startTime = Time.time;
        // Example: startTime 12.0 with sweetValue 0.45 puts sweetSpot at 12.45.
        sweetSpot = startTime + sweetValue;
        endTime = startTime + duration;
        Debug.Log ("startTime : " + startTime);
        Debug.Log ("sweetValue : " + sweetSpot);
        Debug.Log ("endTime : " + endTime);
        ready = true;
    }

    [RPC]
    public void MediumBall()
    {
        // Fail shares the Short branch, so an unset type is bowled as a medium Short ball.
        if(_ballType == BallType.Short || _ballType == BallType.Fail)
        {
            Instantiate(_shortPrefab);
            sweetValue = _metadata.BallList[1].SweetSpot;
            fourOffset = _metadata.BallList[1].FourOffset;
            twoOffset = _metadata.BallList[1].TwoOffset;
            slogSixOffset = _metadata.BallList[1].SlogSixOffset;
            slogFourOffset = _metadata.BallList[1].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[1].Tween1, _metadata.BallList[1].Tween2);
        }
        else if(_ballType == BallType.Good)
        {
            Instantiate(_goodPrefab);
            sweetValue = _metadata.BallList[4].SweetSpot;
            fourOffset = _metadata.BallList[4].FourOffset;
            twoOffset = _metadata.BallList[4].TwoOffset;
            slogSixOffset = _metadata.BallList[4].SlogSixOffset;
            slogFourOffset = _metadata.BallList[4].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[4].Tween1, _metadata.BallList[4].Tween2);
        }
        else if(_ballType == BallType.Yorker)
        {
            Instantiate(_yorkerPrefab);
            sweetValue = _metadata.BallList[7].SweetSpot;
            fourOffset = _metadata.BallList[7].FourOffset;
            twoOffset = _metadata.BallList[7].TwoOffset;
            slogSixOffset = _metadata.BallList[7].SlogSixOffset;
            slogFourOffset = _metadata.BallList[7].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[7].Tween1, _metadata.BallList[7].Tween2);
        }

        played = false;
        hit = false;
        startTime = Time.time;
        sweetSpot = startTime + sweetValue;
        endTime = startTime + duration;
        Debug.Log ("startTime : " + startTime);
        Debug.Log ("sweetValue : " + sweetSpot);
        Debug.Log ("endTime : " + endTime);
        ready = true;
    }

    [RPC]
    public void FastBall()
    {
        // Fail shares the Short branch, so an unset type is bowled as a fast Short ball.
        if(_ballType == BallType.Short || _ballType == BallType.Fail)
        {
            Instantiate(_shortPrefab);
            sweetValue = _metadata.BallList[2].SweetSpot;
            fourOffset = _metadata.BallList[2].FourOffset;
            twoOffset = _metadata.BallList[2].TwoOffset;
            slogSixOffset = _metadata.BallList[2].SlogSixOffset;
            slogFourOffset = _metadata.BallList[2].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[2].Tween1, _metadata.BallList[2].Tween2);
        }
        else if(_ballType == BallType.Good)
        {
            Instantiate(_goodPrefab);
            sweetValue = _metadata.BallList[5].SweetSpot;
            fourOffset = _metadata.BallList[5].FourOffset;
            twoOffset = _metadata.BallList[5].TwoOffset;
            slogSixOffset = _metadata.BallList[5].SlogSixOffset;
            slogFourOffset = _metadata.BallList[5].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[5].Tween1, _metadata.BallList[5].Tween2);
        }
        else if(_ballType == BallType.Yorker)
        {
            Instantiate(_yorkerPrefab);
            sweetValue = _metadata.BallList[8].SweetSpot;
            fourOffset = _metadata.BallList[8].FourOffset;
            twoOffset = _metadata.BallList[8].TwoOffset;
            slogSixOffset = _metadata.BallList[8].SlogSixOffset;
            slogFourOffset = _metadata.BallList[8].SlogFourOffset;
            _ball.ReadyToBowl(_metadata.BallList[8].Tween1, _metadata.BallList[8].Tween2);
        }

        played = false;
        hit = false;
        startTime = Time.time;
        sweetSpot = startTime + sweetValue;
        endTime = startTime + duration;
        Debug.Log ("startTime : " + startTime);
        Debug.Log ("sweetValue : " + sweetSpot);
        Debug.Log ("endTime : " + endTime);
        ready = true;
    }

    [RPC]
    public void FullTossBall()
    {
        // Every full toss uses the single entry at index 9, whatever the speed.
        Instantiate(_fullTossPrefab);
        sweetValue = _metadata.BallList[9].SweetSpot;
        fourOffset = _metadata.BallList[9].FourOffset;
        twoOffset = _metadata.BallList[9].TwoOffset;
        slogSixOffset = _metadata.BallList[9].SlogSixOffset;
        slogFourOffset = _metadata.BallList[9].SlogFourOffset;
        _ball.ReadyToBowl(_metadata.BallList[9].Tween1, _metadata.BallList[9].Tween2);

        played = false;
        hit = false;
        startTime = Time.time;
        sweetSpot = startTime + sweetValue;
        endTime = startTime + duration;
        Debug.Log ("startTime : " + startTime);
        Debug.Log ("sweetValue : " + sweetSpot);
        Debug.Log ("endTime : " + endTime);
        ready = true;
    }

    public void GoToMainMenu()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MultiplayerHome");

        // Detaches the network callbacks before leaving, so leaving does not trigger the
        // disconnect or forced-win paths.
        _networkController.ResetEvents();
        Singleton<PopupManager>.Instance.HideButtonPopup();
        Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.LoadingPopup, "Leaving match!");
        // Clears this player's custom properties before leaving.
        PhotonNetwork.SetPlayerCustomProperties(null);
        // When in a room the scene loads only after the leave completes, through RoomLeft;
        // otherwise it loads at once.
        if(PhotonNetwork.inRoom)
        {
            Singleton<PhotonNetworkController>.Instance.LeaveRoom(RoomLeft);
        }
        else
        {
            Application.LoadLevel((int)GameScenes.MainMenuScene);
        }
    }

    void RoomLeft()
    {
        Application.LoadLevel((int)GameScenes.MainMenuScene);
        Singleton<PopupManager>.Instance.HideLoadingPopup();
    }

    private void PostMyWins()
    {
        // TotalWins goes to the stats service as a double-valued entry; success or failure is only
        // logged and not retried.
        var list = new Dictionary<string, double>();
        list.Add("TotalWins", GameState.Instance.Player.TotalWins);
        Singleton<FragServerManager>.Instance.SaveUserStats(list, response =>
        {
            if (response.IsSuccess)
            {
                GameLogs.Log("total wins posted", LogType.Normal);
            }
            else
            {
                GameLogs.Log("total wins post fails : " + response.ErrorMessage, LogType.Normal);
            }
        });
    }

    public void WatchAd()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MultiplayerAds");
        // The ad plays only when one is cached; audio is muted for it and AdSeen turns it back on.
        if (VungleAd.Instance().IsAdCached())
        {
            MasterAudio.MuteEverything();
            VungleAd.Instance().PlayAd();
        }
    }

    public void VolumeToggle()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("MultiplayerVolume");
        // The button's current sprite name is the only record of whether audio is muted, so the
        // sprite names and this check must stay in step.
        if(volumeButton.normalSprite.Equals("VolumeUpButton"))
        {
            volumeButton.normalSprite = "MuteButton";
            volumeButton.pressedSprite = "MuteButtonPressed";
            MasterAudio.MuteEverything();
        }
        else
        {
            volumeButton.normalSprite = "VolumeUpButton";
            volumeButton.pressedSprite = "VolumeUpButtonPressed";
            MasterAudio.UnmuteEverything();
        }
    }

    private void OnDisable()
    {
        // Detaches from the ad listener found in Start, so AdSeen does not run on a disabled
        // controller.
        _vungleAdListener.AdSeenEvent -= AdSeen;
    }

    private void AdSeen()
    {
        MasterAudio.UnmuteEverything();
        // The reward is granted only after EndGame; then totalScore is added to the game state a
        // second time and saved, which the "2x" labels show.
        if(gameEnded)
        {
            winTotalPointsLabel.text = "2x" + totalScore;
            lostTotalPointsLabel.text = "2x" + totalScore;

            GameState.Instance.UpdateTotalScore(totalScore);
            Singleton<GameDataHandler>.Instance.UpdateGameStateOnServer();

            // Hiding both buttons stops the same reward from being claimed again from the result
            // screen.
            NGUITools.SetActive(WinnerWatchAdButton.gameObject, false);
            NGUITools.SetActive(LoserWatchAdButton.gameObject, false);

            WinnerDoubleYourRewardLabel.text = "Reward doubled!";
            LoserDoubleYourRewardLabel.text = "Reward doubled!";
        }
    }

    public void ShareScoreOnFB()
    {
        // Shares the reward points from EndGame with the match's lost-lives count, not the raw
        // runs.
        FacebookSNS.Instance().PostStoryWithFeedDialog(string.Empty, "I just scored " + totalScore + "-" + livesLost + " in Super Cricket!", "Super Cricket", "Come challenge me in this fun, little Cricket game. May the best man win.", "https://play.google.com/store/apps/details?id=com.example.game", string.Empty, string.Empty);
    }
}
