/*
 * Drives a four-tab bottom bar where the index selects the panel: 1 for gun upgrade, 2 for skill,
 * 3 for boss and 4 for the in-app store. ButtonUpdate activates exactly one panel for the chosen
 * index. It also swaps each button's visible image between selected and deselected and points the
 * button's target graphic at the visible image. Setting and the GetButton handlers store the index
 * and then call ButtonUpdate. The skill and store handlers refresh their content first. Only tabs
 * 1 and 2 also tell InGameUIManager to update its buttons. Enabling the bar always returns it to
 * tab 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBottom : MonoBehaviour {
    public Button btn_gunUpgrade;
    public Image img_gunUpgrade;
    public Image img_gunUpgradeDeselected;

    public Button btn_skillUpgrade;
    public Image img_skillUpgrade;
    public Image img_skillUpgradeDeselected;

    public Button btn_bossUpgrade;
    public Image img_boss;
    public Image img_bossDeselected;

    public Button btn_inappStore;
    public Image img_inappStore;
    public Image img_inappStoreDeselected;

    /// <summary>
    /// Selected tab, expected to be 1 to 4. Any other value matches no case in ButtonUpdate, which
    /// leaves the panels and images as they were.
    /// </summary>
    int i_bottomIndex;

    public GameObject goGunUpgrade;
    public GameObject goSkillUpgrade;
    public GameObject goBoss;
    public GameObject goInappStore;

    void OnEnable() {
        // Tab 1 is applied immediately and then again 0.1 s later through the delayed
        // ButtonUpdate, which repeats the same layout and the ButtonsUpdate call.
        Setting( 1 );
        i_bottomIndex = 1;
        Invoke( "ButtonUpdate", 0.1f );
    }

    /// <summary>
    /// Used from outside to pick a tab; SuperManager passes 1 when the UI manager loads. Unlike the
    /// click handlers, it does not refresh skill or store data first.
    /// </summary>
    public void Setting( int index ) {
        i_bottomIndex = index;
        ButtonUpdate();
    }

    void ButtonUpdate() {
        // Each case writes every panel, button and image, so the result depends only on the index
        // and not on the tab shown before.
        if ( i_bottomIndex == 1 ) {
            goGunUpgrade.SetActive( true );
            goSkillUpgrade.SetActive( false );
            goBoss.SetActive( false );
            goInappStore.SetActive( false );

            // Button colour transitions apply to targetGraphic, so it is pointed at whichever
            // image is currently shown rather than the hidden one.
            btn_gunUpgrade.targetGraphic = img_gunUpgrade;
            img_gunUpgrade.gameObject.SetActive( true );
            img_gunUpgradeDeselected.gameObject.SetActive( false );

            btn_skillUpgrade.targetGraphic = img_skillUpgradeDeselected;
            img_skillUpgrade.gameObject.SetActive( false );
            img_skillUpgradeDeselected.gameObject.SetActive( true );

            btn_bossUpgrade.targetGraphic = img_bossDeselected;
            img_boss.gameObject.SetActive( false );
            img_bossDeselected.gameObject.SetActive( true );

            btn_inappStore.targetGraphic = img_inappStoreDeselected;
            img_inappStore.gameObject.SetActive( false );
            img_inappStoreDeselected.gameObject.SetActive( true );

            // Only tabs 1 and 2 refresh the in-game buttons; the boss and store cases do not call
            // it.
            InGameUIManager.Instance.ButtonsUpdate();
        }
        if ( i_bottomIndex == 2 ) {
            goGunUpgrade.SetActive( false );
            goSkillUpgrade.SetActive( true );
            goBoss.SetActive( false );
            goInappStore.SetActive( false );

            btn_gunUpgrade.targetGraphic = img_gunUpgradeDeselected;
            img_gunUpgrade.gameObject.SetActive( false );
            img_gunUpgradeDeselected.gameObject.SetActive( true );

            btn_skillUpgrade.targetGraphic = img_skillUpgrade;
            img_skillUpgrade.gameObject.SetActive( true );
            img_skillUpgradeDeselected.gameObject.SetActive( false );

            btn_bossUpgrade.targetGraphic = img_bossDeselected;
            img_boss.gameObject.SetActive( false );
            img_bossDeselected.gameObject.SetActive( true );

            btn_inappStore.targetGraphic = img_inappStoreDeselected;
            img_inappStore.gameObject.SetActive( false );
            img_inappStoreDeselected.gameObject.SetActive( true );

            InGameUIManager.Instance.ButtonsUpdate();
        }
        if ( i_bottomIndex == 3 ) {
            goGunUpgrade.SetActive( false );
            goSkillUpgrade.SetActive( false );
            goBoss.SetActive( true );
            goInappStore.SetActive( false );

            btn_gunUpgrade.targetGraphic = img_gunUpgradeDeselected;
            img_gunUpgrade.gameObject.SetActive( false );
            img_gunUpgradeDeselected.gameObject.SetActive( true );

            btn_skillUpgrade.targetGraphic = img_skillUpgradeDeselected;
            img_skillUpgrade.gameObject.SetActive( false );
            img_skillUpgradeDeselected.gameObject.SetActive( true );

            btn_bossUpgrade.targetGraphic = img_boss;
            img_boss.gameObject.SetActive( true );
            img_bossDeselected.gameObject.SetActive( false );

            btn_inappStore.targetGraphic = img_inappStoreDeselected;
            img_inappStore.gameObject.SetActive( false );
            img_inappStoreDeselected.gameObject.SetActive( true );
        }

        // The store content is refreshed by GetButtonInappstore before it reaches here, not inside
        // this case.
        if ( i_bottomIndex == 4 ) {

            goGunUpgrade.SetActive( false );
            goSkillUpgrade.SetActive( false );
            goBoss.SetActive( false );
            goInappStore.SetActive( true );

            btn_gunUpgrade.targetGraphic = img_gunUpgradeDeselected;
            img_gunUpgrade.gameObject.SetActive( false );
            img_gunUpgradeDeselected.gameObject.SetActive( true );

            btn_skillUpgrade.targetGraphic = img_skillUpgradeDeselected;
            img_skillUpgrade.gameObject.SetActive( false );
            img_skillUpgradeDeselected.gameObject.SetActive( true );

            btn_bossUpgrade.targetGraphic = img_bossDeselected;
            img_boss.gameObject.SetActive( false );
            img_bossDeselected.gameObject.SetActive( true );

            btn_inappStore.targetGraphic = img_inappStore;
            img_inappStore.gameObject.SetActive( true );
            img_inappStoreDeselected.gameObject.SetActive( false );
        }
    }

    #region GetButtons
    public void GetButtonGunUpgrade() {
        i_bottomIndex = 1;

        ButtonUpdate();
    }

    public void GetButtonSkillUpgrade() {
        // Refreshing before the switch means the skill panel already holds current values when it
        // is activated.
        SkillManager.Instance.SkillRefresh();
        i_bottomIndex = 2;

        ButtonUpdate();
    }

    public void GetButtonBossUpgrade() {
        i_bottomIndex = 3;

        ButtonUpdate();
    }

    public void GetButtonInappstore() {
        // The store is refreshed before tab 4 is shown; calling Setting(4) directly skips this
        // refresh.
        StoreUI.Instance.StoreRefresh();
        i_bottomIndex = 4;

        ButtonUpdate();
    }
    #endregion
}
