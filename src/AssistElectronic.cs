/*
 * Runs an automatic electric attack that, once bought, hits enemies on a fixed timer, and drives
 * the shop panel used to buy and level it. OnEnable derives a base damage from the equipped gun,
 * then computes damage and upgrade price from the saved level, and that step refreshes the panel.
 * ButtonUpdate also shortens the firing interval when the assistant speed skill is levelled, so
 * the timer depends on it having run. Update accumulates frame time and calls ShootAction, which
 * plays the effect and applies damage through EnemyManager 0.2 seconds later. Buying or upgrading
 * spends coins, saves, increments the shared level in GameDataManager and recomputes everything.
 */
using DG.Tweening;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

public class AssistElectronic : MonoBehaviour {

    public Button btn_assistElectronic;
    public Button btn_buy;
    public Text text_buy;
    public Text text_buyPrice;
    public Image img_buyCoinIcon;
    public Text text_lv;
    public Text text_price;
    public Text text_atkValue;
    public Image img_coin;
    public Text text_skillDMG;

    public ParticleSystem ptcl_Electronic;
    public GameObject goAssistElectronic;

    /// <summary>
    /// Damage dealt per shot and shown on the panel: level squared plus the gun-based value, plus
    /// any leadership bonus.
    /// </summary>
    private float f_ElectronicDmg;
    /// <summary>
    /// Coin cost of the next level, computed for the current level before a purchase increments it.
    /// </summary>
    private long l_lvUpPrice;

    /// <summary>
    /// Seconds accumulated since the last shot; reset to zero when a shot fires.
    /// </summary>
    private float total;
    /// <summary>
    /// Seconds between shots; 4.5 by default, reduced in ButtonUpdate by 0.1 per assistant speed
    /// skill level.
    /// </summary>
    private float duration;
    public Text text_duration;
    public Text text_skillAssistantSpeed;
    /// <summary>
    /// Damage floor taken from the equipped gun, already scaled by 4000.
    /// </summary>
    private float basicAtkValue;

    public RectTransform rtBulletImg, rtGunImg;

    void OnEnable() {
        BasicDmgSetting();
        // Default interval; ButtonUpdate, reached through the next call, overwrites it when the
        // assistant speed skill is levelled.
        duration = 4.5f;
        AssistElectronicDmgPriceSetting();
        OnOffSetting();
        // Computed after the interval is final, so the first shot fires about 0.1 s after enabling
        // instead of after a full interval. With no speed skill, total starts at 4.4 and the first
        // shot comes once 0.1 s of frames have passed.
        total = duration - 0.1f;
        // Level 0 means not yet bought, so the assistant and its effect stay hidden; otherwise
        // this re-enables the effect that OnOffSetting just turned off.
        if(GameDataManager.Instance.i_assistElectronicLevel == 0) {
            goAssistElectronic.SetActive(false);
            ptcl_Electronic.gameObject.SetActive(false);
        } else {
            goAssistElectronic.SetActive(true);
            ptcl_Electronic.gameObject.SetActive(true);
        }
    }

