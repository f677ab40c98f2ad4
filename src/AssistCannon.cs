/*
 * Runs an automatic cannon helper and its shop panel. Damage and upgrade price come from the
 * equipped gun and the cannon level stored in GameDataManager, and ButtonUpdate shows them in
 * either the buy or the upgrade controls. Once the level is above zero, Update counts time and
 * fires every duration seconds: ShootAction moves the bullet particle back to the muzzle and
 * tweens it to the explosion point, and that tween's completion callback deals f_CannonDmg to
 * EnemyManager. Buying or upgrading spends big_coin, saves coins and levels, then recomputes and
 * redraws. basicAtkValue must be set before AssistCannonDmgPriceSetting, so OnEnable calls them in
 * that order.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class AssistCannon : MonoBehaviour
{
    public Button btn_assistCannon;

    public Button btn_buy;
    public Text text_buy;
    public Text text_buyPrice;
    public Image img_buyCoinIcon;


    public Text text_lv;
    public Text text_price;
    public Text text_atkValue;
    public Image img_coin;

    public Text text_skillDMG;


    public ParticleSystem ptcl_fire;
    public ParticleSystem ptcl_bullet;
    public ParticleSystem ptcl_explosion;

    public GameObject goAssistCannon;
    /// <summary>
    /// Damage per hit: level squared plus basicAtkValue, plus the leadership bonus when that skill
    /// is learned. It is read at impact time.
    /// </summary>
    float f_CannonDmg;
    /// <summary>
    /// Coins needed for the next level: level squared times 300, plus 500000. ButtonUpdate shows it
    /// and the level-up handler spends it.
    /// </summary>
    long l_lvUpPrice;

    /// <summary>
    /// Seconds since the last shot; Update fires once this reaches duration.
    /// </summary>
    float total;
    /// <summary>
    /// Seconds between shots: 5.5 minus 0.1 per assistant speed skill level. ButtonUpdate
    /// recomputes it from 5.5 each time, so the reduction never stacks.
    /// </summary>
    float duration;
    public Text text_duration;
    public Text text_skillAssistantSpeed;

    float basicAtkValue;
    public RectTransform rtBulletImg;
    public RectTransform rtGunImg;

    private void OnEnable()
    {
        BasicDmgSetting();

        // Reset here before AssistCannonDmgPriceSetting, because the ButtonUpdate call inside it
        // may then shorten this by the speed skill.
        duration = 5.5f;
        AssistCannonDmgPriceSetting();
        // OnOffSetting hides the particles, and InitPtcl right after re-shows them with the bullet
        // back at the muzzle. The level check below decides the final state.
        OnOffSetting();

        InitPtcl();

        // Starting the timer 0.1 s short of duration makes the first shot come about 0.1 s after
        // enabling instead of a full interval later. This runs after ButtonUpdate, so a
        // skill-shortened duration is used.
        total = duration - 0.1f;

        // Level 0 means the cannon is not bought, so its object and all three particle objects
        // stay hidden until purchase.
        if (GameDataManager.Instance.i_assistCannonLevel == 0)
        {
            goAssistCannon.SetActive(false);
            ptcl_fire.gameObject.SetActive(false);
            ptcl_bullet.gameObject.SetActive(false);
            ptcl_explosion.gameObject.SetActive(false);
        }
        else
        {
            goAssistCannon.SetActive(true);

            ptcl_fire.gameObject.SetActive(true);
            ptcl_bullet.gameObject.SetActive(true);
            ptcl_explosion.gameObject.SetActive(true);
        }



    }

    /// <summary>
    /// Maps equipped gun index 0 to 8 to a base value and scales it by 30000; for example, index 2
    /// gives 100 * 30000 = 3,000,000. An index outside 0 to 8 assigns nothing, so the multiply then
    /// applies to the value the field already held.
    /// </summary>
    void BasicDmgSetting()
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

        basicAtkValue *= 30000;
    }

    void OnOffSetting()
    {
        ptcl_fire.gameObject.SetActive(false);
        ptcl_bullet.gameObject.SetActive(false);
        ptcl_explosion.gameObject.SetActive(false);
    }

    void AssistCannonDmgPriceSetting()
    {
        // Example at level 3 with gun index 0: basicAtkValue is 2 * 30000 = 60000, damage is 9 +
        // 60000 = 60009, and the price is 9 * 300 + 500000 = 502700.
        f_CannonDmg = GameDataManager.Instance.i_assistCannonLevel * GameDataManager.Instance.i_assistCannonLevel + basicAtkValue;
        l_lvUpPrice = GameDataManager.Instance.i_assistCannonLevel * GameDataManager.Instance.i_assistCannonLevel * 300 + 500000;

        if (GameDataManager.Instance.i_skillLeadershipLv >= 1)
        {
            // The bonus is computed from the unbuffed damage and added on top of it.
            f_CannonDmg += SkillManager.Instance.SkillLeaderShip(f_CannonDmg);
        }


        // Called last so the UI shows the values just computed.
        ButtonUpdate();
    }

    /// <summary>
    /// Switches the panel by level. At 0 it shows the purchase controls, priced by
    /// GunManager.i_cannonPrice. Otherwise it shows the upgrade controls, priced by l_lvUpPrice,
    /// along with damage, skill bonus and interval. In both states the button is interactable only
    /// when big_coin covers the price; otherwise it is disabled and dimmed through alpha.
    /// </summary>
    public void ButtonUpdate()
    {
        if (GameDataManager.Instance.i_assistCannonLevel == 0)
        {
            text_lv.text = "Auto Cannon";

            btn_assistCannon.gameObject.SetActive(false);
            text_price.gameObject.SetActive(false);
            text_price.gameObject.SetActive(false);
            img_coin.gameObject.SetActive(false);

            btn_buy.gameObject.SetActive(true);
            text_buy.gameObject.SetActive(true);
            text_buyPrice.gameObject.SetActive(true);
            img_buyCoinIcon.gameObject.SetActive(true);

            text_buyPrice.text = BigIn.Tostringbig(GunManager.Instance.i_cannonPrice);

            if (GameDataManager.Instance.big_coin >= GunManager.Instance.i_cannonPrice)
            {
                btn_buy.interactable = true;
                text_buy.color = Color.white;
                text_buyPrice.color = Color.white;
                img_buyCoinIcon.color = Color.white;
            }
            else
            {
                btn_buy.interactable = false;

                Color newColor = new Color(1, 1, 1, 0.3f);
                text_buy.color = newColor;
                text_buyPrice.color = newColor;
                img_buyCoinIcon.color = newColor;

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

            btn_assistCannon.gameObject.SetActive(true);
            text_price.gameObject.SetActive(true);
            text_price.gameObject.SetActive(true);
            img_coin.gameObject.SetActive(true);

            text_lv.text = "Cannon Lv." + GameDataManager.Instance.i_assistCannonLevel;
            text_price.text = BigIn.Tostringbig(l_lvUpPrice);

            if (GameDataManager.Instance.big_coin >= l_lvUpPrice)
            {
                btn_assistCannon.interactable = true;
                text_price.color = Color.white;
                img_coin.color = Color.white;
            }
            else
            {
                btn_assistCannon.interactable = false;
                text_price.color = new Color(1, 1, 1, 0.5f);
                img_coin.color = new Color(1, 1, 1, 0.5f);
            }

            if (GameDataManager.Instance.i_skillLeadershipLv >= 1)
            {
                text_skillDMG.gameObject.SetActive(true);

                // Recomputes the bonus from level squared plus basicAtkValue, the same base
                // AssistCannonDmgPriceSetting passes, so the label matches the bonus inside
                // f_CannonDmg. The result is truncated to int for display.
                float buffDamage = SkillManager.Instance.SkillLeaderShip(GameDataManager.Instance.i_assistCannonLevel * GameDataManager.Instance.i_assistCannonLevel + basicAtkValue);
                text_skillDMG.text = "+" + BigIn.Tostringbig((int)buffDamage);
            }
            else
            {
                text_skillDMG.gameObject.SetActive(false);
            }

            if (SkillManager.Instance.isSkillFiveHitMode == true)
            {
                // Stops any running level-up color tween on this label, so it cannot fade the
                // booster color back to the normal one.
                text_atkValue.DOKill();

                // The cast binds before the multiply: damage is truncated to int first, then
                // multiplied by 5 for the displayed value.
                text_atkValue.text = BigIn.Tostringbig((int)f_CannonDmg * 5);
                text_atkValue.color = GameDataManager.Instance.color_DMGBoosterText;
            }
            else
            {                
                text_atkValue.text = BigIn.Tostringbig((int)f_CannonDmg);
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

                // Each skill level cuts 0.1 s; for example, level 3 gives 5.5 - 0.3 = 5.2 s
                // between shots.
                float tmpReduceSec = GameDataManager.Instance.i_skillAssistantSpeedLv * 0.1f;
                text_skillAssistantSpeed.text = "-" + tmpReduceSec;


                duration = 5.5f-tmpReduceSec;
                text_duration.text = duration.ToString();

            }
        }
    }

    /// <summary>
    /// Handler for the buy/upgrade button. At level 0 it buys the cannon for
    /// GunManager.i_cannonPrice; otherwise it pays l_lvUpPrice for one level. Either way, coins and
    /// levels are saved right away. With too few coins nothing is spent, and only the sound and the
    /// refresh run.
    /// </summary>
    public void GetButtonAssistCannonLevelUp()
    {
        SoundManager.Instance.PlayEffect("upgrade_button");

        if (GameDataManager.Instance.i_assistCannonLevel == 0)
        {
            if (GameDataManager.Instance.big_coin >= GunManager.Instance.i_cannonPrice)
            {
                GameDataManager.Instance.big_coin -= GunManager.Instance.i_cannonPrice;

                GameDataManager.Instance.DataSaveCoinJam();
                InGameUIManager.Instance.CoinUpdatedCuzUsed();


                // Going from 0 to 1 starts the Update timer. The particles are re-enabled by
                // InitPtcl on the first shot.
                GameDataManager.Instance.i_assistCannonLevel++;

                GameDataManager.Instance.DataSaveGunLv();

                goAssistCannon.SetActive(true);
            }
        }
        else
        {
            if (GameDataManager.Instance.big_coin >= l_lvUpPrice)
            {
                GameDataManager.Instance.big_coin -= l_lvUpPrice;

                GameDataManager.Instance.DataSaveCoinJam();
                InGameUIManager.Instance.CoinUpdatedCuzUsed();

                GameDataManager.Instance.i_assistCannonLevel++;

                GameDataManager.Instance.DataSaveGunLv();

                // Feedback animation: gun, bullet image and level label jump to an enlarged scale
                // and the equipped color instantly (duration 0). After 0.1 s they tween back to
                // scale 1 and the normal text color over 0.3 s.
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
                text_lv.GetComponent<RectTransform>().DOScale(1f, 0.3f).SetDelay(0.1f);
                text_lv.DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);
            }
        }

        // ButtonUpdate here still sees the old l_lvUpPrice. AssistCannonDmgPriceSetting then
        // recomputes damage and price and calls ButtonUpdate again, so the final UI uses the new
        // values.
        ButtonUpdate();
        AssistCannonDmgPriceSetting();
    }

    void Update()
    {
        if (GameDataManager.Instance.i_assistCannonLevel > 0)
        {
            total += Time.deltaTime;

            // Resetting to 0 rather than subtracting duration drops the frame's overshoot, so
            // actual intervals run slightly longer than duration.
            if (total >= duration)
            {
                ShootAction();
                total = 0;
            }
        }
    }

    void InitPtcl()
    {
        // Puts the bullet back at the muzzle, since the previous shot's tween left it at the
        // explosion point.
        ptcl_bullet.transform.position = ptcl_fire.transform.position;

        ptcl_fire.gameObject.SetActive(true);
        ptcl_bullet.gameObject.SetActive(true);
        ptcl_explosion.gameObject.SetActive(true);
    }

    void ShootAction()
    {
        SoundManager.Instance.PlayEffect("cannon");

        InitPtcl();

        ptcl_fire.Play();

        ptcl_bullet.gameObject.SetActive(true);

        ptcl_bullet.Play();

        // The bullet flies for 1.3 s to the explosion position, and damage is applied only when
        // that tween completes.
        ptcl_bullet.transform.DOMove(ptcl_explosion.transform.position, 1.3f, false).OnComplete(ExplosionPatriclePlay);

    }

    /// <summary>
    /// Impact: hides the bullet, plays the explosion and sends f_CannonDmg as it stands at this
    /// moment, so an upgrade made during the flight already counts.
    /// </summary>
    void ExplosionPatriclePlay()
    {
        SoundManager.Instance.PlayEffect("cannon_hit");

        ptcl_bullet.gameObject.SetActive(false);
        ptcl_explosion.Play();

        EnemyManager.Instance.EnemyHit(f_CannonDmg);
        
    }
}
