// Stand-ins for the ad networks (AdmobAd, VungleAd), the rating prompt (UniRate) and Facebook sharing
// (FacebookSNS). Ads are always available and end at once; each outcome is reported through events.
using UnityEngine;

public class AdmobAd
{
    public delegate void AdDelegate();

    private static readonly AdmobAd _instance = new AdmobAd();
    private bool _loaded;

    public event AdDelegate InterstitialLoaded;
    public event AdDelegate InterstitialClosed;

    public static AdmobAd Instance()
    {
        return _instance;
    }

    public void LoadInterstitialAd(bool isTesting)
    {
        _loaded = true;
        if (InterstitialLoaded != null)
        {
            InterstitialLoaded();
        }
    }

    /// <summary>Shows the loaded interstitial, which the player closes at once.</summary>
    public void ShowInterstitialAd()
    {
        if (!_loaded)
        {
            return;
        }
        _loaded = false;
        Debug.Log("AdmobAd: interstitial shown");
        if (InterstitialClosed != null)
        {
            InterstitialClosed();
        }
    }
}

public class VungleAd
{
    public delegate void AdFinishedDelegate(bool watchedToEnd);

    private static readonly VungleAd _instance = new VungleAd();

    public event AdFinishedDelegate AdFinished;

    public static VungleAd Instance()
    {
        return _instance;
    }

    public bool IsAdCached()
    {
        return true;
    }

    /// <summary>Plays the cached ad to its end.</summary>
    public void PlayAd()
    {
        Debug.Log("VungleAd: ad played");
        if (AdFinished != null)
        {
            AdFinished(true);
        }
    }
}

public class UniRate
{
    public static readonly UniRate Instance = new UniRate();

    public void RateIfNetworkAvailable()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Application.OpenURL("market://details?id=com.example.sportsgame");
        }
    }
}

public class FacebookSNS
{
    private static readonly FacebookSNS _instance = new FacebookSNS();

    public static FacebookSNS Instance()
    {
        return _instance;
    }

    /// <summary>Prints the story it would post.</summary>
    public void PostStoryWithFeedDialog(string to, string name, string caption, string description, string link, string picture, string source)
    {
        Debug.Log("FacebookSNS: " + name + " | " + caption + " | " + description + " | " + link);
    }
}
