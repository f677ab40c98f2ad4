/*
 * Wraps UM_AdManager for interstitial ads and a bottom banner, and connects the game service at
 * startup. Awake publishes the instance and keeps it across scene loads. Start registers the
 * interstitial event handlers and then initializes the ad manager. Each interstitial request
 * registers those handlers again, because they unsubscribe themselves once a load succeeds or
 * fails. Both ad paths return early in no-ads mode, and the stored banner id lets later show and
 * hide calls reach the created banner.
 */
using UnityEngine;
using SA.Common.Pattern;

public class AdsManager : MonoBehaviour 
{
    public static AdsManager Instance { get; private set; }

    private bool isLoadInt;

    /// <summary>
    /// Stays -1 until CreateBanner stores the id that the ad manager returns.
    /// </summary>
    private int bannerID = -1;


    void Awake()
    {
        Instance = this;
        Singleton<UM_GameServiceManager>.Instance.Connect();
        DontDestroyOnLoad(this.gameObject);
    }
    void Start()
    {
        InitializeActions();
        UM_AdManager.Init();
    }

    void InitializeActions()
    {
        UM_AdManager.ResetActions();
        UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded; 
        UM_AdManager.OnInterstitialLoadFail += HandleOnInterstitialLoadFail; 
        UM_AdManager.OnInterstitialClosed += HandleOnInterstitialClosed;
    }

    void HandleOnInterstitialClosed()
    {
        Debug.Log("Interstitial Ad was closed");
        UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
    }

    void HandleOnInterstitialLoadFail(int errorCode)
    {
        Debug.Log("Interstitial is failed to load. Error Code: " + errorCode);

        UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded; 
        UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail; 
        UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
    }

    /// <summary>
    /// On success only the two load handlers are removed; the closed handler stays subscribed until
    /// the ad is closed.
    /// </summary>
    void HandleOnInterstitialLoaded()
    {
        Debug.Log("Interstitial ad content ready");

        UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded; 
        UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail; 

    }

    public void CreateBanner()
    {
        if(AdsMode.Instance.isNoadsMode){
            return;
        }
        bannerID = UM_AdManager.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
        UM_AdManager.ShowBanner(bannerID);

        StartCoroutine(CheckBannerUpdate());
    }

    public void ShowBanner()
    {
        UM_AdManager.ShowBanner(bannerID);
    }

    public void HideBanner()
    {
        UM_AdManager.HideBanner(bannerID);
    }

    /// <summary>
    /// Polls every 0.02 s with one reused wait object and ends as soon as the banner reports being
    /// on screen.
    /// </summary>
    System.Collections.IEnumerator CheckBannerUpdate()
    {
        var waitSec = new WaitForSeconds(0.02f);
        while (true)
        {
            yield return waitSec;
            if (UM_AdManager.IsBannerOnScreen(bannerID))
            {
                yield break;
            }
        }
    }

    public void ShowInterstitialAd()
    {
        if(AdsMode.Instance.isNoadsMode){
            return;
        }
        InitializeActions();
        UM_AdManager.StartInterstitialAd();
    }

}
