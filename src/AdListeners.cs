/*
 * Turns each ad plug-in's finish callback into a game-level AdSeenEvent. Each listener subscribes
 * to its plug-in singleton in OnEnable and unsubscribes in OnDisable, so events come only while
 * its object is active. The AdMob listener also keeps a static flag, set when an interstitial
 * loads and cleared when it closes, which HasInterstitialAdLoaded reports.
 */
using UnityEngine;

//Raises AdSeenEvent when an AdMob interstitial closes
public class AdmobAdListener : MonoBehaviour
{
    public delegate void AdSeenDelegate();
    public event AdSeenDelegate AdSeenEvent;

    private static bool _interstitialLoaded;

    public static bool HasInterstitialAdLoaded()
    {
        return _interstitialLoaded;
    }

    void OnEnable()
    {
        AdmobAd.Instance().InterstitialLoaded += InterstitialLoaded;
        AdmobAd.Instance().InterstitialClosed += InterstitialClosed;
    }

    void OnDisable()
    {
        AdmobAd.Instance().InterstitialLoaded -= InterstitialLoaded;
        AdmobAd.Instance().InterstitialClosed -= InterstitialClosed;
    }

    void InterstitialLoaded()
    {
        _interstitialLoaded = true;
    }

    void InterstitialClosed()
    {
        _interstitialLoaded = false;
        if (AdSeenEvent != null)
        {
            AdSeenEvent();
        }
    }
}

//Raises AdSeenEvent when a Vungle ad was watched to the end
public class VungleAdListener : MonoBehaviour
{
    public delegate void AdSeenDelegate();
    public event AdSeenDelegate AdSeenEvent;

    void OnEnable()
    {
        VungleAd.Instance().AdFinished += AdFinished;
    }

    void OnDisable()
    {
        VungleAd.Instance().AdFinished -= AdFinished;
    }

    void AdFinished(bool watchedToEnd)
    {
        // A Vungle ad closed early raises nothing.
        if (watchedToEnd && AdSeenEvent != null)
        {
            AdSeenEvent();
        }
    }
}
