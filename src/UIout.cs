/*
 * Handles an exit confirmation popup that fades and scales in and out. Init hides the fade, popup,
 * loading and reset-store objects and zeroes the fade alpha and popup scale. It runs on enable and
 * after the close animation finishes. Confirming exit hides the tap-fire objects and sets and
 * saves the out-store flag before resetting the data. It then refreshes the coin and jam displays
 * and shows a loading popup. The reset store opens half a second later, and an interstitial is
 * requested unless no-ads mode is on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIout : MonoBehaviour {
    public Image imgFade;
    public RectTransform rtPopup;
    public GameObject goBottomGroup;
    public GameObject goPopupResetStore;
    public GameObject goLoadingPopup;

    void OnEnable() {
        Init();
    }

    void Init() {
        if ( imgFade.gameObject.activeSelf == true ) {
            imgFade.gameObject.SetActive( false );
        }
        // A zero-duration fade sets alpha to 0 at once, so the next open fades in from
        // transparent.
        imgFade.DOFade( 0, 0 );

        if ( rtPopup.gameObject.activeSelf == true ) {
            rtPopup.gameObject.SetActive( false );
        }
        rtPopup.localScale = Vector2.zero;

        goLoadingPopup.SetActive( false );
        goPopupResetStore.SetActive( false );
    }

    public void GetBtnGoOutPopupOpen() {
        imgFade.gameObject.SetActive( true );

        imgFade.DOFade( 0.75f, 0.5f );

        rtPopup.gameObject.SetActive( true );
        rtPopup.localScale = Vector2.zero;

        rtPopup.DOScale( Vector2.one, 0.5f );
    }

    public void GetBtnClose() {
        imgFade.DOFade( 0, 0.5f );

        // Init runs only when the scale tween completes, so the popup stays visible while it
        // shrinks.
        rtPopup.DOScale( 0, 0.5f ).OnComplete( Init );
    }

    public void GetBtnOutEXIT() {
        InGameUIManager.Instance.goTapFireEnemy.SetActive( false );
        InGameUIManager.Instance.goTapFireBoss.SetActive( false );
        // The flag is set and saved before DataRESETByOutStore runs.
        GameDataManager.Instance.isOutStoreNow = true;
        GameDataManager.Instance.DataSaveOutstore();
        GameDataManager.Instance.DataRESETByOutStore();

        goBottomGroup.SetActive( false );
        imgFade.gameObject.SetActive( false );
        rtPopup.gameObject.SetActive( false );

        // Displays are refreshed after the reset, so they show the reset coin and jam values.
        InGameUIManager.Instance.CoinUpdatedCuzUsed();
        InGameUIManager.Instance.JamUpdatedCuzUsed();

        goLoadingPopup.SetActive( true );
        // The loading popup stays up for 0.5 s; StoreOpen then shows the reset store, refreshes it
        // and hides the loading popup.
        Invoke( "StoreOpen", 0.5f );

        if ( AdsMode.Instance.isNoadsMode == false ) {
            AdmobTest.Instance.ShowInterstitialAd();
        }
    }

    void StoreOpen() {
        goPopupResetStore.SetActive( true );
        StoreUI.Instance.StoreRefresh();
        goLoadingPopup.SetActive( false );
    }
}