    void OnOffSetting() {
        ptcl_Electronic.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps the equipped gun index 0 to 8 to a base value and scales it by 4000; for example, index
    /// 2 gives 100 * 4000 = 400000. Indexes 6 and 7 share the same value.
    /// </summary>
    void BasicDmgSetting() {
        if (GameDataManager.Instance.i_gun_equiped_index == 0) {
            basicAtkValue = 2;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 1) {
            basicAtkValue = 40;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 2) {
            basicAtkValue = 100;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 3) {
            basicAtkValue = 200;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 4) {
            basicAtkValue = 500;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 5) {
            basicAtkValue = 1000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 6) {
            basicAtkValue = 2000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 7) {
            basicAtkValue = 2000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 8) {
            basicAtkValue = 10000;
        }
        basicAtkValue *= 4000;
    }

    void AssistElectronicDmgPriceSetting() {
        // Damage grows with the square of the level on top of the gun base: level 3 with gun index
        // 0 gives 9 + 8000 = 8009.
        f_ElectronicDmg = GameDataManager.Instance.i_assistElectronicLevel * GameDataManager.Instance.i_assistElectronicLevel + basicAtkValue;
        // Upgrade price: level 3 gives 3 * 3 * 170 + 100000 = 101530 coins.
        l_lvUpPrice = GameDataManager.Instance.i_assistElectronicLevel * GameDataManager.Instance.i_assistElectronicLevel * 170 + 100000;
        if (GameDataManager.Instance.i_skillLeadershipLv >= 1) {
            // The leadership bonus is computed from the unbuffed damage and added on top.
            f_ElectronicDmg += SkillManager.Instance.SkillLeaderShip(f_ElectronicDmg);
        }
        // Refreshes the panel so it shows the values just computed.
        ButtonUpdate();
    }

    /// <summary>
    /// Switches the panel between the buy state at level 0 and the upgrade state afterwards. It
    /// greys out whichever button the current coin balance cannot pay for, and also sets the firing
    /// interval from the speed skill level.
    /// </summary>
    public void ButtonUpdate() {
        if (GameDataManager.Instance.i_assistElectronicLevel == 0) {
            text_lv.text = "Auto Taser Gun";

            btn_assistElectronic.gameObject.SetActive(false);
            text_price.gameObject.SetActive(false);
            text_price.gameObject.SetActive(false);
            img_coin.gameObject.SetActive(false);

            btn_buy.gameObject.SetActive(true);
            text_buy.gameObject.SetActive(true);
            text_buyPrice.gameObject.SetActive(true);
            img_buyCoinIcon.gameObject.SetActive(true);

            // At level 0 the price shown and checked is GunManager's fixed buy price, not
            // l_lvUpPrice.
            text_buyPrice.text = BigIn.Tostringbig(GunManager.Instance.i_elecPrice);
            if (GameDataManager.Instance.big_coin >= GunManager.Instance.i_elecPrice) {
                btn_buy.interactable = true;
                text_buy.color = Color.white;
                text_buyPrice.color = Color.white;
                img_buyCoinIcon.color = Color.white;
            } else {
                btn_buy.interactable = false;
                // Unaffordable buy controls are dimmed to 30% opacity; the upgrade state below
                // uses 50%.
                Color color = new Color(1, 1, 1, 0.3f);
                text_buy.color = color;
                text_buyPrice.color = color;
                img_buyCoinIcon.color = color;
            }
            text_skillDMG.gameObject.SetActive(false);
            text_skillAssistantSpeed.gameObject.SetActive(false);
        } else {
            btn_buy.gameObject.SetActive(false);
            text_buy.gameObject.SetActive(false);
            text_buyPrice.gameObject.SetActive(false);
            img_buyCoinIcon.gameObject.SetActive(false);

            btn_assistElectronic.gameObject.SetActive(true);
            text_price.gameObject.SetActive(true);
            text_price.gameObject.SetActive(true);
            img_coin.gameObject.SetActive(true);

            text_lv.text = "Taser Gun Lv." + GameDataManager.Instance.i_assistElectronicLevel.ToString();
            text_price.text = BigIn.Tostringbig(l_lvUpPrice);
            if (GameDataManager.Instance.big_coin >= l_lvUpPrice) {
                btn_assistElectronic.interactable = true;
                text_price.color = Color.white;
                img_coin.color = Color.white;
            } else {
                btn_assistElectronic.interactable = false;
                text_price.color = new Color(1, 1, 1, 0.5f);
                img_coin.color = new Color(1, 1, 1, 0.5f);
            }
            if (GameDataManager.Instance.i_skillLeadershipLv >= 1) {
                text_skillDMG.gameObject.SetActive(true);
                // Recomputes the leadership bonus from the unbuffed damage, so the label shows
                // only the added amount, matching what AssistElectronicDmgPriceSetting added to
                // f_ElectronicDmg.
                float buffDamage = SkillManager.Instance.SkillLeaderShip(GameDataManager.Instance.i_assistElectronicLevel * GameDataManager.Instance.i_assistElectronicLevel + basicAtkValue);
                text_skillDMG.text = "+" + BigIn.Tostringbig((int)buffDamage);
            } else {
                text_skillDMG.gameObject.SetActive(false);
            }
            if(SkillManager.Instance.isSkillFiveHitMode == true) {
                // Stops running tweens on the label, such as the color fade started by an upgrade,
                // so they do not replace the booster color set here.
                text_atkValue.DOKill();
                // The cast applies before the multiplication, so the damage is truncated to an int
                // and then multiplied by 5. Only the display changes; DamageSetting still sends
                // f_ElectronicDmg.
                text_atkValue.text = BigIn.Tostringbig((int)f_ElectronicDmg * 5);
                text_atkValue.color = GameDataManager.Instance.color_DMGBoosterText;
            } else {
                text_atkValue.text = BigIn.Tostringbig((int)f_ElectronicDmg);
                text_atkValue.color = GameDataManager.Instance.color_normalText;
            }
            if (GameDataManager.Instance.i_skillAssistantSpeedLv < 1) {
                text_duration.text = duration.ToString();
                text_skillAssistantSpeed.gameObject.SetActive(false);
            } else {
                text_skillAssistantSpeed.gameObject.SetActive(true);
                // Each skill level cuts 0.1 s from the 4.5 s interval, so level 2 gives 4.3 s, and
                // Update uses the new interval from the next frame.
                float buffRate = GameDataManager.Instance.i_skillAssistantSpeedLv * 0.1f;
                text_skillAssistantSpeed.text = "-" + buffRate;
                duration = 4.5f - buffRate;
                text_duration.text = duration.ToString();
            }
        }
    }

    public void GetButtonAssistElectronicLevelUp() {
        SoundManager.Instance.PlayEffect("upgrade_button");
        // At level 0 this is the initial purchase at GunManager's price; later levels charge
        // l_lvUpPrice, which still holds the price for the current level.
        if (GameDataManager.Instance.i_assistElectronicLevel == 0) {
            if (GameDataManager.Instance.big_coin >= GunManager.Instance.i_elecPrice) {
                GameDataManager.Instance.big_coin -= GunManager.Instance.i_elecPrice;
                // Coins are saved and the coin display refreshed before the level changes. If the
                // balance is short, nothing here runs; only the sound and the refresh below
                // happen.
                GameDataManager.Instance.DataSaveCoinJam();
                InGameUIManager.Instance.CoinUpdatedCuzUsed();

                GameDataManager.Instance.i_assistElectronicLevel++;
                GameDataManager.Instance.DataSaveGunLv();

                goAssistElectronic.SetActive(true);
                ptcl_Electronic.gameObject.SetActive(true);
            }
        } else {
            if (GameDataManager.Instance.big_coin >= l_lvUpPrice) {
                GameDataManager.Instance.big_coin -= l_lvUpPrice;
                GameDataManager.Instance.DataSaveCoinJam();
                InGameUIManager.Instance.CoinUpdatedCuzUsed();

                GameDataManager.Instance.i_assistElectronicLevel++;
                GameDataManager.Instance.DataSaveGunLv();
                #region Upgrade Animation
                // Pops the gun, bullet and level label up in scale and tints them with the store's
                // equipped color, then tweens them back to normal size and color over 0.3 s after
                // a 0.1 s delay.
                rtGunImg.GetComponent<RectTransform>().localScale = Vector2.one * 1.2f;
                rtBulletImg.localScale = Vector2.one * 1.15f;
                rtBulletImg.GetComponent<Image>().color = StoreUI.Instance.equippedColor;

                text_atkValue.DOColor(StoreUI.Instance.equippedColor, 0);

                text_lv.GetComponent<RectTransform>().localScale = Vector2.one * 1.15f;
                text_lv.DOColor(StoreUI.Instance.equippedColor, 0);

                rtGunImg.GetComponent<RectTransform>().DOScale(1, 0.3f).SetDelay(0.1f);
                rtBulletImg.DOScale(1, 0.3f).SetDelay(0.1f);
                rtBulletImg.GetComponent<Image>().DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);
                text_atkValue.DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);

                text_lv.GetComponent<RectTransform>().DOScale(1, 0.3f).SetDelay(0.1f);
                text_lv.DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);
                #endregion
            }
        }
        // ButtonUpdate here still sees the previous damage and price; the recalculation that
        // follows calls it again with values for the new level.
        ButtonUpdate();
        AssistElectronicDmgPriceSetting();
    }

    void Update() {
        // The timer only runs once the assistant is owned.
        if (GameDataManager.Instance.i_assistElectronicLevel > 0) {
            total += Time.deltaTime;
            if (total >= duration) {
                ShootAction();
                // Resetting to zero drops any overshoot beyond the interval, so frame timing can
                // stretch the period slightly.
                total = 0;
            }
        }
    }

    void InitPtcl() {
        ptcl_Electronic.gameObject.SetActive(true);
    }

    void ShootAction() {
        SoundManager.Instance.PlayEffect("elect");
        InitPtcl();
        ptcl_Electronic.Play();
        // Damage lands 0.2 s after the effect starts, using whatever f_ElectronicDmg holds at that
        // moment.
        Invoke("DamageSetting",0.2f);
    }

    void DamageSetting() {
        EnemyManager.Instance.EnemyHit(f_ElectronicDmg);
    }
}
