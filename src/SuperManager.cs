/*
 * Reinitializes the game's manager objects in a fixed order each time this component is enabled.
 * Game data loads first and bumps the saved login count. ETCLoad then switches on ads mode,
 * in-app, boss, sound, pause, ads and social objects. After that a chain runs from skill to gun to
 * enemy to UI, where each loader calls the next only when its own reference is set, so a missing
 * object logs and stops the remaining steps. Analytics tracking starts only when the chain reaches
 * the UI manager.
 */
using UnityEngine;

public class SuperManager : MonoBehaviour {
    public GameObject goGameDataManger;
    public GameObject goUIManager;
    public GameObject goGunManager;
    public GameObject goEnemyManager;
    public GameObject goSkillManager;
    public GameObject goInappManager;
    public GameObject goBossManager;
    public GameObject goSoundManager;
    public UIBottom uiBottom;
    public GameObject goPause;
    public GameObject goUnityAds;
    public GameObject goSocialManager;
    public GameObject goAdsMode;

    void OnEnable() {
        GameDataManagerLoad();
    }

    bool GameDataManagerLoad() {
        if ( goGameDataManger != null ) {
            // Turning an already active object off before turning it on makes Unity run its
            // OnEnable again, so the manager reinitializes on every call.
            if ( goGameDataManger.activeSelf == true ) {
                goGameDataManger.SetActive( false );
            }
            goGameDataManger.SetActive( true );

            // Incremented and saved once per enable of this component, after the data manager
            // object has been reactivated.
            GameDataManager.Instance.i_login_count++;
            GameDataManager.Instance.DataSaveLoginCount();

            // ETCLoad runs before the skill chain, so the ads mode, in-app, boss, sound, pause,
            // ads and social objects are already active when the skill, gun, enemy and UI managers
            // are enabled.
            ETCLoad();

            // Skill loads gun, gun loads enemy and enemy loads UI. A null reference at any link
            // logs a message and skips every later link, and callers ignore the boolean results.
            SkillManagerLoad();
            return true;
        }
        Debug.Log( "GameDataManager is NULL!" );
        return false;
    }

    bool SkillManagerLoad() {
        if ( goSkillManager != null ) {
            if ( goSkillManager.activeSelf == true ) {
                goSkillManager.SetActive( false );
            }
            goSkillManager.SetActive( true );

            GunManagerLoad();

            return true;
        }
        Debug.Log( "SKillManager is NULL!" );
        return false;
    }

    bool GunManagerLoad() {
        if ( goGunManager != null ) {
            if ( goGunManager.activeSelf == true ) {
                goGunManager.SetActive( false );
            }
            goGunManager.SetActive( true );

            EnemyManagerLoad();

            return true;
        }
        Debug.Log( "GunManager is NULL!" );
        return false;
    }

    bool EnemyManagerLoad() {
        if ( goEnemyManager != null ) {
            if ( goEnemyManager.activeSelf == true ) {
                goEnemyManager.SetActive( false );
            }
            goEnemyManager.SetActive( true );

            UIManagerLoad();

            return true;
        }
        Debug.Log( "EnemyManger is NULL!" );
        return false;
    }

    bool BossManagerLoad() {
        if ( goBossManager != null ) {
            if ( goBossManager.activeSelf == true ) {
                goBossManager.SetActive( false );
            }
            goBossManager.SetActive( true );

            return true;
        }
        return false;
    }

    void ETCLoad() {

        // These objects are only switched on, without the off/on toggle, so one that is already
        // active does not rerun its OnEnable.
        goAdsMode.SetActive( true );
        InappManagerLoad();

        BossManagerLoad();

        goSoundManager.SetActive( true );
        goPause.SetActive( true );
        goUnityAds.SetActive( true );

        goSocialManager.SetActive( true );
    }

    bool InappManagerLoad() {
        if ( goInappManager != null ) {
            if ( goInappManager.activeSelf == true ) {
                goInappManager.SetActive( false );
            }
            goInappManager.SetActive( true );

            return true;
        }
        return false;
    }

    bool UIManagerLoad() {
        if ( goUIManager != null ) {
            if ( goUIManager.activeSelf == true ) {
                goUIManager.SetActive( false );
            }
            goUIManager.SetActive( true );

            // Selects tab 1 on the bottom bar. UIBottom's own OnEnable does the same when it is
            // activated here.
            uiBottom.gameObject.SetActive( true );
            uiBottom.Setting( 1 );


            SA.Analytics.Google.Manager.StartTracking();

            return true;
        }
        Debug.Log( "UIManager is NULL!" );
        return false;
    }
}
