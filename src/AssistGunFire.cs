/*
 * Runs an automatic fire attack that, after purchase, damages enemies on a repeating timer, and
 * keeps the shop panel for buying and upgrading it in sync. On enable, the equipped gun fixes a
 * base damage, and the saved level sets damage and upgrade price. The panel refresh also shortens
 * the four-second interval by the assistant speed skill. Update counts frame time and, at each
 * interval, plays the fire effect and applies damage through EnemyManager one second later.
 * Purchases deduct coins, save, increment the shared level in GameDataManager and recompute all
 * values.
 */
using DG.Tweening;
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

public class AssistGunFire : MonoBehaviour {

    public Button btn_assistGunFire;
    public Button btn_buy;
    public Text text_buy;
    public Text text_buyPrice;
    public Image img_buyCoinIcon;
    public Text text_GunName_Lv;
    public Text text_price;
    public Text text_atkValue;
    public Image img_coin;
    public Text text_skillDMG;

    public ParticleSystem ptcl_Fire;
    public GameObject goAssistGunFire;

    /// <summary>
    /// Per-shot damage and the value shown on the panel: level squared plus the gun base, plus any
    /// leadership bonus.
    /// </summary>
    private float f_FireDmg;
    /// <summary>
    /// Price of the next level, based on the level before the upgrade increments it.
    /// </summary>
    private long l_lvUpPrice;

    /// <summary>
    /// Time since the last shot, reset after each one.
    /// </summary>
    private float total;
    /// <summary>
    /// Shot interval in seconds: 4 by default, lowered by 0.1 per assistant speed skill level in
    /// ButtonUpdate.
    /// </summary>
    private float duration;
    public Text text_duration;
    public Text text_skillAssistantSpeed;
    /// <summary>
    /// Equipped gun's base damage, scaled by 1000.
    /// </summary>
    private float basicAtkValue;

    public RectTransform rtBulletImg, rtGunImg;

