/*
 * Runs a one-time first-play tutorial in two phases. On enable, everything is hidden. If the saved
 * tutorial flag is already set, the object destroys itself. Otherwise a hand icon blinks for a few
 * seconds. Once the blinking ends and the player's coins cover the gun upgrade price, Update
 * schedules an overlay that darkens the screen and pulses an upgrade button. The overlay stays
 * until the gun level rises, and then the tutorial saves its completion flag. The two booleans
 * keep the phases in order and stop the second phase from being scheduled twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tutorial : MonoBehaviour {
    public Image img_Handle0;
    public Image img_Handle1;
    public GameObject rtTxtTap;
    bool isHandeFinished;
    /// <summary>
    /// Set when the upgrade phase is scheduled, so Update schedules it at most once per enable.
    /// </summary>
    bool isUpgradeOnce;
    public RectTransform btn_UpgradePos;
    public Image imgBlackFade;
    public RectTransform btn_Upgrade;
    public Text upgrade;
    public Text txtUpgeadePrice;


    void OnEnable() {
        Init();
    }

    void Init() {
        img_Handle0.gameObject.SetActive( false );
        img_Handle1.gameObject.SetActive( false );
        rtTxtTap.gameObject.SetActive( false );
        upgrade.gameObject.SetActive( false );
        isHandeFinished = false;
        isUpgradeOnce = false;
        imgBlackFade.gameObject.SetActive( false );
        btn_Upgrade.gameObject.SetActive( false );


        // Destroying the object for players who finished the tutorial also stops Update from
        // checking coins.
        if ( GameDataManager.Instance.isTutorialOnce == false ) {
            StartCoroutine( HandleOnOff() );
        } else {
            Destroy( this.gameObject );
        }
    }


    IEnumerator HandleOnOff() {
        // The hands swap each time the accumulated frame time exceeds 0.3 s. The loop ends on the
        // ninth swap, when i_count reaches 9 and passes 8, which takes a little over 9 × 0.3 = 2.7
        // s.
        float duration = 0.3f;
        float total = 0;

        int i_count = 0;
        img_Handle0.gameObject.SetActive( true );
        rtTxtTap.gameObject.SetActive( true );
        while ( true ) {

            total += Time.deltaTime;
            if ( total > duration ) {
                if ( img_Handle0.gameObject.activeSelf == true ) {
                    img_Handle0.gameObject.SetActive( false );
                    img_Handle1.gameObject.SetActive( true );
                } else {
                    img_Handle0.gameObject.SetActive( true );
                    img_Handle1.gameObject.SetActive( false );
                }
                // Resetting to zero drops the frame-time overshoot, so every interval lasts at
                // least 0.3 s plus part of a frame.
                total = 0;
                i_count++;

                if ( i_count > 8 ) {
                    isHandeFinished = true;
                    rtTxtTap.SetActive( false );
                    img_Handle0.gameObject.SetActive( false );
                    img_Handle1.gameObject.SetActive( false );
                    yield break;
                }

            }
            yield return null;
        }
    }

    private void Update() {
        // All three must hold: the upgrade is affordable, the hand phase has ended, and the
        // upgrade phase has not yet been scheduled.
        if ( GameDataManager.Instance.big_coin >= GunManager.Instance.i_gunUpgradePrice
            && isUpgradeOnce == false
            && isHandeFinished ) {

            isUpgradeOnce = true;
            // Invoke looks the method up by its string name after 0.2 s, so renaming
            // CorCallUpgradeTutor requires changing this string as well.
            Invoke( "CorCallUpgradeTutor", 0.2f );
        }
    }

    void CorCallUpgradeTutor() {
        StartCoroutine( UpgradeTutorial() );
    }

    IEnumerator UpgradeTutorial() {
        imgBlackFade.gameObject.SetActive( true );
        // Alpha is reset to zero first, so the overlay fades in from fully transparent to 0.8 over
        // 0.3 s.
        imgBlackFade.color = new Color( 0, 0, 0, 0 );
        imgBlackFade.DOFade( 0.8f, 0.3f );

        btn_Upgrade.gameObject.SetActive( true );
        btn_Upgrade.position = btn_UpgradePos.position;
        upgrade.gameObject.SetActive( true );

        // The level is captured once; the loop below ends on the first frame the current level is
        // higher, whatever caused the upgrade.
        int nowLv = GameDataManager.Instance.i_playerGunLevel;
        txtUpgeadePrice.text = BigIn.Tostringbig( GunManager.Instance.i_gunUpgradePrice );

        // Loops -1 repeats the pulse indefinitely, and only the DOKill call when the tutorial ends
        // stops it.
        btn_Upgrade.DOPunchScale( Vector3.one * 0.05f, 0.7f, 10, 1 ).SetLoops( -1, LoopType.Yoyo );

        while ( true ) {
            if ( nowLv < GameDataManager.Instance.i_playerGunLevel ) {
                imgBlackFade.gameObject.SetActive( false );
                btn_Upgrade.DOKill();
                btn_Upgrade.gameObject.SetActive( false );
                upgrade.gameObject.SetActive( false );
                // Persisting the flag makes Init destroy the tutorial on every later enable.
                GameDataManager.Instance.isTutorialOnce = true;
                GameDataManager.Instance.DataSaveOnce();
                yield break;
            }
            yield return null;
        }
    }
}
