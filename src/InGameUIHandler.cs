/*
 * Drives the multiplayer match's panels. It shows or hides the toss panel, writes the players'
 * names and the coin result into its labels, switches between the batting and bowling panels, and
 * resets the bowling hint before each ball. It keeps no state of its own: callers choose the order
 * of calls, and each method writes straight to its serialized widgets, which must be set before
 * any call.
 */
using UnityEngine;

//Controls the multiplayer toss, batting and bowling panels
public class InGameUIHandler : MonoBehaviour
{
    #region PUBLIC FIELDS

    public GameObject TossPanel;

    public UILabel PlayersName;

    public UILabel TossResult;

    public GameObject BattingPanel;

    public GameObject BowlingPanel;

    public UILabel BowlingHint;

    #endregion

    #region PUBLIC METHODS

    public void ShowTossPanel(bool show)
    {
        NGUITools.SetActive(TossPanel, show);
    }

    public void TossCoin()
    {
        TossResult.text = "Tossing the coin...";
    }

    public void CoinTossed(bool isBatting)
    {
        TossResult.text = isBatting ? "You bat first!" : "You bowl first!";
    }

    public void SetPlayersName(string playersName)
    {
        PlayersName.text = playersName;
    }

    public void SetUIForBatting()
    {
        // The other panel is turned off first, so after either switch only one of the two is on.
        NGUITools.SetActive(BowlingPanel, false);
        NGUITools.SetActive(BattingPanel, true);
    }

    public void SetUIForBowling()
    {
        NGUITools.SetActive(BattingPanel, false);
        NGUITools.SetActive(BowlingPanel, true);
    }

    public void HideBattingBowlingUI()
    {
        NGUITools.SetActive(BattingPanel, false);
        NGUITools.SetActive(BowlingPanel, false);
    }

    /// <summary>
    /// Before each ball the bowler picks a ball type and a speed again.
    /// </summary>
    public void ResetForBowling()
    {
        BowlingHint.text = "Pick a ball type and speed";
    }

    #endregion
}
