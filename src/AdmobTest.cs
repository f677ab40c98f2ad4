/*
 * Keeps one persistent ad component alive across scenes and routes banner and interstitial
 * requests to UM_AdManager. Awake publishes the instance and connects the game service manager.
 * Start attaches the interstitial handlers and then initializes the ad manager. Each handler
 * detaches itself after it fires: a successful load drops the load and fail handlers but keeps the
 * close handler, while a failure drops all three. ShowInterstitialAd therefore reattaches them
 * before every request and does nothing in no-ads mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;
using SA.Common.Pattern;

public class AdmobTest : MonoBehaviour {

    public static AdmobTest Instance { get; private set; }
    private int bannerID = -1;
    bool isLoadInt;

    void Awake() {
        Instance = this;
        Singleton<UM_GameServiceManager>.Instance.Connect();
        // Keeps this object, and with it Instance, alive across scene loads, so later scenes reach
        // the same ad component.
        DontDestroyOnLoad( this.gameObject );
    }

    void Start() {

        // Handlers are attached before Init runs, so any interstitial event raised after
        // initialization already has listeners.
        InitializeActions();
        UM_AdManager.Init();
    }

    void InitializeActions() {
        UM_AdManager.ResetActions();

        UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded;
        UM_AdManager.OnInterstitialLoadFail += HandleOnInterstitialLoadFail;
        UM_AdManager.OnInterstitialClosed += HandleOnInterstitialClosed;
    }

    void HandleOnInterstitialClosed() {
        Debug.Log( "Interstitial Ad was closed" );
        // After a successful load only this handler is still attached; removing it leaves no
        // interstitial handlers until the next InitializeActions.
        UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
    }

    void HandleOnInterstitialLoadFail( int errorCode ) {
        Debug.Log( "Interstitial is failed to load. Error Code: " + errorCode );
        // Failure also removes the close handler, which a successful load would have left in
        // place.
        UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
        UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
        UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
    }

    void HandleOnInterstitialLoaded() {
        Debug.Log( "Interstitial ad content ready" );
        UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
        UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
    }

    #region Banner
    public void ShowBanner() {
        UM_AdManager.ShowBanner( bannerID );
    }

    public void HideBanner() {
        UM_AdManager.HideBanner( bannerID );
    }

    IEnumerator CheckBannerUpdate() {
        WaitForSeconds waitSec = new WaitForSeconds( 0.02f );

        while ( true ) {
            yield return waitSec;

            if ( UM_AdManager.IsBannerOnScreen( bannerID ) ) {
                yield break;
            }
        }
    }
    #endregion

    #region Interstitial
    public void ShowInterstitialAd() {
        if(AdsMode.Instance.isNoadsMode == true) {
            return;
        }
        // Reattached on every request because each handler unsubscribes itself once it has fired.
        InitializeActions();
        UM_AdManager.StartInterstitialAd();
    }
    #endregion

    public void InterAd() {
        GoogleMobileAd.StartInterstitialAd();
    }

    public void Banner() {
        GoogleMobileAdBanner ad = GoogleMobileAd.CreateAdBanner( TextAnchor.LowerCenter, GADBannerSize.Banner );
    }
}
