/*
 * Shows three independent NGUI popups: a loading popup that carries only a message, and a
 * one-button and a two-button popup whose labels and callbacks come from the key/value pairs
 * passed to ShowPopup. Callbacks stay in fields until the UI calls OnOneButton, OnFirstButton or
 * OnSecondButton. Each of those goes through RunButton, which hides the popup and then invokes the
 * stored callback. Showing one button popup hides the other, but the loading popup is left alone
 * and must be closed with HideLoadingPopup.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PopupConstants
{
    public enum PopupType
    {
        LoadingPopup,
        OneButton,
        TwoButton
    }
}

//Shows the loading, one-button and two-button popups; lives in the main menu and is kept across level loads
public class PopupManager : MonoBehaviour
{
    #region PUBLIC FIELDS

    public GameObject LoadingPopup;
    public UILabel LoadingMessage;

    public GameObject OneButtonPopup;
    public UILabel OneButtonMessage;
    public UILabel OneButtonLabel;

    public GameObject TwoButtonPopup;
    public UILabel TwoButtonMessage;
    public UILabel FirstButtonLabel;
    public UILabel SecondButtonLabel;

    #endregion

    #region PRIVATE FIELDS

    private EventDelegate.Callback _oneButtonCallback;
    private EventDelegate.Callback _firstButtonCallback;
    private EventDelegate.Callback _secondButtonCallback;

    #endregion

    #region MONOBEHAVIOUR METHODS

    void Awake()
    {
        // The main menu brings a new manager each time it loads; the first one stays.
        if (FindObjectOfType<PopupManager>() != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// Each button is a label (Key) and a callback (Value). OneButton reads buttons[0] and
    /// TwoButton reads buttons[0] and [1], so fewer pairs throw IndexOutOfRangeException.
    /// LoadingPopup ignores buttons entirely.
    /// </summary>
    public void ShowPopup(PopupConstants.PopupType type, string message, params KeyValuePair<string, EventDelegate.Callback>[] buttons)
    {
        switch (type)
        {
            case PopupConstants.PopupType.LoadingPopup:
                LoadingMessage.text = message;
                NGUITools.SetActive(LoadingPopup, true);
                break;

            case PopupConstants.PopupType.OneButton:
                NGUITools.SetActive(TwoButtonPopup, false);
                OneButtonMessage.text = message;
                OneButtonLabel.text = buttons[0].Key;
                // The callback replaces any earlier one, so only the most recent showing's
                // callback runs.
                _oneButtonCallback = buttons[0].Value;
                NGUITools.SetActive(OneButtonPopup, true);
                break;

            case PopupConstants.PopupType.TwoButton:
                NGUITools.SetActive(OneButtonPopup, false);
                TwoButtonMessage.text = message;
                FirstButtonLabel.text = buttons[0].Key;
                SecondButtonLabel.text = buttons[1].Key;
                _firstButtonCallback = buttons[0].Value;
                _secondButtonCallback = buttons[1].Value;
                NGUITools.SetActive(TwoButtonPopup, true);
                break;
        }
    }

    public bool IsShowingButtonPopup()
    {
        return NGUITools.GetActive(OneButtonPopup) || NGUITools.GetActive(TwoButtonPopup);
    }

    public void HideLoadingPopup()
    {
        NGUITools.SetActive(LoadingPopup, false);
    }

    public void HideButtonPopup()
    {
        NGUITools.SetActive(OneButtonPopup, false);
        NGUITools.SetActive(TwoButtonPopup, false);
    }

    #endregion

    #region UI BUTTON ACTIONS

    public void OnOneButton()
    {
        RunButton(OneButtonPopup, _oneButtonCallback);
    }

    public void OnFirstButton()
    {
        RunButton(TwoButtonPopup, _firstButtonCallback);
    }

    public void OnSecondButton()
    {
        RunButton(TwoButtonPopup, _secondButtonCallback);
    }

    #endregion

    /// <summary>
    /// A tap closes its popup, then runs that button's callback.
    /// </summary>
    private void RunButton(GameObject popup, EventDelegate.Callback callback)
    {
        // A tap on a popup that is already hidden does nothing, so each showing runs its callback
        // at most once.
        if (!NGUITools.GetActive(popup))
        {
            return;
        }
        // Hiding comes first so that a callback which opens this same popup again is not closed
        // straight afterwards.
        NGUITools.SetActive(popup, false);
        // A null callback throws here, after the popup is already closed.
        callback();
    }
}
