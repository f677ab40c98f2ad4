/*
 * Runs the store screen that sits outside the dungeon. It covers the gun list, three jam-priced
 * upgrades (damage, coin, critical), jam grants, a package button and the dungeon entry button.
 * OnEnable registers the instance and calls StoreRefresh, which repaints each section from
 * GameDataManager state; most action handlers change GameDataManager, save, then repaint. The
 * shared flag isOutStoreNow selects the mode: when it is false, most controls are dimmed to half
 * alpha and disabled, and tapping a gun opens an info popup instead. Buying a gun takes two steps:
 * GetBtnGunBuyOrEquip opens a popup that records buyINDEX, and GetBtnPopupBUY later charges for
 * that index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class StoreUI : MonoBehaviour {

    /// <summary>
    /// Static handle assigned in OnEnable, so it points at the most recently enabled store; nothing
    /// here clears it when the object is disabled.
    /// </summary>
    public static StoreUI Instance;

    /// <summary>
    /// Package button; PKGBtnSoldOutCheck leaves it interactable only while no-ads mode is off, so
    /// it greys out once GetBtnPackage has run.
    /// </summary>
    public Button btn_PKG;

    /// <summary>
    /// Colour of the "+N" upgraded-damage labels; a half-alpha copy of it is used wherever a gun
    /// row is dimmed.
    /// </summary>
    public Color upgradedColor;

    /// <summary>
    /// Colour of the "Equipped" label on whichever slot matches i_gun_equiped_index.
    /// </summary>
    public Color equippedColor;
    /// <summary>
    /// These arrays are parallel and indexed by gun slot. GUNStoreBTNSetting loops up to
    /// is_opened_gun.Length, and slots 7 and 8 are also addressed by fixed index, so each array
    /// needs at least that many entries, including at least 9.
    /// </summary>
    public Button[] btn_GUN;
    /// <summary>
    /// Jam price per slot, compared against i_jam for affordability and shown through
    /// BigIn.Tostringbig; the popup ignores it for slots 7 and 8.
    /// </summary>
    public int[] i_gunPriceJAM;
    public Image[] imgBorderSelected;
    public Text[] textGunName;
    public Image[] imgGUN;
    public Image[] imgBulletIcon;
    public Text[] textDamage;
    public Text[] textUpgradedDMG;
    public Image[] imgJAMIcon;
    public Text[] textJAMPrice;
    public Text[] textEquip;
    /// <summary>
    /// Shown by GetBtnDungeonIn during the one-second delay before the scene reload.
    /// </summary>
    public GameObject goLoading;
    /// <summary>
    /// Backdrop image shared by the buy-gun popup and the info popup; each open and close animates
    /// its alpha.
    /// </summary>
    public Image imgFade;

    public RectTransform rtPopupBuyGun;
    /// <summary>
    /// One preview object per gun slot; GetBtnGUNBUYpopup hides them all and then shows only the
    /// selected one.
    /// </summary>
    public GameObject[] go_pu_ImgGUN;
    public Text text_atkValue;
    public Text text_pu_jamPrice;
    public GameObject go_pu_BtnJAM;
    public GameObject go_pu_BTNInapp;
    public GameObject go_pu_BTNFloor;
    public Text text_pu_btnFloor;

    /// <summary>
    /// Info popup opened when a gun is tapped while isOutStoreNow is false.
    /// </summary>
    public RectTransform rtOutInfo;
    /// <summary>
    /// Slot chosen in the last GetBtnGUNBUYpopup call; GetBtnPopupBUY charges and unlocks this
    /// slot, so it must be set before the popup's buy button can be pressed.
    /// </summary>
    private int buyINDEX;

    [Space]
    public Button btn_DMGUpgrade;
    public Image img_icon_DMG;
    public Text text_DMGLevel;
    public Text text_DMGInfo;
    public Image img_icon_jam_DMG;
    public Text text_price_DMG;
    [Space]
    public Button btn_coinUpgrade;
    public Image img_icon_coin;
    public Text text_coinLevel;
    public Text text_coinInfo;
    public Image img_icon_jam_coin;
    public Text text_price_coin;
    [Space]
    public Button btn_criticalUpgrade;
    public Image img_icon_critical;
    public Text text_criticalLevel;
    public Text text_criticalInfo;
    public Image img_icon_jam_critical;
    public Text text_price_critical;

    /// <summary>
    /// Visible only in out-store mode, as set by OutsideCheck.
    /// </summary>
    public Button btn_DungeonIn;

    void OnEnable()
    {
        // Instance is assigned before the refresh, so anything reached from StoreRefresh that
        // looks up StoreUI.Instance already finds this object.
        Instance = this;
        StoreRefresh();
    }

    /// <summary>
    /// Repaints every store section from current data; handlers call it after changing jam or
    /// levels so that affordability and labels stay in step.
    /// </summary>
    public void StoreRefresh()
    {
        PKGBtnSoldOutCheck();
        GUNStoreBTNSetting();
        DMGUpgradeSetting();
        CoinUpgradeSetting();
        CriticalUpgradeSetting();
        OutsideCheck();
    }

    /// <summary>
    /// Turns on no-ads mode and grants 200000 jam, saving each change. The closing refresh disables
    /// the package button and re-evaluates which purchases are now affordable.
    /// </summary>
    public void GetBtnPackage()
    {
        AdsMode.Instance.isNoadsMode = true;
        AdsMode.Instance.DataSaveAdsMode();

        GameDataManager.Instance.i_jam += 200000;
        InGameUIManager.Instance.JamAnimation();
        GameDataManager.Instance.DataSaveCoinJam();
        StoreRefresh();
    }

    /// <summary>
    /// Package button state mirrors the saved no-ads flag, so after a restart it stays disabled
    /// once the package has been taken.
    /// </summary>
    private void PKGBtnSoldOutCheck()
    {
        if (AdsMode.Instance.isNoadsMode == false)
        {
            btn_PKG.interactable = true;
        }
        else
        {
            btn_PKG.interactable = false;
        }
    }

    /// <summary>
    /// Fixed jam grants (200000, 4000000 and 10000000 across the three methods), each saved at once
    /// and followed by a refresh so newly affordable items light up.
    /// </summary>
    public void GetBtnJAM1()
    {
        GameDataManager.Instance.i_jam = GameDataManager.Instance.i_jam + 200000;
        InGameUIManager.Instance.JamAnimation();
        GameDataManager.Instance.DataSaveCoinJam();
        StoreRefresh();
    }

    public void GetBtnJAM2()
    {
        GameDataManager.Instance.i_jam = GameDataManager.Instance.i_jam + 4000000;
        InGameUIManager.Instance.JamAnimation();
        GameDataManager.Instance.DataSaveCoinJam();
        StoreRefresh();
    }

    public void GetBtnJAM3()
    {
        GameDataManager.Instance.i_jam = GameDataManager.Instance.i_jam + 10000000;
        InGameUIManager.Instance.JamAnimation();
        GameDataManager.Instance.DataSaveCoinJam();
        StoreRefresh();
    }






    private void GUNStoreBTNSetting()
    {

        // White with half alpha; as a Graphic colour it tints the image or text, which leaves it
        // half-transparent, the look used for any unavailable item.
        Color myTransparency = new Color(1, 1, 1, 0.5f);

        // Every slot is painted here, including 7 and 8, but InappGunSetting and FloorGunSetting
        // overwrite those two afterwards.
        for(int i = 0; i < GameDataManager.Instance.is_opened_gun.Length; i++)
        {
            // The "+N" bonus is hidden until the damage upgrade has been bought at least once.
            if(GameDataManager.Instance.i_OutStoreDMGLevel < 1)
            {
                textUpgradedDMG[i].gameObject.SetActive(false);
            }
            else
            {
                textUpgradedDMG[i].gameObject.SetActive(true);
                // Base damage per slot, used only for this label; any index above 8 keeps 0 and
                // would show "+0.0".
                float dmg = 0f;
                if(i == 0)
                {
                    dmg = 2f;
                }
                if(i == 1)
                {
                    dmg = 40;
                }
                if(i == 2)
                {
                    dmg = 100;
                }
                if (i == 3)
                {
                    dmg = 200;
                }
                if (i == 4)
                {
                    dmg = 500;
                }
                if (i == 5)
                {
                    dmg = 1000;
                }
                if (i == 6)
                {
                    dmg = 2000;
                }
                if (i == 7)
                {
                    dmg = 2000;
                }
                if (i == 8)
                {
                    dmg = 10000;
                }
                // Bonus fraction is (level + 1) × 5%. For example, at level 3 it is 4 × 0.05 =
                // 0.2, so slot 2 (base 100) shows "+20.0". This matches the "Damage +20%" text
                // built in DMGUpgradeSetting.
                float upgradeValue = (GameDataManager.Instance.i_OutStoreDMGLevel + 1) * 0.05f;
                dmg = dmg * upgradeValue;
                textUpgradedDMG[i].text = "+" + dmg.ToString("N1");
            }

            // Border and interactable are reset first so that state from a previous refresh does
            // not linger on slots whose branch doesn't set them.
            imgBorderSelected[i].gameObject.SetActive(false);
            btn_GUN[i].interactable = true; // default

            // Outside out-store mode, every slot is disabled and dimmed. Owned guns show "Equip"
            // and locked ones show their price. The equipped gun is then restored to full colour
            // with its border and "Equipped", yet stays non-interactable.
            if (GameDataManager.Instance.isOutStoreNow == false)
            {
                btn_GUN[i].interactable = false;
                textGunName[i].color = myTransparency;
                imgGUN[i].color = myTransparency;
                imgBulletIcon[i].color = myTransparency;
                textDamage[i].color = myTransparency;

                // Color is a struct, so this copy gets its alpha changed without altering the
                // upgradedColor field.
                Color fadedUpgradedColor = upgradedColor;
                fadedUpgradedColor.a = 0.5f;

                textUpgradedDMG[i].color = fadedUpgradedColor;

                if(GameDataManager.Instance.is_opened_gun[i] == true)
                {
                    textEquip[i].gameObject.SetActive(true);
                    textEquip[i].text = "Equip";
                    textEquip[i].color = myTransparency;
                    imgJAMIcon[i].gameObject.SetActive(false);
                    textJAMPrice[i].gameObject.SetActive(false);
                }
                else
                {
                    textEquip[i].gameObject.SetActive(false);
                    imgJAMIcon[i].gameObject.SetActive(true);
                    imgJAMIcon[i].color = myTransparency;
                    textJAMPrice[i].gameObject.SetActive(true);
                    textJAMPrice[i].text = BigIn.Tostringbig(i_gunPriceJAM[i]);
                    textJAMPrice[i].color = myTransparency;
                }

                if (GameDataManager.Instance.i_gun_equiped_index == i) // equip
                {
                    textGunName[i].color = Color.white;
                    imgGUN[i].color = Color.white;
                    imgBulletIcon[i].color = Color.white;
                    textDamage[i].color = Color.white;
                    imgBorderSelected[i].gameObject.SetActive(true);
                    textEquip[i].text = "Equipped";
                    textEquip[i].color = equippedColor;
                    
                }
                // Skips the out-store branch below, which would otherwise re-enable and recolour
                // the slot.
                continue;
            }


            // below, outstore on mode -------------------------------------------------------
            if (GameDataManager.Instance.is_opened_gun[i] == true)
            {
                // Owned gun in out-store mode: shown at full colour with its "Equip" or "Equipped"
                // label; its button stays interactable from the default set above.
                textGunName[i].color = Color.white;
                imgGUN[i].color = Color.white;
                imgBulletIcon[i].color = Color.white;
                textDamage[i].color = Color.white;
                textUpgradedDMG[i].color = upgradedColor;

                imgJAMIcon[i].gameObject.SetActive(false);
                textJAMPrice[i].gameObject.SetActive(false);
                textEquip[i].gameObject.SetActive(true);
                textEquip[i].color = Color.white;

                if (GameDataManager.Instance.i_gun_equiped_index == i) // equip
                {
                    imgBorderSelected[i].gameObject.SetActive(true);
                    textEquip[i].text = "Equipped";
                    textEquip[i].color = equippedColor;
                }
                else
                {
                    textEquip[i].text = "Equip";
                    textEquip[i].color = Color.white;
                }
            }
            else // locked
            {
                // Locked gun: the row is dimmed and the price is shown. Price and icon turn white
                // only if the player can pay, and the button stays enabled only then.
                textGunName[i].color = myTransparency;
                imgGUN[i].color = myTransparency;
                imgBulletIcon[i].color = myTransparency;
                textDamage[i].color = myTransparency;
                Color fadedUpgradedColor = upgradedColor;
                fadedUpgradedColor.a = 0.5f;
                textUpgradedDMG[i].color = fadedUpgradedColor;

                imgJAMIcon[i].gameObject.SetActive(true);
                imgJAMIcon[i].color = myTransparency;
                textJAMPrice[i].gameObject.SetActive(true);
                textJAMPrice[i].text = BigIn.Tostringbig(i_gunPriceJAM[i]);
                textJAMPrice[i].color = myTransparency;

                textEquip[i].gameObject.SetActive(false);

                // For example, with i_jam 500 and a price of 1000 the button is disabled; at
                // exactly 1000 it stays enabled, because the test is >=.
                if (GameDataManager.Instance.i_jam >= i_gunPriceJAM[i])
                {
                    imgJAMIcon[i].color = Color.white;
                    textJAMPrice[i].color = Color.white;
                }
                else
                {
                    btn_GUN[i].interactable = false;
                }
            }
        }

        // Must run after the loop, since both methods overwrite what the loop wrote for slots 7
        // and 8.
        InappGunSetting(); // 인앱전용 무기
        FloorGunSetting(); // 대마법사 무기
    }


    /// <summary>
    /// Slot 7 never shows a jam price; its textEquip label carries "$2.99", "Equip" or "Equipped"
    /// instead. The button stays interactable in both modes, unlike slot 8.
    /// </summary>
    void InappGunSetting()
    {
        imgJAMIcon[7].gameObject.SetActive(false);
        textJAMPrice[7].gameObject.SetActive(false);
        textEquip[7].gameObject.SetActive(true);

        // In out-store mode the gun art is always at full colour; only the label and border differ
        // between owned, equipped and unowned states.
        if (GameDataManager.Instance.isOutStoreNow == true)
        {
            btn_GUN[7].interactable = true;

            if(GameDataManager.Instance.is_opened_gun[7] == true)
            {
                if (GameDataManager.Instance.i_gun_equiped_index == 7) // equip
                {
                    textGunName[7].color = Color.white;
                    imgGUN[7].color = Color.white;
                    imgBulletIcon[7].color = Color.white;
                    textDamage[7].color = Color.white;
                    imgBorderSelected[7].gameObject.SetActive(true);
                    textEquip[7].text = "Equipped";
                    textEquip[7].color = equippedColor;
                }
                else
                {
                    textGunName[7].color = Color.white;
                    imgGUN[7].color = Color.white;
                    imgBulletIcon[7].color = Color.white;
                    textDamage[7].color = Color.white;
                    imgBorderSelected[7].gameObject.SetActive(false);
                    textEquip[7].text = "Equip";
                    textEquip[7].color = Color.white;
                }
            }
            else
            {
                Debug.Log("아웃스토어 - 구매 안함.");

                textGunName[7].color = Color.white;
                imgGUN[7].color = Color.white;
                imgBulletIcon[7].color = Color.white;
                textDamage[7].color = Color.white;
                imgBorderSelected[7].gameObject.SetActive(false);
                textEquip[7].text = "$2.99";
                textEquip[7].color = Color.white;
            }
            
        }
        else
        {
            // Outside out-store mode the art is dimmed, but the button stays enabled and the price
            // label stays white.
            btn_GUN[7].interactable = true;

            Color myTransparency = new Color(1, 1, 1, 0.5f);
            textGunName[7].color = myTransparency;
            imgGUN[7].color = myTransparency;
            imgBulletIcon[7].color = myTransparency;
            textDamage[7].color = myTransparency;

            imgBorderSelected[7].gameObject.SetActive(false);
            textEquip[7].text = "$2.99";
            textEquip[7].color = Color.white;
            
        }
    }


    /// <summary>
    /// Fades the backdrop from alpha 0 to 0.8 and scales the info panel from zero to full size,
    /// both over 0.3 seconds.
    /// </summary>
    private void OutStoreInfoPopupOpen()
    {
        imgFade.gameObject.SetActive(true);
        imgFade.color = new Color(0, 0, 0, 0);
        imgFade.DOFade(0.8f, 0.3f);

        rtOutInfo.gameObject.SetActive(true);
        rtOutInfo.localScale = Vector2.zero;
        rtOutInfo.DOScale(1, 0.3f);
    }

    /// <summary>
    /// Both objects are deactivated in OnComplete so they remain visible until their 0.3-second
    /// tweens finish.
    /// </summary>
    public void OutStorInfoPopupClose()
    {
        imgFade.DOFade(0f, 0.3f).OnComplete(() => {
            imgFade.gameObject.SetActive(false);
        });

        rtOutInfo.DOScale(0f, 0.3f).OnComplete(() => {
            rtOutInfo.gameObject.SetActive(false);
        });
    }








    /// <summary>
    /// Slot 8 is unlocked by floor progress rather than jam; its label reads "Need 100F" until
    /// owned. Outside out-store mode, the button and label are disabled and dimmed.
    /// </summary>
    void FloorGunSetting()
    {
        imgJAMIcon[8].gameObject.SetActive(false);
        textJAMPrice[8].gameObject.SetActive(false);
        textEquip[8].gameObject.SetActive(true);

        if(GameDataManager.Instance.isOutStoreNow == true)
        {
            btn_GUN[8].interactable = true;
            if (GameDataManager.Instance.is_opened_gun[8] == true)
            {
                if (GameDataManager.Instance.i_gun_equiped_index == 8) // equip
                {
                    textGunName[8].color = Color.white;
                    imgGUN[8].color = Color.white;
                    imgBulletIcon[8].color = Color.white;
                    textDamage[8].color = Color.white;
                    imgBorderSelected[8].gameObject.SetActive(true);
                    textEquip[8].text = "Equipped";
                    textEquip[8].color = equippedColor;
                }
                else
                {
                    textGunName[8].color = Color.white;
                    imgGUN[8].color = Color.white;
                    imgBulletIcon[8].color = Color.white;
                    textDamage[8].color = Color.white;
                    imgBorderSelected[8].gameObject.SetActive(false);
                    textEquip[8].text = "Equip";
                    textEquip[8].color = Color.white;
                }
            }
            else
            {
                Debug.Log("아웃스토어 - 구매 안함.");

                textGunName[8].color = Color.white;
                imgGUN[8].color = Color.white;
                imgBulletIcon[8].color = Color.white;
                textDamage[8].color = Color.white;
                imgBorderSelected[8].gameObject.SetActive(false);
                textEquip[8].text = "Need 100F";
                textEquip[8].color = Color.white;
            }
        }
        else
        {
            // Unlike slot 7, this slot is non-interactable outside out-store mode.
            btn_GUN[8].interactable = false;

            Color myTransparency = new Color(1, 1, 1, 0.5f);
            textGunName[8].color = myTransparency;
            imgGUN[8].color = myTransparency;
            imgBulletIcon[8].color = myTransparency;
            textDamage[8].color = myTransparency;

            imgBorderSelected[8].gameObject.SetActive(false);
            textEquip[8].text = "Need 100F";
            textEquip[8].color = myTransparency;

        }
    }














    /// <summary>
    /// Opens the buy popup for slot num and picks the purchase button by slot. DOFade with duration
    /// 0 sets the backdrop alpha to 0 at once, so the 0.7 fade always starts from clear.
    /// </summary>
    void GetBtnGUNBUYpopup(int num)
    {
        imgFade.DOFade(0f, 0f);
        imgFade.gameObject.SetActive(true);
        imgFade.DOFade(0.7f, 0.3f);

        rtPopupBuyGun.gameObject.SetActive(true);
        rtPopupBuyGun.localScale = Vector2.zero;
        rtPopupBuyGun.DOScale(1, 0.5f);

        // All previews are hidden first so only one gun image shows; num must be a valid index
        // into go_pu_ImgGUN.
        for (int i = 0; i < go_pu_ImgGUN.Length; i++)
        {
            go_pu_ImgGUN[i].SetActive(false);
        }

        Debug.Log("INT NUM = " + num);

        go_pu_ImgGUN[num].SetActive(true);


        // Attack value shown in the popup. This table is separate from the base-damage table in
        // GUNStoreBTNSetting, and changing one does not change the other.
        int atkValue = 0;

        if(num == 0)
        {
            atkValue = 20;
        }
        if (num == 1)
        {
            atkValue = 400;
        }
        if (num == 2)
        {
            atkValue = 1000;
        }
        if (num == 3)
        {
            atkValue = 1500;
        }
        if (num == 4)
        {
            atkValue = 3000;
        }
        if (num == 5)
        {
            atkValue = 5000;
        }
        if (num == 6)
        {
            atkValue = 10000;
        }
        if (num == 7)
        {
            atkValue = 10000;
        }
        if (num == 8)
        {
            atkValue = 100000;
        }

        


        text_atkValue.text = atkValue.ToString();

        // Slots 0–6 get the jam button with that slot's price, slot 7 gets the in-app button, and
        // slot 8 gets the floor-unlock button.
        if (num < 7)
        {
            go_pu_BtnJAM.SetActive(true);
            go_pu_BTNInapp.SetActive(false);
            go_pu_BTNFloor.SetActive(false);
            text_pu_jamPrice.text = BigIn.Tostringbig(i_gunPriceJAM[num]);
        }
        if(num == 7)
        {
            go_pu_BtnJAM.SetActive(false);
            go_pu_BTNInapp.SetActive(true);
            go_pu_BTNFloor.SetActive(false);
        }
        if(num == 8)
        {
            go_pu_BtnJAM.SetActive(false);
            go_pu_BTNInapp.SetActive(false);
            go_pu_BTNFloor.SetActive(true);
            // Same 100-floor threshold that GetBtnFloorGunUnlcok checks again before unlocking.
            if (GameDataManager.Instance.i_maxFloor < 100)
            {
                go_pu_BTNFloor.GetComponent<Button>().interactable = false;
                text_pu_btnFloor.text = "Clear 100F";
            }
            else
            {
                go_pu_BTNFloor.GetComponent<Button>().interactable = true;
                text_pu_btnFloor.text = "Unlock!";
            }
        }

        // Recorded last; GetBtnPopupBUY reads it later to know which slot to charge and unlock.
        buyINDEX = num;
    }

    /// <summary>
    /// Rechecks the floor requirement rather than trusting the popup button's state. On success it
    /// unlocks slot 8, equips it, saves and closes the popup; otherwise it only refreshes.
    /// </summary>
    public void GetBtnFloorGunUnlcok()
    {
        if(GameDataManager.Instance.i_maxFloor >= 100)
        {
            GameDataManager.Instance.is_opened_gun[8] = true;
            GameDataManager.Instance.i_gun_equiped_index = 8;
            GameDataManager.Instance.DataSaveOutstore();
            GUNStoreBTNSetting();
            PopupClose();
        }

        StoreRefresh();
    }

    /// <summary>
    /// The backdrop is hidden immediately with no fade, while the popup scales to zero over 0.3
    /// seconds before being deactivated.
    /// </summary>
    public void PopupClose()
    {
        imgFade.gameObject.SetActive(false);
        rtPopupBuyGun.DOScale(0, 0.3f).OnComplete(() =>
        {
            rtPopupBuyGun.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Charges i_gunPriceJAM[buyINDEX] and relies on the affordability check made in
    /// GetBtnGunBuyOrEquip before the popup opened. The jam button it belongs to is only shown for
    /// slots 0–6.
    /// </summary>
    public void GetBtnPopupBUY()
    {
        GameDataManager.Instance.i_jam = GameDataManager.Instance.i_jam - i_gunPriceJAM[buyINDEX];
        // The jam total is saved before ownership and equip state, in its own save call.
        InGameUIManager.Instance.JamUpdatedCuzUsed();
        GameDataManager.Instance.DataSaveCoinJam();

        GameDataManager.Instance.is_opened_gun[buyINDEX] = true;
        GameDataManager.Instance.i_gun_equiped_index = buyINDEX;
        GameDataManager.Instance.DataSaveOutstore();
        // GUNStoreBTNSetting is redundant with the StoreRefresh below but repaints the gun list
        // right away.
        GUNStoreBTNSetting();
        PopupClose();

        StoreRefresh();
    }



    /// <summary>
    /// Outside out-store mode this only opens the info popup. For an owned gun, it equips the gun
    /// unless it is already equipped. For an unowned gun, it opens the buy popup.
    /// </summary>
    public void GetBtnGunBuyOrEquip(int index)
    {
        if(GameDataManager.Instance.isOutStoreNow == false)
        {
            OutStoreInfoPopupOpen();
            return;
        }

        if(GameDataManager.Instance.is_opened_gun[index] == true)
        {
            // equip to gun
            if(GameDataManager.Instance.i_gun_equiped_index == index)
            {
                // Tapping the already-equipped gun does nothing, so no save or repaint happens.
                return;
            }

            // The equip path saves and repaints only the gun list, then returns before
            // StoreRefresh.
            GameDataManager.Instance.i_gun_equiped_index = index;
            GameDataManager.Instance.DataSaveOutstore();
            GUNStoreBTNSetting();
            return;
        }
        else
        {
            // Slots 7 and 8 always open the popup regardless of jam, because their popup buttons
            // are the in-app and floor-unlock ones rather than a jam charge.
            if (GameDataManager.Instance.i_jam >= i_gunPriceJAM[index] || index >= 7)
            {
                GetBtnGUNBUYpopup(index);
            }
        }

        // Reached only for an unowned gun, whether or not a popup opened.
        StoreRefresh();
    }

    /// <summary>
    /// This method itself takes no payment. If slot 7 is owned, it just equips the gun (or does
    /// nothing if already equipped); otherwise it marks the gun owned, equips it, saves, closes the
    /// buy popup and refreshes.
    /// </summary>
    public void GetBtnInappGun()
    {
        if (GameDataManager.Instance.is_opened_gun[7] == true)
        {
            // equip to gun
            if (GameDataManager.Instance.i_gun_equiped_index == 7)
            {
                return;
            }

            GameDataManager.Instance.i_gun_equiped_index = 7;
            GameDataManager.Instance.DataSaveOutstore();
            GUNStoreBTNSetting();
        }
        else
        {
            GameDataManager.Instance.is_opened_gun[7] = true;
            GameDataManager.Instance.i_gun_equiped_index = 7;
            GameDataManager.Instance.DataSaveOutstore();
            // 장비가 바뀐 것을 바로 받음.
            GUNStoreBTNSetting();
            PopupClose();
            StoreRefresh();
        }
    }



















    /// <summary>
    /// Price is level² × 500, except level 0 costs 100. Examples: level 1 → 500, level 2 → 2000,
    /// level 3 → 4500. The info text shows the bonus the next level would give.
    /// </summary>
    private void DMGUpgradeSetting()
    {
        Color myTransparency = new Color(1, 1, 1, 0.5f);

        int price = GameDataManager.Instance.i_OutStoreDMGLevel * GameDataManager.Instance.i_OutStoreDMGLevel * 500;

        if(GameDataManager.Instance.i_OutStoreDMGLevel == 0)
        {
            price = 100;
        }

        text_DMGLevel.text = "Lv." + GameDataManager.Instance.i_OutStoreDMGLevel;
        text_price_DMG.text = BigIn.Tostringbig(price);
        // For example, level 0 shows "Damage +5%" and level 3 shows "Damage +20%", the same factor
        // as the "+N" gun labels.
        int value = (GameDataManager.Instance.i_OutStoreDMGLevel + 1) * 5;
        text_DMGInfo.text = "Damage +" + value + "%";

        // From level 1 on, only the price and jam icon dim when the upgrade is unavailable; the
        // icon, level and info stay as they were. At level 0 the whole row dims.
        if(GameDataManager.Instance.i_OutStoreDMGLevel >= 1)
        {
            if(GameDataManager.Instance.i_jam >= price)
            {
                btn_DMGUpgrade.interactable = true;

                img_icon_DMG.color = Color.white;
                text_DMGLevel.color = Color.white;
                text_DMGInfo.color = Color.white;
                img_icon_jam_DMG.color = Color.white;
                text_price_DMG.color = Color.white;
            }
            else
            {
                btn_DMGUpgrade.interactable = false;
                img_icon_jam_DMG.color = myTransparency;
                text_price_DMG.color = myTransparency;
            }

            // Checked after affordability, so leaving out-store mode disables the button even when
            // the player can pay.
            if(GameDataManager.Instance.isOutStoreNow == false)
            {
                btn_DMGUpgrade.interactable = false;
                img_icon_jam_DMG.color = myTransparency;
                text_price_DMG.color = myTransparency;
            }
        }
        else
        {
            if (GameDataManager.Instance.i_jam >= price)
            {
                btn_DMGUpgrade.interactable = true;

                img_icon_DMG.color = Color.white;
                text_DMGLevel.color = Color.white;
                text_DMGInfo.color = Color.white;
                img_icon_jam_DMG.color = Color.white;
                text_price_DMG.color = Color.white;

                if (GameDataManager.Instance.isOutStoreNow == false)
                {
                    btn_DMGUpgrade.interactable = false;

                    img_icon_DMG.color = myTransparency;
                    text_DMGLevel.color = myTransparency;
                    text_DMGInfo.color = myTransparency;
                    img_icon_jam_DMG.color = myTransparency;
                    text_price_DMG.color = myTransparency;
                }
            }
            else
            {
                btn_DMGUpgrade.interactable = false;

                img_icon_DMG.color = myTransparency;
                text_DMGLevel.color = myTransparency;
                text_DMGInfo.color = myTransparency;
                img_icon_jam_DMG.color = myTransparency;
                text_price_DMG.color = myTransparency;
            }
        }
    }


    /// <summary>
    /// Same price rule and layout as the damage row: 100 at level 0, level² × 500 after that. The
    /// info text shows "(level + 1) × 5%" more coins.
    /// </summary>
    private void CoinUpgradeSetting()
    {
        int price = GameDataManager.Instance.i_OutStoreCoinLevel * GameDataManager.Instance.i_OutStoreCoinLevel * 500;

        if (GameDataManager.Instance.i_OutStoreCoinLevel == 0)
        {
            price = 100;
        }

        text_coinLevel.text = "Lv." + GameDataManager.Instance.i_OutStoreCoinLevel;
        text_price_coin.text = BigIn.Tostringbig(price);

        Color myTransparency = new Color(1, 1, 1, 0.5f);


        int value = (GameDataManager.Instance.i_OutStoreCoinLevel + 1) * 5;
        text_coinInfo.text = "Get Coin +" + value + "%";

        if (GameDataManager.Instance.i_OutStoreCoinLevel >= 1)
        {
            if(GameDataManager.Instance.i_jam >= price)
            {
                btn_coinUpgrade.interactable = true;

                img_icon_coin.color = Color.white;
                text_coinLevel.color = Color.white;
                text_coinInfo.color = Color.white;
                img_icon_jam_coin.color = Color.white;
                text_price_coin.color = Color.white;

                // Here the mode check sits inside the affordable branch; the unaffordable branch
                // already disables the button.
                if (GameDataManager.Instance.isOutStoreNow == false)
                {
                    btn_coinUpgrade.interactable = false;
                    img_icon_jam_coin.color = myTransparency;
                    text_price_coin.color = myTransparency;
                }
            }
            else
            {
                btn_coinUpgrade.interactable = false;
                img_icon_jam_coin.color = myTransparency;
                text_price_coin.color = myTransparency;
            }
        }
        else
        {
            if (GameDataManager.Instance.i_jam >= price)
            {
                btn_coinUpgrade.interactable = true;

                img_icon_coin.color = Color.white;
                text_coinLevel.color = Color.white;
                text_coinInfo.color = Color.white;
                img_icon_jam_coin.color = Color.white;
                text_price_coin.color = Color.white;

                if (GameDataManager.Instance.isOutStoreNow == false)
                {
                    btn_coinUpgrade.interactable = false;

                    img_icon_coin.color = myTransparency;
                    text_coinLevel.color = myTransparency;
                    text_coinInfo.color = myTransparency;
                    img_icon_jam_coin.color = myTransparency;
                    text_price_coin.color = myTransparency;
                }
            }
            else
            {
                btn_coinUpgrade.interactable = false;

                img_icon_coin.color = myTransparency;
                text_coinLevel.color = myTransparency;
                text_coinInfo.color = myTransparency;
                img_icon_jam_coin.color = myTransparency;
                text_price_coin.color = myTransparency;
            }
        }
    }


    /// <summary>
    /// Same price rule as the other rows, but the critical bonus steps by 100% per level.
    /// </summary>
    private void CriticalUpgradeSetting()
    {
        int price = GameDataManager.Instance.i_OutStoreCriticalLevel * GameDataManager.Instance.i_OutStoreCriticalLevel * 500;

        if (GameDataManager.Instance.i_OutStoreCriticalLevel == 0)
        {
            price = 100;
        }

        text_criticalLevel.text = "Lv." + GameDataManager.Instance.i_OutStoreCriticalLevel;
        text_price_critical.text = BigIn.Tostringbig(price);

        Color myTransparency = new Color(1, 1, 1, 0.5f);

        // For example, level 0 shows "Critical DMG +100%" and level 2 shows "Critical DMG +300%".
        int value = (GameDataManager.Instance.i_OutStoreCriticalLevel + 1) * 100;
        text_criticalInfo.text = "Critical DMG +" + value + "%";

        if (GameDataManager.Instance.i_OutStoreCriticalLevel >= 1)
        {
            if (GameDataManager.Instance.i_jam >= price)
            {
                btn_criticalUpgrade.interactable = true;

                img_icon_critical.color = Color.white;
                text_criticalLevel.color = Color.white;
                text_criticalInfo.color = Color.white;
                img_icon_jam_critical.color = Color.white;
                text_price_critical.color = Color.white;

                if (GameDataManager.Instance.isOutStoreNow == false)
                {
                    btn_criticalUpgrade.interactable = false;
                    img_icon_jam_critical.color = myTransparency;
                    text_price_critical.color = myTransparency;
                }
            }
            else
            {
                btn_criticalUpgrade.interactable = false;
                img_icon_jam_critical.color = myTransparency;
                text_price_critical.color = myTransparency;
            }
        }
        else
        {
            if (GameDataManager.Instance.i_jam >= price)
            {
                btn_criticalUpgrade.interactable = true;

                img_icon_critical.color = Color.white;
                text_criticalLevel.color = Color.white;
                text_criticalInfo.color = Color.white;
                img_icon_jam_critical.color = Color.white;
                text_price_critical.color = Color.white;

                if (GameDataManager.Instance.isOutStoreNow == false)
                {
                    btn_criticalUpgrade.interactable = false;

                    img_icon_critical.color = myTransparency;
                    text_criticalLevel.color = myTransparency;
                    text_criticalInfo.color = myTransparency;
                    img_icon_jam_critical.color = myTransparency;
                    text_price_critical.color = myTransparency;
                }
            }
            else
            {
                btn_criticalUpgrade.interactable = false;

                img_icon_critical.color = myTransparency;
                text_criticalLevel.color = myTransparency;
                text_criticalInfo.color = myTransparency;
                img_icon_jam_critical.color = myTransparency;
                text_price_critical.color = myTransparency;
            }
        }
    }


    /// <summary>
    /// Uses the same price formula as DMGUpgradeSetting, so the charge matches the displayed price.
    /// The mode gate is the button's interactable state set there. Jam is saved, then the level
    /// rises and is saved, and StoreRefresh reprices the row for the next level.
    /// </summary>
    public void GetBtnOutStoreDMGUpgrade()
    {
        int price = GameDataManager.Instance.i_OutStoreDMGLevel * GameDataManager.Instance.i_OutStoreDMGLevel * 500;

        if (GameDataManager.Instance.i_OutStoreDMGLevel == 0)
        {
            price = 100;
        }

        // If the balance is short nothing changes, but the row is still repainted.
        if (GameDataManager.Instance.i_jam >= price)
        {
            GameDataManager.Instance.i_jam = GameDataManager.Instance.i_jam - price;
            GameDataManager.Instance.DataSaveCoinJam();
            InGameUIManager.Instance.JamUpdatedCuzUsed();
            GameDataManager.Instance.i_OutStoreDMGLevel += 1;
            GameDataManager.Instance.DataSaveOutstore();
        }

        StoreRefresh();
    }


    /// <summary>
    /// Same flow as the damage upgrade, applied to the coin level.
    /// </summary>
    public void GetBtnOutStoreCoinUpgrade()
    {
        int price = GameDataManager.Instance.i_OutStoreCoinLevel * GameDataManager.Instance.i_OutStoreCoinLevel * 500;

        if (GameDataManager.Instance.i_OutStoreCoinLevel == 0)
        {
            price = 100;
        }

        if (GameDataManager.Instance.i_jam >= price)
        {
            GameDataManager.Instance.i_jam = GameDataManager.Instance.i_jam - price;
            GameDataManager.Instance.DataSaveCoinJam();
            InGameUIManager.Instance.JamUpdatedCuzUsed();
            GameDataManager.Instance.i_OutStoreCoinLevel += 1;
            GameDataManager.Instance.DataSaveOutstore();
        }

        StoreRefresh();
    }


    /// <summary>
    /// Same flow as the damage upgrade, applied to the critical level.
    /// </summary>
    public void GetBtnOutStoreCriticalUpgrade()
    {
        int price = GameDataManager.Instance.i_OutStoreCriticalLevel * GameDataManager.Instance.i_OutStoreCriticalLevel * 500;

        if (GameDataManager.Instance.i_OutStoreCriticalLevel == 0)
        {
            price = 100;
        }

        if (GameDataManager.Instance.i_jam >= price)
        {
            GameDataManager.Instance.i_jam = GameDataManager.Instance.i_jam - price;
            GameDataManager.Instance.DataSaveCoinJam();
            InGameUIManager.Instance.JamUpdatedCuzUsed();
            GameDataManager.Instance.i_OutStoreCriticalLevel += 1;
            GameDataManager.Instance.DataSaveOutstore();
        }

        StoreRefresh();
    }

    /// <summary>
    /// The dungeon button shows only in out-store mode, so it disappears once GetBtnDungeonIn has
    /// cleared the flag.
    /// </summary>
    void OutsideCheck()
    {
        if (GameDataManager.Instance.isOutStoreNow == false)
        {
            btn_DungeonIn.gameObject.SetActive(false);
        }
        else
        {
            btn_DungeonIn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the loading overlay, clears isOutStoreNow and saves it before the reload, so the
    /// reloaded scene reads the flag as false. Invoke looks up the method by its string name, so
    /// SceneReload must keep that exact name.
    /// </summary>
    public void GetBtnDungeonIn()
    {
        goLoading.SetActive(true);
        GameDataManager.Instance.isOutStoreNow = false;
        GameDataManager.Instance.DataSaveOutstore();
        Invoke("SceneReload", 1f);
    }

    public void SceneReload()
    {
        // The scene named "main" must be in the build settings for LoadScene to find it; reloading
        // rebuilds the scene's objects, and this store's OnEnable then runs again if it starts
        // enabled.
        SceneManager.LoadScene("main");
    }

}
