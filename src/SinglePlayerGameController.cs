/*
 * Runs one single-player batting game. Each delivery picks a random entry from the metadata ball
 * table, sets timing windows around a sweet spot and bowls the ball. Button presses set the hit or
 * slog flag, and Update compares the press time against those windows to award 2, 4 or 6 runs or
 * mark the shot early or late. The ball's BowlEvent calls PostBowl, which either bowls again or,
 * after five overs or when lives run out, computes bonuses, saves the score and shows the score
 * panel. Ad callbacks start the game after an interstitial or double the reward after a rewarded
 * video.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Frag.Services.Leaderboards;
public class SinglePlayerGameController : Photon.MonoBehaviour
{

    public GameObject _ballPrefab;
    public GameObject _shortPrefab;
    public GameObject _goodPrefab;
    public GameObject _yorkerPrefab;
    public GameObject _fullTossPrefab;

    public SP_Ball _ball;

    /// <summary>
    /// Set by Hit and Slog, read by Update and cleared at the end of every Update, so a press is
    /// seen by a single frame only.
    /// </summary>
    public bool hit;
    public bool slog;

    /// <summary>
    /// Defaults only; SetBall overwrites the sweet spot and all four offsets from the chosen ball
    /// entry before each delivery.
    /// </summary>
    private float sweetValue = 0.5f;
    private float duration = 1f;
    private float fourOffset = 0.15f;
    private float twoOffset = 0.2f;
    private float slogSixOffset = 0.8f;
    private float slogFourOffset = 0.12f;

    /// <summary>
    /// played blocks a second shot on the same delivery; ready stays true from Bowl until a scoring
    /// shot.
    /// </summary>
    private bool played;
    private bool ready;
    private bool gameEnded;
    private bool energyAd;

    //Game variables
    private int lives = 5;

    /// <summary>
    /// Set on a mistimed shot and consumed by Bowled to show a hint.
    /// </summary>
    private bool tooEarly, tooLate;

    private float startTime;
    private float endTime;
    private float sweetSpot;
    private int score;
    private int totalRuns;
    private int sixes;
    private int livesLost;
    /// <summary>
    /// balls counts 0 to 5 within the current over; PostBowl rolls a sixth ball into overs.
    /// </summary>
    private int balls;
    private int overs;

    private int randomBallNumber;
    public UISprite Timer;
    public GameObject TimerHand;

    //UI info Labels
    public UILabel playerNameLabel;
    public UILabel oversLabel;
    public UILabel inGameScoreLabel;
    public UILabel gameEndScoreLabel;
    public UILabel sixesLabel;
    public UILabel stadiumBonusLabel;
    public UILabel characterBonusLabel;
    public UILabel totalRunsLabel;
    public UILabel hintLabel;
    public UIButton volumeButton;

    public GameObject BattingTutorial;

    public Batsman _batsman;
    public GameObject _gamePanel, _scorePanel, _pauseScreen;
    public UISprite[] wickets, crosses;
    public Sprite _wicketNormal, _wicketHit;

    public UIButton WatchAdButton;
    public UILabel DoubleYourRewardLabel;

    public SpriteRenderer _wicket;

    private GameMetadata _metadata;

    AdmobAdListener _admobAdListener;
    VungleAdListener _vungleAdListener;

    // Use this for initialization
    void Start()
    {
        _metadata = Singleton<GameDataHandler>.Instance.MetaData;
        // The skin name picks the animator under Resources/Players and, with a Face suffix, the
        // sprites for both life rows below.
        _batsman.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Players/" + GameState.Instance.CurrentSkin) as RuntimeAnimatorController;

        // The stadium prefab is loaded by name from Resources/Stadiums.
        Instantiate(Resources.Load("Stadiums/" + GameState.Instance.CurrentStadium));

        foreach (UISprite wicket in wickets)
        {
            wicket.spriteName = GameState.Instance.CurrentSkin + "Face";
        }

        foreach (UISprite cross in crosses)
        {
            cross.spriteName = GameState.Instance.CurrentSkin + "Face";
        }
        playerNameLabel.text = GameState.Instance.Player.Name;

        MasterAudio.PlaySound("Ambient");

        _admobAdListener = FindObjectOfType<AdmobAdListener>();
        _vungleAdListener = FindObjectOfType<VungleAdListener>();

        // Subscribed here and removed in OnDestroy so the listeners do not call back into a
        // destroyed controller.
        _vungleAdListener.AdSeenEvent += AdVungleSeen;
        _admobAdListener.AdSeenEvent += AdSeen;

        // The interstitial is shown only to players with ads enabled who have finished the
        // tutorial, and only when an ad is loaded. When it shows, the game waits and AdSeen starts
        // it once the ad closes.
        if (PlayerPrefs.GetInt("AdsRemovedKey") != 1 && PlayerPrefs.GetInt("BattingTutorialComplete") == 1 && AdmobAdListener.HasInterstitialAdLoaded())
        {
            AdmobAd.Instance().ShowInterstitialAd();

        }

        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// Creates the ball, then either shows the tutorial on first play or starts the timer hand
    /// tween straight away.
    /// </summary>
    public void StartGame()
    {
        InstantiateBall();

        if (PlayerPrefs.GetInt("BattingTutorialComplete") == 0)
        {
            PlayBattingTutorial();
        }
        else
        {
            TimerHand.GetComponent<TweenRotation>().enabled = true;
        }
    }
    void PlayBattingTutorial()
    {
        NGUITools.SetActive(BattingTutorial, true);
    }

    /// <summary>
    /// Records completion so later games skip the tutorial and become eligible for the interstitial
    /// in Start.
    /// </summary>
    public void OnBattingTutorialComplete()
    {
        NGUITools.SetActive(BattingTutorial, false);
        PlayerPrefs.SetInt("BattingTutorialComplete", 1);
        TimerHand.GetComponent<TweenRotation>().enabled = true;
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Time.timeScale doubles as the pause flag: zero means paused.
            if (Time.timeScale != 0)
            {
                //Pause Unscaled
                PauseGame();
            }
            else
            {
                //Resume Unscaled
                ResumeGame();
            }
        }
        if (hit)
        {
            _batsman.SetState(BATSMAN_ANIMATION_STATE.hit);
        }
        if (slog)
        {
            _batsman.SetState(BATSMAN_ANIMATION_STATE.slog);
        }
        // Example: startTime 10 s and SweetSpot 0.5 give sweetSpot 10.5. With fourOffset 0.15, a
        // hit between 10.35 and 10.65 scores 4. With twoOffset 0.2, any other hit between 10.3 and
        // 10.7 scores 2. Earlier is too early and later is too late. The bounds are strict, so a
        // press exactly at 10.3 sets neither flag.
        if (ready)
        {
            if (hit && !played)
            {
                Debug.Log("HitTime : " + Time.time);
                if (Time.time > (sweetSpot - fourOffset) && Time.time < (sweetSpot + fourOffset))
                {
                    _ball.fourHit = true;
                    hit = false;
                    ready = false;
                    score += 4;
                    MasterAudio.PlaySound("Bat Hit");
                    inGameScoreLabel.text = score + "-" + livesLost;
                }

                else if (Time.time > (sweetSpot - twoOffset) && Time.time < (sweetSpot + twoOffset))
                {
                    _ball.twoHit = true;
                    hit = false;
                    ready = false;
                    score += 2;
                    MasterAudio.PlaySound("Bat Hit");
                    inGameScoreLabel.text = score + "-" + livesLost;
                }
                else if (Time.time < (sweetSpot - twoOffset))
                {
                    tooEarly = true;
                }
                else if (Time.time > (sweetSpot + twoOffset))
                {
                    tooLate = true;
                }
                // Any attempt, scoring or not, uses up the shot for this delivery until Bowl
                // resets played.
                played = true;
                _batsman.SetState(BATSMAN_ANIMATION_STATE.idle);
            }
            // Same scheme for the slog: the six window is checked first using slogSixOffset, then
            // the four window using slogFourOffset.
            if (slog && !played)
            {
                Debug.Log("SlogTime : " + Time.time);
                if (Time.time > (sweetSpot - slogSixOffset) && Time.time < (sweetSpot + slogSixOffset))
                {
                    _ball.sixHit = true;
                    slog = false;
                    ready = false;
                    score += 6;
                    sixes++;
                    MasterAudio.PlaySound("Bat Hit");
                    inGameScoreLabel.text = score + "-" + livesLost;

                }
                else if (Time.time > (sweetSpot - slogFourOffset) && Time.time < (sweetSpot + slogFourOffset))
                {
                    _ball.fourHit = true;
                    slog = false;
                    ready = false;
                    score += 4;
                    MasterAudio.PlaySound("Bat Hit");
                    inGameScoreLabel.text = score + "-" + livesLost;

                }

                else if (Time.time < (sweetSpot - slogFourOffset))
                {
                    tooEarly = true;
                }
                else if (Time.time > (sweetSpot + slogFourOffset))
                {
                    tooLate = true;
                }
                played = true;
                _batsman.SetState(BATSMAN_ANIMATION_STATE.idle);
            }
        }
        // Cleared every frame, including when no ball is live, so presses made between deliveries
        // are dropped.
        hit = false;
        slog = false;
    }

    /// <summary>
    /// Creates the ball from its prefab and subscribes PostBowl to its BowlEvent, so each finished
    /// delivery leads to the next. A ball that is already assigned is looked up by its Ball tag
    /// instead.
    /// </summary>
    void InstantiateBall()
    {
        if (_ball == null)
        {

            GameObject currentBall = GameObject.Instantiate(_ballPrefab) as GameObject;
            _ball = currentBall.GetComponent<SP_Ball>();
            _ball.BowlEvent += PostBowl;
        }
        else
        {
            Debug.Log("An instance of ball is already in the scene");
            _ball = GameObject.FindGameObjectWithTag("Ball").GetComponent<SP_Ball>();
        }
    }

    void SetBall()
    {

        // Integer Range excludes the upper bound, so indices 0 to 9 are drawn and BallList needs
        // at least ten entries.
        randomBallNumber = Random.Range(0, 10);

        sweetValue = _metadata.BallList[randomBallNumber].SweetSpot;
        fourOffset = _metadata.BallList[randomBallNumber].FourOffset;
        twoOffset = _metadata.BallList[randomBallNumber].TwoOffset;
        slogSixOffset = _metadata.BallList[randomBallNumber].SlogSixOffset;
        slogFourOffset = _metadata.BallList[randomBallNumber].SlogFourOffset;

        // The spawned prefab depends on BallType; a type matching none of the four names spawns
        // nothing but still uses its timings.
        if (_metadata.BallList[randomBallNumber].BallType.Equals("Short"))
        {
            Instantiate(_shortPrefab.gameObject);
        }
        else if (_metadata.BallList[randomBallNumber].BallType.Equals("Good"))
        {
            Instantiate(_goodPrefab.gameObject);
        }
        else if (_metadata.BallList[randomBallNumber].BallType.Equals("Yorker"))
        {
            Instantiate(_yorkerPrefab.gameObject);
        }
        else if (_metadata.BallList[randomBallNumber].BallType.Equals("FullToss"))
        {
            Instantiate(_fullTossPrefab.gameObject);
        }
    }
    public void HideTimerAndBowl()
    {
        NGUITools.SetActive(Timer.gameObject, false);
        Bowl();
    }

    /// <summary>
    /// Resets the shot state and wicket sprite and draws a new ball. It then fixes this delivery's
    /// sweet spot in absolute Time.time before raising ready and launching the ball.
    /// </summary>
    void Bowl()
    {
        played = false;
        hit = false;
        _batsman.SetState(BATSMAN_ANIMATION_STATE.idle);
        _wicket.sprite = _wicketNormal;
        SetBall();
        //Ball speed is determined by the requirement of sweet spots at different time intervals of bowling and batting animation
 
        startTime = Time.time;
        sweetSpot = startTime + sweetValue;
        // endTime is only logged; the flight itself uses Tween1 and Tween2 passed to the ball.
        endTime = startTime + _metadata.BallList[randomBallNumber].Tween1 + _metadata.BallList[randomBallNumber].Tween2;
      
       
        Debug.Log("startTime : " + startTime);
        Debug.Log("sweetValue : " + sweetSpot);
        Debug.Log("endTime : " + endTime);
        ready = true;
        _ball.Bowl(_metadata.BallList[randomBallNumber].Tween1, _metadata.BallList[randomBallNumber].Tween2);
    }

    void PostBowl()
    {
        // Removes the object tagged BallPath and clears any early or late hint before the next
        // delivery.
        DestroyImmediate(GameObject.FindGameObjectWithTag("BallPath"));
        hintLabel.text = string.Empty;
        balls++;
        // Six balls make an over, so after the sixth ball of over 0 the label reads 1.0 overs.
        if (balls == 6)
        {
            overs++;
            balls = 0;
        }
        // Play continues while at least one life is left and fewer than five overs are done, so at
        // most 30 deliveries are bowled.
        if (lives > 0 && overs < 5)
        {
            Bowl();

            oversLabel.text = overs + "." + balls + " overs";
        }
        else
        {
            gameEnded = true; 
            gameEndScoreLabel.text = score.ToString();
            sixesLabel.text = sixes.ToString();

            // Worked example: 2 owned skins and 33 runs give ceil(2 * 0.1 * 33) = 7. With
            // ScoreMult 1.5 the final score is 33 * 1.5 + 7 = 56.5, stored as 57 total runs.
            int totalCharacterBonus = Mathf.CeilToInt(GameState.Instance.Player.Skins.Count * 0.1f * score);
            // The current stadium must exist in the metadata, since a missing name returns null
            // here.
            float stadiumBonus = Singleton<GameDataHandler>.Instance.MetaData.GetStadiumByName(GameState.Instance.CurrentStadium).ScoreMult;

            float finalScore = score * stadiumBonus + totalCharacterBonus;
            GameLogs.Log("Final Score : " + finalScore.ToString(), LogType.Normal);
            GameLogs.Log("stadium Bouns : " + stadiumBonus.ToString(), LogType.Normal);
            GameLogs.Log("totalPlayersBouns : " + totalCharacterBonus.ToString(), LogType.Normal);

            characterBonusLabel.text = totalCharacterBonus.ToString();
            stadiumBonusLabel.text = "x" + stadiumBonus;
            totalRuns = Mathf.CeilToInt(finalScore);

            totalRunsLabel.text = totalRuns.ToString();

            GameState.Instance.UpdateTotalScore(totalRuns);

            // A zero-run game sends nothing to the server or leaderboard and offers no reward ad.
            if (totalRuns != 0)
            {
                Singleton<GameDataHandler>.Instance.UpdateGameStateOnServer();

                //Call the api to save player score to DB.
                Dictionary<string, double> userStats = new Dictionary<string, double>();
                userStats.Add("HighScore", totalRuns);
                // The stat is posted under HighScore; the callback only logs the result.
                Singleton<FragServerManager>.Instance.SaveUserStats(userStats, (LeaderboardResponse response) =>
                {
                    if (response.IsSuccess)
                    {
                        GameLogs.Log("total runs posted", LogType.Normal);
                    }
                    else
                    {
                        GameLogs.Log("total runs post fails : " + response.ErrorMessage, LogType.Normal);
                    }
                });
            }

            NGUITools.SetActive(_scorePanel, true);
            if (totalRuns != 0 && VungleAd.Instance().IsAdCached())
            {
                NGUITools.SetActive(WatchAdButton.gameObject, true);
                NGUITools.SetActive(DoubleYourRewardLabel.gameObject, true);
            }
            NGUITools.SetActive(_gamePanel, false);
        }
    }

    /// <summary>
    /// Counts a lost life. The crosses fill from the last slot, so with 5 lives crosses[4] changes
    /// first; crosses must have at least lives elements.
    /// </summary>
    public void Bowled()
    {
        if (tooEarly)
        {
            hintLabel.text = "Too early!";
            tooEarly = false;
        }
        if (tooLate)
        {
            hintLabel.text = "Too late!";
            tooLate = false;
        }

        crosses[lives - 1].spriteName = "Cross";
        _wicket.sprite = _wicketHit;
        lives--;
        livesLost++;
        inGameScoreLabel.text = score + "-" + livesLost;
    }

    /// <summary>
    /// Only raises a flag; the timing check happens in Update.
    /// </summary>
    public void Hit()
    {
        hit = true;
    }

    public void Slog()
    {
        slog = true;
    }

    /// <summary>
    /// Stopping time freezes Time.time, so the shot windows of a live delivery do not advance while
    /// paused.
    /// </summary>
    public void PauseGame()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SingleplayerPause");
        Time.timeScale = 0;
        NGUITools.SetActive(_pauseScreen, true);
    }

    public void ResumeGame()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SingleplayerResume");
        NGUITools.SetActive(_pauseScreen, false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// Costs one energy per replay. The prefix decrement sets PlayerEnergy, which fires
    /// OnEnergyChanged, and the new value is saved, so 3 becomes 2 in both places.
    /// </summary>
    public void PlayAgain()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SingleplayerPlayAgain");
        if (GameState.Instance.PlayerEnergy > 0)
        {
            PlayerPrefs.SetInt("PlayerEnergyKey", --GameState.Instance.PlayerEnergy);

            Application.LoadLevel((int)GameScenes.SinglePlayerScene);
        }
        else
        {

            KeyValuePair<string, EventDelegate.Callback> emptyButtonCallback = new KeyValuePair<string, EventDelegate.Callback>("OK", EmptyCallBack);
            KeyValuePair<string, EventDelegate.Callback> buyButtonCallback = new KeyValuePair<string, EventDelegate.Callback>("Buy", GetEnergyRefillCallBack);
            Singleton<PopupManager>.Instance.ShowPopup(PopupConstants.PopupType.TwoButton,
                "You're out of Energy!", emptyButtonCallback, buyButtonCallback);
        }
    }

    /// <summary>
    /// Kills all HOTween tweens before the scene changes. It also restores timeScale, because
    /// leaving from the pause screen would otherwise keep time stopped after the load.
    /// </summary>
    public void GoToMainMenu()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SingleplayerHome");
        HOTween.Kill();
        Application.LoadLevel((int)GameScenes.MainMenuScene);
        if (Time.timeScale < 1)
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Audio is muted for the video and unmuted again in AdVungleSeen.
    /// </summary>
    public void WatchAd()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SingleplayerAd");

        if (VungleAd.Instance().IsAdCached())
        {
            MasterAudio.MuteEverything();
            VungleAd.Instance().PlayAd();
        }
    }

    /// <summary>
    /// The button's current sprite name serves as the mute state.
    /// </summary>
    public void VolumeToggle()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("SingleplayerVolume");
        if (volumeButton.normalSprite.Equals("VolumeUpButton"))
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

    public void ShareScoreOnFB()
    {
        FacebookSNS.Instance().PostStoryWithFeedDialog(string.Empty, "I just scored " + totalRuns + "-" + livesLost + " in Super Cricket!", "Super Cricket", "Come challenge me in this fun, little Cricket game. May the best man win.", "https://play.google.com/store/apps/details?id=com.example.sportsgame", string.Empty, string.Empty);
    }

    void OnDestroy()
    {
        _vungleAdListener.AdSeenEvent -= AdVungleSeen;
        _admobAdListener.AdSeenEvent -= AdSeen;
    }

    //Popup Callbacks

    void EmptyCallBack()
    {
        Singleton<PopupManager>.Instance.HideButtonPopup();
    }

    /// <summary>
    /// Sends the player to the main menu with the in-app store as the screen to open, resetting
    /// tweens and time as GoToMainMenu does.
    /// </summary>
    void GetEnergyRefillCallBack()
    {
        Singleton<AnalyticsManager>.Instance.LogEvent("EnergyRefillSinglePlayer");
        MainMenuUIHandler.uiToLoad = GameUI.InAppsUI;
        HOTween.Kill();
        Application.LoadLevel((int)GameScenes.MainMenuScene);
        if (Time.timeScale < 1)
        {
            Time.timeScale = 1;
        }
    }

    void WatchAdCallBack()
    {
        energyAd = true;
        if (AdmobAdListener.HasInterstitialAdLoaded())
        {
            AdmobAd.Instance().ShowInterstitialAd();
        }
    }

    void AdSeen()
    {
        // The pause screen may have been raised by OnApplicationPause when the app regained focus
        // after the interstitial, which also stopped time.
        if (NGUITools.GetActive(_pauseScreen))
        {
            NGUITools.SetActive(_pauseScreen, false);
            Time.timeScale = 1;
        }
        StartGame();
    }

    /// <summary>
    /// After a rewarded video at game end, the same totalRuns is added a second time, doubling the
    /// run reward, and the state is saved again. The button is then hidden.
    /// </summary>
    void AdVungleSeen()
    {
        MasterAudio.UnmuteEverything();

        if (gameEnded)
        {
            totalRunsLabel.text = "2x" + totalRuns;

            GameState.Instance.UpdateTotalScore(totalRuns);
            Singleton<GameDataHandler>.Instance.UpdateGameStateOnServer();

            NGUITools.SetActive(WatchAdButton.gameObject, false);
            DoubleYourRewardLabel.text = "Reward doubled!";
        }
        // When energyAd is set, one energy is granted up to a cap of 10, and the flag is cleared.
        if (energyAd)
        {
            Singleton<AnalyticsManager>.Instance.LogEvent("SinglePlayerWatchAdForEnergy");
            if (GameState.Instance.PlayerEnergy < 10)
            {
                GameState.Instance.PlayerEnergy++;
            }
            energyAd = false;
        }

    }

    /// <summary>
    /// Called on resume as well as on leaving the app. On resume during play it shows the pause
    /// screen and stops time, so the player returns to a paused game.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus && !gameEnded)
        {
            if (!NGUITools.GetActive(_pauseScreen))
            {
                NGUITools.SetActive(_pauseScreen, true);
            }
            Time.timeScale = 0;
        }
    }
}
