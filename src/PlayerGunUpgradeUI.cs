/*
 * Drives a Unity panel that shows the equipped gun's name, level, upgrade price and attack value,
 * and lets the player buy a level with coins. ButtonUpdate reads shared state from the
 * GameDataManager, GunManager and SkillManager singletons and redraws every label; it runs when
 * the panel is enabled and after each upgrade attempt. GetButtonUpgrade spends coins, raises and
 * saves the level, asks GunManager to level the gun up, plays a short DOTween pop on the icon,
 * bullet image and labels, then refreshes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Advertisements;

public class PlayerGunUpgradeUI : MonoBehaviour
{

    public Button btn_upgrade;
    public Text text_gunLv,text_gunAtkValue,text_lvUpPrice;
    public Image img_coin;
    public Text text_skillDMG;
    /// <summary>
    /// Indexed by the equipped gun index, so its order must match the gun indices used in
    /// GameDataManager.
    /// </summary>
    public GameObject[] goIcon;
    public RectTransform rtBulletImg;

    private void OnEnable()
    {
        ButtonUpdate();
    }

    public void ButtonUpdate()
    {
        // Only the icon whose position equals the equipped index stays active; an index outside
        // the array hides them all.
        for (int i = 0; i < goIcon.Length; i++)
        {
            if (GameDataManager.Instance.i_gun_equiped_index == i)
            {
                goIcon[i].SetActive(true);
            }
            else
            {
                goIcon[i].SetActive(false);
            }
        }

        // Uses the same coin check as GetButtonUpgrade, and dims the price text and coin to half
        // alpha when the player cannot afford the next level.
        if (GameDataManager.Instance.big_coin >= GunManager.Instance.i_gunUpgradePrice)
        {
            btn_upgrade.interactable = true;
            text_lvUpPrice.color = Color.white;
            img_coin.color = Color.white;
        }
        else
        {
            btn_upgrade.interactable = false;
            text_lvUpPrice.color = new Color(1, 1, 1, 0.5f);
            img_coin.color = new Color(1, 1, 1, 0.5f);
        }


        // An index outside 0 to 8 leaves the name empty, so the label reads just " Lv." plus the
        // level.
        string gunType = string.Empty;

        if(GameDataManager.Instance.i_gun_equiped_index==0)
        {
            gunType = "N-17";
        }

        if(GameDataManager.Instance.i_gun_equiped_index==1)
        {
            gunType = "KA-46";
        }

        if (GameDataManager.Instance.i_gun_equiped_index == 2)
        {
            gunType = "STR-7";
        }

        if (GameDataManager.Instance.i_gun_equiped_index == 3)
        {
            gunType = "TANG";
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 4)
        {
            gunType = "Loo2";
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 5)
        {
            gunType = "BTS2";
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 6)
        {
            gunType = "10GRAM";
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 7)
        {
            gunType = "Rich’s";
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 8)
        {
            gunType = "Master’s";
        }


        text_gunLv.text = gunType + " Lv." + GameDataManager.Instance.i_playerGunLevel;
        text_lvUpPrice.text = BigIn.Tostringbig(GunManager.Instance.i_gunUpgradePrice);

        if (GameDataManager.Instance.i_skillLeadershipLv >= 1)
        {
            text_skillDMG.gameObject.SetActive(true);
            // The leadership bonus is computed from the base gun damage, before the store damage
            // multiplier below is applied.
            float dmg =  SkillManager.Instance.SkillLeaderShip(GunManager.Instance.f_gunDmg);
            text_skillDMG.text = "+" + BigIn.Tostringbig((int)dmg);
        }
        else
        {
            text_skillDMG.gameObject.SetActive(false);
        }

        float gunDamage = GunManager.Instance.f_gunDmg;

        if (GameDataManager.Instance.i_OutStoreDMGLevel >= 1)
        {
            // Each store level adds 5 percent: level 3 gives 1.15, so a base damage of 200
            // displays as 230.
            float dmgSetUp = GameDataManager.Instance.i_OutStoreDMGLevel * 0.05f + 1;

            gunDamage *= dmgSetUp;
        }


        if (SkillManager.Instance.isSkillFiveHitMode == true)
        {
            // Stops any colour tween left from an upgrade so the booster colour set below is not
            // overwritten.
            text_gunAtkValue.DOKill(false);
            // The cast happens before the multiplication, so 230.7 becomes 230 and displays as
            // 1150.
            text_gunAtkValue.text = BigIn.Tostringbig((int)gunDamage * 5);
            text_gunAtkValue.color = GameDataManager.Instance.color_DMGBoosterText;
        }
        else
        {
            text_gunAtkValue.text = BigIn.Tostringbig((int)gunDamage);
            text_gunAtkValue.color = GameDataManager.Instance.color_normalText;
        }




    }


    /// <summary>
    /// Whole values print with no decimals, others with one, so 2 gives "2" and 3.14 gives "3.1".
    /// </summary>
    string GetN1(float A)
    {
        string tempString = string.Empty;

        if(A==(int)A)
        {
            tempString = A.ToString();
        }
        else
        {
            tempString = A.ToString("N1");
        }

        return tempString;
    }


    public  void GetButtonUpgrade()
    {
        SoundManager.Instance.PlayEffect("upgrade_button");
        if (GameDataManager.Instance.big_coin >= GunManager.Instance.i_gunUpgradePrice)
        {
            // The level is raised and saved before PlayerGunLevelUp runs, so that call sees the
            // new level.
            GameDataManager.Instance.big_coin -= GunManager.Instance.i_gunUpgradePrice;
            GameDataManager.Instance.i_playerGunLevel++;
            GameDataManager.Instance.DataSaveGunLv();
            GunManager.Instance.PlayerGunLevelUp();
            InGameUIManager.Instance.CoinUpdatedCuzUsed();
            // Elements jump to an enlarged scale and highlight colour here, and the tweens below
            // ease them back to normal over 0.3 seconds after a 0.1 second delay.
            goIcon[GameDataManager.Instance.i_gun_equiped_index].GetComponent<RectTransform>().localScale = Vector2.one * 1.2f;
            rtBulletImg.localScale = Vector2.one * 1.15f;
            rtBulletImg.GetComponent<Image>().color= StoreUI.Instance.equippedColor;
            text_gunAtkValue.DOColor(StoreUI.Instance.equippedColor, 0);

            text_gunLv.GetComponent<RectTransform>().localScale = Vector2.one * 1.15f;
            text_gunLv.DOColor(StoreUI.Instance.equippedColor, 0);

            goIcon[GameDataManager.Instance.i_gun_equiped_index].GetComponent<RectTransform>().DOScale(1, 0.3f).SetDelay(0.1f);
            rtBulletImg.DOScale(1, 0.3f).SetDelay(0.1f);
            rtBulletImg.GetComponent<Image>().DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);
            text_gunAtkValue.DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);

            text_gunLv.GetComponent<RectTransform>().DOScale(1, 0.3f).SetDelay(0.1f);
            text_gunLv.DOColor(GameDataManager.Instance.color_normalText, 0.3f).SetDelay(0.1f);
        }
        else
        {
            Debug.Log("Need Coin");
        }

        // Runs on both branches so the button state, price and labels reflect the current coins
        // and level.
        ButtonUpdate();
    }

    
}