    void OnEnable() {
        BasicDmgSetting();
        duration = 4;
        AssistGunFireDmgPriceSetting();
        // Set after the price setting has run ButtonUpdate, so it uses the final interval; the
        // first shot then follows about 0.1 s after enabling.
        total = duration - 0.1f;
        // Hides the assistant and its effect until bought, since level 0 means not owned.
        if (GameDataManager.Instance.i_assistFireLevel == 0) {
            goAssistGunFire.SetActive(false);
            ptcl_Fire.gameObject.SetActive(false);
        } else {
            goAssistGunFire.SetActive(true);
            ptcl_Fire.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same gun table as the electric assistant but scaled by 1000: index 1 gives 40 * 1000 =
    /// 40000. Indexes 6 and 7 share a value.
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
        basicAtkValue *= 1000;
    }

    void AssistGunFireDmgPriceSetting() {
        // Level 5 with gun index 1 gives 25 + 40000 = 40025 damage.
        f_FireDmg = GameDataManager.Instance.i_assistFireLevel * GameDataManager.Instance.i_assistFireLevel + basicAtkValue;
        // Upgrade price: level 5 gives 5 * 5 * 120 + 10000 = 13000 coins.
        l_lvUpPrice = GameDataManager.Instance.i_assistFireLevel * GameDataManager.Instance.i_assistFireLevel * 120 + 10000;
        if (GameDataManager.Instance.i_skillLeadershipLv >= 1) {
            // The leadership bonus is taken from the unbuffed damage and added to it.
            f_FireDmg += SkillManager.Instance.SkillLeaderShip(f_FireDmg);
        }
        ButtonUpdate();
    }

    /// <summary>
    /// Shows the buy controls at level 0 and the upgrade controls after that. It dims any button
    /// the coin balance cannot cover, and sets the shot interval from the speed skill.
    /// </summary>
    public void ButtonUpdate() {
        if (GameDataManager.Instance.i_assistFireLevel == 0) {
            text_GunName_Lv.text = "Auto Fire blaster";

            btn_assistGunFire.gameObject.SetActive(false);
            text_price.gameObject.SetActive(false);
            text_price.gameObject.SetActive(false);
            img_coin.gameObject.SetActive(false);

            btn_buy.gameObject.SetActive(true);
            text_buy.gameObject.SetActive(true);
            text_buyPrice.gameObject.SetActive(true);
            img_buyCoinIcon.gameObject.SetActive(true);


            // Before ownership, the fixed purchase price from GunManager is shown and compared
            // instead of the level formula.
            text_buyPrice.text = BigIn.Tostringbig(GunManager.Instance.i_firePrice);
            if (GameDataManager.Instance.big_coin >= GunManager.Instance.i_firePrice) {
                btn_buy.interactable = true;
                text_buy.color = Color.white;
                text_buyPrice.color = Color.white;
                img_buyCoinIcon.color = Color.white;
            } else {
                btn_buy.interactable = false;
                // Buy controls are faded to 30% opacity when unaffordable; upgrade controls below
                // fade to 50%.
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

            btn_assistGunFire.gameObject.SetActive(true);
            text_price.gameObject.SetActive(true);
            text_price.gameObject.SetActive(true);
            img_coin.gameObject.SetActive(true);

            text_GunName_Lv.text = "Fire blaster Lv." + GameDataManager.Instance.i_assistFireLevel.ToString();
            text_price.text = BigIn.Tostringbig(l_lvUpPrice);
            if (GameDataManager.Instance.big_coin >= l_lvUpPrice) {
                btn_assistGunFire.interactable = true;
                text_price.color = Color.white;
                img_coin.color = Color.white;
            } else {
                btn_assistGunFire.interactable = false;
                text_price.color = new Color(1, 1, 1, 0.5f);
                img_coin.color = new Color(1, 1, 1, 0.5f);
            }

            if (GameDataManager.Instance.i_skillLeadershipLv >= 1) {
                text_skillDMG.gameObject.SetActive(true);
                // Shows only the bonus amount, recomputed from the unbuffed damage the same way it
                // was added to f_FireDmg.
                float buffDamage = SkillManager.Instance.SkillLeaderShip(GameDataManager.Instance.i_assistFireLevel * GameDataManager.Instance.i_assistFireLevel + basicAtkValue);
                text_skillDMG.text = "+" + BigIn.Tostringbig((int)buffDamage);
            } else {
                text_skillDMG.gameObject.SetActive(false);
            }
            if (SkillManager.Instance.isSkillFiveHitMode == true) {
                // Kills any running color tween on the label, such as the upgrade fade, so the
                // booster color is not overwritten.
                text_atkValue.DOKill();
                // Truncates to int before multiplying by 5. Only the display changes;
                // EnemyHitDelay still sends f_FireDmg.
                text_atkValue.text = BigIn.Tostringbig((int)f_FireDmg * 5);
                text_atkValue.color = GameDataManager.Instance.color_DMGBoosterText;
            } else {
                text_atkValue.text = BigIn.Tostringbig((int)f_FireDmg);
                text_atkValue.color = GameDataManager.Instance.color_normalText;
            }
            if (GameDataManager.Instance.i_skillAssistantSpeedLv < 1) {
                text_duration.text = duration.ToString();
                text_skillAssistantSpeed.gameObject.SetActive(false);
            } else {
                text_skillAssistantSpeed.gameObject.SetActive(true);
                // Skill level 3 gives 4 - 0.3 = 3.7 s between shots, used by Update from the next
                // frame.
                float buffRate = GameDataManager.Instance.i_skillAssistantSpeedLv * 0.1f;
                text_skillAssistantSpeed.text = "-" + buffRate;
                duration = 4f - buffRate;
                text_duration.text = duration.ToString();
            }
        }

    }

    public void GetButtonAssistFireLevelUp() {
        SoundManager.Instance.PlayEffect("upgrade_button");
        // Level 0 is the first purchase at GunManager's price; later levels use l_lvUpPrice for
        // the current level.
        if (GameDataManager.Instance.i_assistFireLevel == 0) {
            Debug.Log("GameDataManager.Instance.big_coin = " + GameDataManager.Instance.big_coin);
            if (GameDataManager.Instance.big_coin >= GunManager.Instance.i_firePrice) {
                GameDataManager.Instance.big_coin -= GunManager.Instance.i_firePrice;
                // The coin save and display refresh happen before the level rises; a short balance
                // skips all of this.
                GameDataManager.Instance.DataSaveCoinJam();
                InGameUIManager.Instance.CoinUpdatedCuzUsed();

                GameDataManager.Instance.i_assistFireLevel++;
                GameDataManager.Instance.DataSaveGunLv();


                goAssistGunFire.SetActive(true);
                ptcl_Fire.gameObject.SetActive(true);
            }
        } else {
            if (GameDataManager.Instance.big_coin >= l_lvUpPrice) {
                GameDataManager.Instance.big_coin -= l_lvUpPrice;
                GameDataManager.Instance.DataSaveCoinJam();
                InGameUIManager.Instance.CoinUpdatedCuzUsed();

                GameDataManager.Instance.i_assistFireLevel++;
                GameDataManager.Instance.DataSaveGunLv();

                #region Upgrade Animation
                // Enlarges and tints the gun, bullet and name label, then after 0.1 s tweens them
                // back to normal scale and color over 0.3 s.
                rtGunImg.GetComponent<RectTransform>().localScale = Vector2.one * 1.2f;
                rtBulletImg.localScale = Vector2.one * 1.15f;
                rtBulletImg.GetComponent<Image>().color = StoreUI.Instance.equippedColor;

                text_atkValue.DOColor(StoreUI.Instance.equippedColor, 0);

                text_GunName_Lv.GetComponent<RectTransform>().localScale = Vector2.one * 1.15f;
                text_GunName_Lv.DOColor(StoreUI.Instance.equippedColor, 0);

                rtGunImg.GetComponent<RectTransform>().DOScale(1, 0.3f).SetDelay(0.1f);
                rtBulletImg.DOScale(1, 0.3f).SetDelay(0.1f);
                rtBulletImg.GetComponent<Image>().DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);
                text_atkValue.DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);

                text_GunName_Lv.GetComponent<RectTransform>().DOScale(1, 0.3f).SetDelay(0.1f);
                text_GunName_Lv.DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);
                #endregion
            }
        }
        // The first refresh uses the old price and damage; the recalculation after it refreshes
        // again for the new level.
        ButtonUpdate();
        AssistGunFireDmgPriceSetting();
    }

    void Update() {
        // No timing happens until the assistant is owned.
        if (GameDataManager.Instance.i_assistFireLevel > 0) {
            total += Time.deltaTime;
            if (total >= duration) {
                FireAssistGunFire();
                // Any overshoot past the interval is discarded when resetting.
                total = 0;
            }
        }
    }

    void FireAssistGunFire() {
        SoundManager.Instance.PlayEffect("fire");
        // Activates the effect object if it is inactive so that Play runs on an active particle
        // system.
        if (!ptcl_Fire.gameObject.activeSelf) {
            ptcl_Fire.gameObject.SetActive(true);
        }
        ptcl_Fire.Play();
        // Damage is applied one second after the effect starts, using f_FireDmg as it stands then.
        Invoke("EnemyHitDelay", 1);
    }

    void EnemyHitDelay() {
        EnemyManager.Instance.EnemyHit(f_FireDmg);
    }
}
