/*
 * Runs a helper you can buy that casts a magic shot at the enemy on a repeating timer, and drives
 * its shop panel. On enable it derives a base damage from the equipped gun, computes damage and
 * next-level price from the helper level, and redraws the panel, which also sets the cast interval
 * from the assistant speed skill. Update counts time only while the level is above zero. Each
 * interval starts a chain: a charge particle, a shot two seconds later, a 1.75 second bullet
 * tween, and on arrival an explosion that deals f_MagicDmg to the enemy. Buying or levelling
 * spends coin, saves, and redraws the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Core;

public class AssistMagic : MonoBehaviour {

    public Button btn_assistMagic;

    public Button btn_buy;
    public Text text_buy;
    
    public Text text_buyPrice;
    public Image img_buyCoinIcon;

    public Text text_lv;
    public Text text_price; // lv 업시 비용
    public Text text_atkValue;
    public Image img_coin;

    public Text text_skillDMG;
    public ParticleSystem ptcl_MagicLoad;
    public ParticleSystem ptcl_MagicStart;
    public ParticleSystem ptcl_bullet;
    public ParticleSystem ptcl_explosion;
    public GameObject goAssistMagic;
    /// <summary>
    /// Damage dealt per cast. It is set in AssistMagicDmgPriceSetting and read by the panel and by
    /// the explosion hit.
    /// </summary>
    float f_MagicDmg;
    /// <summary>
    /// Coin cost of the next level, used only once the level is at least 1. Level 0 buys at
    /// GunManager's i_magicPrice instead.
    /// </summary>
    long l_lvUpPrice;
    // duration
    float total = 0;
    /// <summary>
    /// Seconds between casts: 6.5 minus 0.1 per assistant speed skill level, so skill level 2 gives
    /// 6.3.
    /// </summary>
    float duration;

    // skill assistant speed lv1
    public Text text_duration;
    public Text text_skillAssistantSpeed;

    /// <summary>
    /// Gun-dependent base added to the magic damage, already multiplied by 100000.
    /// </summary>
    float basicAtkValue;
    public RectTransform rtBulletImg, rtGunImg;

    private void OnEnable()
    {
        // Must run before AssistMagicDmgPriceSetting, which adds basicAtkValue into the damage.
        BasicDmgSetting();
        // Default interval. ButtonUpdate replaces it with 6.5 minus the speed bonus when that
        // skill is learned and the helper is owned; otherwise this value stays.
        duration = 6.5f;
        AssistMagicDmgPriceSetting();
        OnOffSetting();

        // Starting the timer 0.1 seconds short of the interval makes the first cast begin about
        // 0.1 seconds after enable rather than a full interval later. It comes after the refresh
        // because ButtonUpdate may lower duration.
        total = duration - 0.1f;

        if (GameDataManager.Instance.i_assistMagicianLevel == 0)
        {
            goAssistMagic.SetActive(false);
        }

        else
        {
            goAssistMagic.SetActive(true);
        }
    }

    /// <summary>
    /// Maps equipped gun index 0 to 8 to a base value and scales it by 100000, so index 0 gives
    /// 200000 and index 4 gives 50,000,000.
    /// </summary>
    private void BasicDmgSetting()
    {
        if (GameDataManager.Instance.i_gun_equiped_index == 0)
        {
            basicAtkValue = 2;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 1)
        {
            basicAtkValue = 40;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 2)
        {
            basicAtkValue = 100;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 3)
        {
            basicAtkValue = 200;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 4)
        {
            basicAtkValue = 500;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 5)
        {
            basicAtkValue = 1000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 6)
        {
            basicAtkValue = 2000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 7)
        {
            basicAtkValue = 2000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 8)
        {
            basicAtkValue = 10000;
        }
        basicAtkValue *= 100000;


    }

    /// <summary>
    /// Hides all four effect objects so nothing shows until a cast; MagicLoad and InitPtcl turn
    /// them back on.
    /// </summary>
    void OnOffSetting()
    {
        ptcl_MagicLoad.gameObject.SetActive(false);
        ptcl_MagicStart.gameObject.SetActive(false);
        ptcl_bullet.gameObject.SetActive(false);
        ptcl_explosion.gameObject.SetActive(false);
    }

    /// <summary>
    /// Damage is level squared plus the gun base: level 3 with gun index 0 gives 9 + 200000 =
    /// 200009. The next-level price is level squared times 600 plus 1,000,000, which is 1,005,400
    /// at level 3. With the leadership skill learned, the bonus SkillLeaderShip returns for that
    /// damage is added on top. The method ends by redrawing the panel.
    /// </summary>
    void AssistMagicDmgPriceSetting()
    {
        f_MagicDmg = GameDataManager.Instance.i_assistMagicianLevel * GameDataManager.Instance.i_assistMagicianLevel + basicAtkValue;
        l_lvUpPrice = GameDataManager.Instance.i_assistMagicianLevel * GameDataManager.Instance.i_assistMagicianLevel * 600 + 1000000;

        if (GameDataManager.Instance.i_skillLeadershipLv >= 1)
        {
            f_MagicDmg += SkillManager.Instance.SkillLeaderShip(f_MagicDmg);
                    }
        ButtonUpdate();
    }

    /// <summary>
    /// Switches the panel between two states: at level 0 a buy button priced at GunManager's
    /// i_magicPrice, otherwise the level-up button with level, price and damage. Controls are
    /// dimmed and made non-interactive when coin is short. The level branch also recomputes
    /// duration from the assistant speed skill, so the cast interval depends on this method having
    /// run.
    /// </summary>
    public void ButtonUpdate()
    {
        

        if (GameDataManager.Instance.i_assistMagicianLevel == 0)
        {
        
            text_lv.text = "Auto Magic Stick";
            btn_assistMagic.gameObject.SetActive(false);
            text_price.gameObject.SetActive(false);
            text_price.gameObject.SetActive(false);
            img_coin.gameObject.SetActive(false);
            btn_buy.gameObject.SetActive(true);
            text_buy.gameObject.SetActive(true);
            text_buyPrice.gameObject.SetActive(true);
            img_buyCoinIcon.gameObject.SetActive(true);
            text_buyPrice.text = BigIn.Tostringbig(GunManager.Instance.i_magicPrice);
            if (GameDataManager.Instance.big_coin >= GunManager.Instance.i_magicPrice)
            {
                btn_buy.interactable = true;
                text_buy.color = Color.white;
                text_buyPrice.color = Color.white;
                img_buyCoinIcon.color = Color.white;
            }
            else
            {
                btn_buy.interactable = false;
                    // The buy controls drop to 30% alpha when the purchase cannot be afforded.
                    Color color = new Color(1, 1, 1, 0.3f);
                    text_buy.color = color;
                    text_buyPrice.color = color;
                    img_buyCoinIcon.color = color;
            }
            text_skillDMG.gameObject.SetActive(false);
            text_skillAssistantSpeed.gameObject.SetActive(false);
        }

        else
        {
            
            btn_buy.gameObject.SetActive(false);
            text_buy.gameObject.SetActive(false);
            text_buyPrice.gameObject.SetActive(false);
            
            img_buyCoinIcon.gameObject.SetActive(false);
            
            btn_assistMagic.gameObject.SetActive(true);
            text_price.gameObject.SetActive(true);
            text_price.gameObject.SetActive(true);
            
            img_coin.gameObject.SetActive(true);
            
            text_lv.text = "Magic Stick Lv." + GameDataManager.Instance.i_assistMagicianLevel.ToString();
            text_price.text = BigIn.Tostringbig(l_lvUpPrice);
            text_atkValue.text = BigIn.Tostringbig((int)f_MagicDmg);



            if (GameDataManager.Instance.big_coin >= l_lvUpPrice)
            {
                btn_assistMagic.interactable = true;
                text_price.color = Color.white;
                img_coin.color = Color.white;
            }
            else
            {
                btn_assistMagic.interactable = false;
                // The level-up controls dim to 50% alpha instead.
                text_price.color = new Color(1, 1, 1, 0.5f);
                img_coin.color = new Color(1, 1, 1, 0.5f);
            }

            if (GameDataManager.Instance.i_skillLeadershipLv >= 1)
            {
                text_skillDMG.gameObject.SetActive(true);
                // Shows the leadership bonus on its own, computed from the unbuffed damage, which
                // is the same input AssistMagicDmgPriceSetting passes in.
                float buffDamage = SkillManager.Instance.SkillLeaderShip(GameDataManager.Instance.i_assistMagicianLevel * GameDataManager.Instance.i_assistMagicianLevel + basicAtkValue);
                text_skillDMG.text = "+" + BigIn.Tostringbig((int)buffDamage);
            }

            else
            {
                text_skillDMG.gameObject.SetActive(false);
            }

            // skill on/off color change
            if (SkillManager.Instance.isSkillFiveHitMode)
            {
                // Stops running color tweens, such as the level-up flash, so they do not overwrite
                // the booster color set below.
                text_atkValue.DOKill();
                // In five-hit mode the shown damage is five times the cast damage, written as a
                // plain number rather than with BigIn formatting.
                text_atkValue.text = ((long)f_MagicDmg*5).ToString();
                text_atkValue.color = GameDataManager.Instance.color_DMGBoosterText;
            }
            else
            {
                text_atkValue.text = BigIn.Tostringbig((int)f_MagicDmg);
                text_atkValue.color = GameDataManager.Instance.color_normalText;
            }

            if (GameDataManager.Instance.i_skillAssistantSpeedLv < 1)
            {
                text_duration.text = duration.ToString();
                text_skillAssistantSpeed.gameObject.SetActive(false);
            }
            else
            {
                text_skillAssistantSpeed.gameObject.SetActive(true);
                // Each speed skill level takes 0.1 seconds off the 6.5 second interval, so level 3
                // shows "-0.3" and gives 6.2.
                float buffRate = GameDataManager.Instance.i_skillAssistantSpeedLv * 0.1f;
                text_skillAssistantSpeed.text = "-"+buffRate;
                duration = 6.5f - buffRate;
                text_duration.text = duration.ToString();
            }
        }
    }


    /// <summary>
    /// At level 0 this is the purchase: it spends i_magicPrice, sets level 1 and shows the helper
    /// object. Above 0 it spends l_lvUpPrice, which was computed for the current level before the
    /// increment, raises the level and plays a flash. Coin and level are each saved right after
    /// they change. When coin is short nothing is spent, but the sound and redraw still happen.
    /// </summary>
    public void GetButtonAssistMagicLevelUp()
    {
        SoundManager.Instance.PlayEffect("upgrade_button");

        if (GameDataManager.Instance.i_assistMagicianLevel == 0)
        {
            if(GameDataManager.Instance.big_coin >= GunManager.Instance.i_magicPrice)
            {
                GameDataManager.Instance.big_coin -= GunManager.Instance.i_magicPrice;

                GameDataManager.Instance.DataSaveCoinJam();
                InGameUIManager.Instance.CoinUpdatedCuzUsed();
                GameDataManager.Instance.i_assistMagicianLevel++;
                GameDataManager.Instance.DataSaveGunLv();
                goAssistMagic.SetActive(true);
            }

        }
        else
        {
            if(GameDataManager.Instance.big_coin >= l_lvUpPrice)
            {
                GameDataManager.Instance.big_coin -= l_lvUpPrice;

                GameDataManager.Instance.DataSaveCoinJam();

                InGameUIManager.Instance.CoinUpdatedCuzUsed();
                GameDataManager.Instance.i_assistMagicianLevel++;
                GameDataManager.Instance.DataSaveGunLv();


                // lvup ani
                rtGunImg.GetComponent<RectTransform>().localScale =
                Vector2.one * 1.2f;
                // Together with the gun image above, the images and texts jump at once to an
                // enlarged scale and the equipped color (zero-length color tweens). After 0.1
                // seconds they ease back to scale 1 and the normal color over 0.3 seconds.
                rtBulletImg.localScale = Vector2.one * 1.15f;
                rtBulletImg.GetComponent<Image>().color = StoreUI.Instance.equippedColor;
                text_atkValue.DOColor(StoreUI.Instance.equippedColor,0.0f);
                text_lv.GetComponent<RectTransform>().localScale = Vector2.one * 1.15f;
                text_lv.DOColor(StoreUI.Instance.equippedColor, 0.0f);
                rtGunImg.GetComponent<RectTransform>().DOScale(1f, 0.3f).SetDelay(0.1f);
                rtBulletImg.DOScale(1f, 0.3f).SetDelay(0.1f);
                rtBulletImg.GetComponent<Image>().DOColor(
                GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);
                text_atkValue.DOColor(
                GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);
                text_lv.GetComponent<RectTransform>().DOScale(1f, 0.3f).SetDelay(0.1f);
                text_lv.DOColor(
                GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);

            }

        }
        // ButtonUpdate first draws the old damage and price. AssistMagicDmgPriceSetting then
        // recomputes both for the new level and calls ButtonUpdate again, so the panel ends up
        // current.
        ButtonUpdate();
        AssistMagicDmgPriceSetting();
    }

    void Update()
    {
        // The timer only advances once the helper is bought.
        if (GameDataManager.Instance.i_assistMagicianLevel > 0)
        {
            total += Time.deltaTime;

            // Resetting to zero rather than subtracting drops the overshoot, so each interval
            // lasts at least duration seconds.
            if (total >= duration)
            {
                MagicLoad();
                total = 0;
            }
        }
    }


    void InitPtcl()
    {
        // The bullet goes back to the cast point because the previous shot's tween left it at the
        // explosion point.
        ptcl_bullet.transform.position = ptcl_MagicStart.transform.position;

        ptcl_MagicStart.gameObject.SetActive(true);
        ptcl_bullet.gameObject.SetActive(true);
        ptcl_explosion.gameObject.SetActive(true);
    }
    void MagicLoad()
    {
        ptcl_MagicLoad.gameObject.SetActive(true);
        ptcl_MagicLoad.Play();

        // Invoke finds ShootAction by its name string, so renaming that method stops casts without
        // a compile error. It fires two seconds after charging begins.
        Invoke("ShootAction", 2);
    }

    void ShootAction()
    {
        SoundManager.Instance.PlayEffect("magic");

        InitPtcl();
        ptcl_MagicStart.Play();
        ptcl_bullet.gameObject.SetActive(true);
        ptcl_bullet.Play();

        // When the tween completes after 1.75 seconds, ExplosionPatriclePlay applies the hit, so
        // damage lands 3.75 seconds after MagicLoad.
        ptcl_bullet.transform.DOMove(ptcl_explosion.transform.position, 1.75f)
            .OnComplete(ExplosionPatriclePlay);

    }

    private void ExplosionPatriclePlay()
    {
        SoundManager.Instance.PlayEffect("maigc_hit");

        ptcl_bullet.gameObject.SetActive(false);
        ptcl_explosion.Play();

        // Damage is applied here, at the end of the bullet tween, not when the shot starts.
        EnemyManager.Instance.EnemyHit(f_MagicDmg);
    }
}
