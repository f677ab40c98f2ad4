// Stand-in for the ad plug-ins (UM_AdManager, GoogleMobileAd, GADBannerSize, UnityEngine.Advertisements,
// UnionAssets.FLE). There is no ad network here: an interstitial request reports a load failure
// through OnInterstitialLoadFail, and a banner is made but never gets an ad to put on screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { Banner, SMART_BANNER }

public static class UM_AdManager
{
    /// <summary>The error code of a request that no ad network answered.</summary>
    public const int NoNetwork = 2;

    static readonly HashSet<int> banners = new HashSet<int>();
    static int lastBanner;

    public static event Action OnInterstitialLoaded;
    public static event Action<int> OnInterstitialLoadFail;
    public static event Action OnInterstitialClosed;

    public static void Init() => Debug.Log("Ads: no ad network here");

    public static void ResetActions()
    {
        OnInterstitialLoaded = null;
        OnInterstitialLoadFail = null;
        OnInterstitialClosed = null;
    }

    public static void StartInterstitialAd()
    {
        Debug.Log("Ads: interstitial requested");
        OnInterstitialLoadFail?.Invoke(NoNetwork);
    }

    public static int CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        banners.Add(++lastBanner);
        Debug.Log("Ads: banner " + lastBanner + " made (" + size + ", " + anchor + ")");
        return lastBanner;
    }

    public static void ShowBanner(int id) => Debug.Log(banners.Contains(id) ? "Ads: banner " + id + " has no ad to show" : "Ads: no banner " + id);

    public static void HideBanner(int id) => Debug.Log(banners.Contains(id) ? "Ads: banner " + id + " hidden" : "Ads: no banner " + id);

    public static bool IsBannerOnScreen(int id) => false;
}

public sealed class GoogleMobileAdBanner
{
    internal GoogleMobileAdBanner(int id) { this.id = id; }
    internal readonly int id;
}

public static class GoogleMobileAd
{
    public static void StartInterstitialAd() => UM_AdManager.StartInterstitialAd();

    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) =>
        new GoogleMobileAdBanner(UM_AdManager.CreateAdBanner(anchor, size));
}

namespace UnityEngine.Advertisements
{
    internal static class Namespace { }
}

namespace UnionAssets.FLE
{
    internal static class Namespace { }
}
