/*
 * Drives the in-game HUD: on enable it registers itself as the static Instance, caps the frame
 * rate at 60, starts background music, writes the coin, jam and floor text from GameDataManager,
 * calls EnemyManager.EnemySpawn and opens the GDPR panel until it is agreed. Other systems call in
 * to redraw the normal or boss HP bars, swap between those two layouts, and refresh the counters
 * after kills or spending. After a kill, pooled coin and jam sprites burst out and fly to their
 * counters, and each arrival flashes the counter and rewrites its text. Every refresh ends in
 * ButtonsUpdate, which can open a one-time new-gun popup. All popups share the imgFade backdrop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;
using EZObjectPools;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class InGameUIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable, so it points at whichever manager was enabled last.
    /// </summary>
    public static InGameUIManager Instance;

    /// <summary>
    /// Pools for the flying sprites; the burst loops skip any slot where the pool hands back no
    /// object.
    /// </summary>
    [SerializeField]
    public EZObjectPool coinPool;
    [SerializeField]
    public EZObjectPool jamPool;

    /// <summary>
    /// Its world position is the spawn point for every coin and jam burst.
    /// </summary>
    [SerializeField]
    public GameObject goCoinSpace; //코인이나 잼 떨굴 때 준비할 공간이고, 텍스트를 넣다가 코인이나 잼이 생성되면 거슬려서 추가함.

    /// <summary>
    /// CriticalTextAnimation moves this image back to posCriticalStart's local position before each
    /// pop.
    /// </summary>
    [SerializeField] public Image imgCritical;
    [SerializeField] public RectTransform posCriticalStart;

    //UI
    [SerializeField] public Text txt_coin;
    /// <summary>
    /// Flying coins travel to this icon's world position; rtJamImg plays the same role for jam.
    /// </summary>
    [SerializeField] public RectTransform rtCoinImg;
    [SerializeField] public Text txt_jam;
    [SerializeField] public RectTransform rtJamImg;
    [SerializeField] public Text txt_floor;

    [SerializeField] public RectTransform rtHPbarBG;
    /// <summary>
    /// rtHP is scaled on X to the remaining HP fraction, while rtHPDamage is moved to rtDmgPos,
    /// scaled to the damage fraction and faded out.
    /// </summary>
    [SerializeField] public RectTransform rtHP;
    [SerializeField] public RectTransform rtHPDamage;
    [SerializeField] public RectTransform rtDmgPos;
    [SerializeField] public AssistGunFire  assistGunFire;
    [SerializeField] public AssistElectronic assistElectronic;
    [SerializeField] public AssistCannon assistCannon;
    [SerializeField] public AssistMagic assistMagic;
    [SerializeField] public PlayerGunUpgradeUI playerGunUpgrade;
    [SerializeField] public UIout uiOut;

    [SerializeField] public Image imgFade;
    [SerializeField] public RectTransform rtAskNewGunPopup;
    [SerializeField] public Text txt_newGunPrice;



    /// <summary>
    /// Set in CoinAnimation and cleared 0.55 s later in CoinSound; while it is true, kills skip
    /// both bursts but still save and refresh buttons.
    /// </summary>
    private bool isCoinAnimationIng; //화면에 흩날리는 코인들이 코인 텍스트로 들어갈 때 코인 텍스트의 변동을 막는 불리언


    /// <summary>
    /// HPBarHide and HPBarShow switch these objects as opposites to move between the normal and
    /// boss layouts.
    /// </summary>
    [SerializeField] public GameObject goHPBARSet;
    [SerializeField] public GameObject goFloorSet;
    [SerializeField] public GameObject goBossHPBARSet;
    [SerializeField] public RectTransform rtBossHPbar;
    [SerializeField] public RectTransform rtBossDMGbar;
    [SerializeField] public RectTransform rtBossHPEndPos;
    [SerializeField] public GameObject goTapFireEnemy;
    [SerializeField] public GameObject goTapFireBoss;

    /// <summary>
    /// Shown by ScreenLock and hidden by ScreenUnlcok.
    /// </summary>
    [SerializeField] public GameObject goLoading;


    [SerializeField] public RectTransform rtPopupInappFail;

    [SerializeField] public RectTransform rtGDPR;

    [SerializeField] public GameObject goTutorial;

    [SerializeField] public RectTransform rtAdsLoadFailPopup;

    void OnEnable()
    {
        // Instance is assigned before InitSetting, so code reached from InitSetting already finds
        // this manager through the static field.
        Instance = this;
        Application.targetFrameRate = 60;
        InitSetting();
    }

    private void InitSetting()
    {
        SoundManager.Instance.SetBGM("Fun_House_Trap");
        SoundManager.Instance.PlayBGM(true,5f);
        this.txt_coin.text = BigIn.Tostringbig(GameDataManager.Instance.big_coin);
        this.txt_jam.text = BigIn.Tostringbig(GameDataManager.Instance.i_jam);
        this.txt_floor.text = GameDataManager.Instance.i_DungeonFloor + "F";

        // The damage overlay starts fully transparent and stays hidden until the first HPBARUpdate
        // sets its alpha to 1.
        this.rtHPDamage.GetComponent<Image>().color = new Color(1, 1, 1, 0);

        EnemyManager.Instance.EnemySpawn();

        if(!this.assistGunFire.gameObject.activeSelf)
        {
            this.assistGunFire.gameObject.SetActive(true);
        }        
        if(!this.playerGunUpgrade.gameObject.activeSelf)
        {
            this.playerGunUpgrade.gameObject.SetActive(true);
        } 

        // When the out-of-store flag is set, uiOut.GetBtnOutEXIT runs straight away.
        if(GameDataManager.Instance.isOutStoreNow)
        {
            this.uiOut.GetBtnOutEXIT();
        }   


        // The panel reopens on every enable until GDPRAgree saves the flag.
        if(!GameDataManager.Instance.isGDPRAgreed)
        {
            GDPROnce();
        }
    }

    /// <summary>
    /// Both fractions are relative to HPFull: for HPFull 200, HPNow 150 and Damage 30 the fill
    /// scales X to 0.75 and the damage strip to 0.15. An HPFull of zero gives infinite or NaN
    /// scales.
    /// </summary>
    public void HPBARUpdate(float HPFull, float HPNow, float Damage)
    {
        // Killing the running fade first lets each new hit restart the strip at full alpha.
        DOTween.Kill(this.rtHPDamage.GetComponent<Image>());

        float currentHPValue = HPNow / HPFull;
        float currentDMGValue = Damage / HPFull;


        this.rtHP.localScale = new Vector3(currentHPValue, 1, 1);
        this.rtHPDamage.position = this.rtDmgPos.position;
        this.rtHPDamage.localScale = new Vector3(currentDMGValue, 1, 1);

        this.rtHPDamage.GetComponent<Image>().color = new Color(1,1,1,1);

        this.rtHPDamage.GetComponent<Image>().DOFade(0, 0.5f);
    }

    /// <summary>
    /// Same scaling as HPBARUpdate, applied to the boss bars, with the damage strip placed at
    /// rtBossHPEndPos.
    /// </summary>
    public void BossHPBarUpdate(float HPFull, float HPnow, float Damage)
    {
        DOTween.Kill(this.rtBossDMGbar.GetComponent<Image>());

        float currentHPValue = HPnow / HPFull;
        float currentDMGValue = Damage / HPFull;

        this.rtBossHPbar.localScale = new Vector3(currentHPValue, 1, 1);
        this.rtBossDMGbar.position = this.rtBossHPEndPos.position;
        this.rtBossDMGbar.localScale = new Vector3(currentDMGValue, 1, 1);
        this.rtBossDMGbar.GetComponent<Image>().color = Color.white;

        this.rtBossDMGbar.GetComponent<Image>().DOFade(0, 0.5f);
    }

    /// <summary>
    /// Switches to the boss layout. The boss tap area appears 0.5 s later through Invoke, and
    /// HPBarShow cancels that pending call, so a quick switch back does not turn it on.
    /// </summary>
    public void HPBarHide()
    {
        this.goHPBARSet.SetActive(false);
        this.goFloorSet.SetActive(false);
        this.goTapFireEnemy.SetActive(false);
        Invoke("TapToBossActiveTrue",0.5f);
        this.goBossHPBARSet.SetActive(true);
        BossManager.Instance.ButtonRefresh();
    }

    private void TapToBossActiveTrue()
    {
        this.goTapFireBoss.SetActive(true);
    }

    public void HPBarShow()
    {
        CancelInvoke("TapToBossActiveTrue");
        this.goHPBARSet.SetActive(true);
        this.goFloorSet.SetActive(true);
        this.goTapFireEnemy.SetActive(true);
        this.goTapFireBoss.SetActive(false);
        this.goBossHPBARSet.SetActive(false);
        BossManager.Instance.ButtonRefresh();
    }

    public void CoinJamUpdateByEnemyKilled()
    {
        //코인, 잼 업데이트
        DOTween.Kill(this.txt_coin); 
        // Any running flash is stopped and colour and scale reset to white and 1, so the next
        // flash starts clean.
        txt_coin.color = Color.white;
        txt_coin.GetComponent<RectTransform>().localScale = Vector2.one;
        DOTween.Kill(this.txt_jam); 
        txt_jam.color = Color.white;
        txt_jam.GetComponent<RectTransform>().localScale = Vector2.one;

        GameDataManager.Instance.DataSaveCoinJam();

        //이펙트
        if(!isCoinAnimationIng)
        {
            CoinAnimation();
            JamAnimation();
        }

        //버튼들
        ButtonsUpdate();
    }

    public void ButtonsUpdate()
    {
        playerGunUpgrade.ButtonUpdate();
        assistGunFire.ButtonUpdate();
        assistCannon.ButtonUpdate();
        assistMagic.ButtonUpdate();
        assistElectronic.ButtonUpdate();
        SkillManager.Instance.SkillRefresh();

        // The popup opens at most once. It needs isAskedNewGun false and at least i_gunPriceJAM[1]
        // jam, and AskeNewGunPopup sets and saves that flag.
        if(!GameDataManager.Instance.isAskedNewGun && GameDataManager.Instance.i_jam >= StoreUI.Instance.i_gunPriceJAM[1])
        {
            AskeNewGunPopup();
        }
    }

    /// <summary>
    /// Spending shows no flying coins. The text updates at once, and the coins left are saved under
    /// "Str_savedata_coin".
    /// </summary>
    public void CoinUpdatedCuzUsed()
    {
        DOTween.Kill(this.txt_coin); 
        txt_coin.color = Color.white;
        txt_coin.GetComponent<RectTransform>().localScale = Vector2.one;

        ObscuredPrefs.SetString("Str_savedata_coin", GameDataManager.Instance.big_coin.ToString());

        this.CoinAnimationUIColorUpdate();
        ButtonsUpdate();
    }

    /// <summary>
    /// Jam counterpart of CoinUpdatedCuzUsed: stops the counter tweens, stores i_jam, flashes the
    /// counter red and refreshes buttons.
    /// </summary>
    public void JamUpdatedCuzUsed()
    {
        DOTween.Kill(this.txt_jam); 
        txt_jam.color = Color.white;
        txt_jam.GetComponent<RectTransform>().localScale = Vector2.one;

        // Gems are saved as a plain int under "I_jam", where GameDataManager loads them.
        ObscuredPrefs.SetInt("I_jam", GameDataManager.Instance.i_jam);

        this.JamAnimationUIColorUpdate();
        ButtonsUpdate();
    }

    private void CoinAnimation()
    {
        this.isCoinAnimationIng = true;
        // i runs from 0 to 20, so a burst has up to 21 coins. Each coin spreads to a random
        // anchored point (x -260..260, y -130..570) in 0.4 s, moves to the coin icon from 0.45 s
        // to 0.95 s, and fades from 0.5 s, then is deactivated for reuse.
        for(int i = 0; i<=20; i++)
        {
            GameObject goCoin = null;
            coinPool.TryGetNextObject(this.goCoinSpace.GetComponent<RectTransform>().position, Quaternion.identity, out goCoin);
            if(goCoin)
            {
                // Reused coins come back at alpha 0 from their last fade, so colour and scale are
                // reset first.
                goCoin.GetComponent<Image>().color = Color.white;
                goCoin.transform.localScale = Vector3.one;
                Vector3 startPos = new Vector3(UnityEngine.Random.Range(-260f, 260f), UnityEngine.Random.Range(-130f, 570f), 0);
                
                goCoin.GetComponent<RectTransform>().DOAnchorPos(startPos, 0.4f);

                // Each landing calls CoinAnimationUIColorUpdate, so one burst flashes the counter
                // up to 21 times.
                goCoin.transform.DOMove(rtCoinImg.position, 0.5f).SetDelay(0.45f).OnComplete(CoinAnimationUIColorUpdate);
                goCoin.GetComponent<Image>().DOFade(0, 0.5f).SetDelay(0.5f).OnComplete(()=> 
                {
                    goCoin.SetActive(false);
                });
            }
        }
        // CoinSound plays one coin sound for the whole burst and clears the busy flag at 0.55 s,
        // before the coins land at 0.95 s.
        Invoke("CoinSound",0.55f);
    }

    private void CoinSound()
    {
        SoundManager.Instance.PlayEffect("coin");
        this.isCoinAnimationIng = false;
    }

    /// <summary>
    /// Each call snaps the text to yellow at 1.2x, then eases back to white and scale 1 over 1.5 s
    /// after a 0.1 s delay, and writes the current coin total.
    /// </summary>
    private void CoinAnimationUIColorUpdate()
    {
        txt_coin.color = Color.yellow;
        txt_coin.GetComponent<RectTransform>().localScale = Vector2.one*1.2f;

        txt_coin.DOColor(Color.white, 1.5f).SetDelay(0.1f);
        txt_coin.GetComponent<RectTransform>().DOScale(1, 1.5f).SetDelay(0.1f);


        txt_coin.text = BigIn.Tostringbig(GameDataManager.Instance.big_coin);
    }

    /// <summary>
    /// Same timing as CoinAnimation with up to 11 sprites (i from 0 to 10). It leaves the busy flag
    /// alone, and each jam plays its own sound when its fade ends at 1.0 s.
    /// </summary>
    public void JamAnimation()
    {
        for(int i = 0; i<=10; i++)
        {
            GameObject goJam = null;
            jamPool.TryGetNextObject(this.goCoinSpace.GetComponent<RectTransform>().position, Quaternion.identity, out goJam);

            if(goJam)
            {
                // A zero-duration fade restores full alpha left at zero by the previous burst.
                goJam.GetComponent<Image>().DOFade(1, 0);
                goJam.transform.localScale = Vector3.one;
                Vector3 startPos = new Vector3(UnityEngine.Random.Range(-260f, 260f), UnityEngine.Random.Range(-130f, 570f), 0);
                
                goJam.GetComponent<RectTransform>().DOAnchorPos(startPos, 0.4f);

                goJam.transform.DOMove(rtJamImg.position, 0.5f).SetDelay(0.45f).OnComplete(()=> 
                {
                    JamAnimationUIColorUpdate();
                });
                goJam.GetComponent<Image>().DOFade(0, 0.5f).SetDelay(0.5f).OnComplete(()=> 
                {
                    goJam.SetActive(false);
                    SoundManager.Instance.PlayEffect("jam");
                });
            }

        }
    }

    /// <summary>
    /// Same pop as CoinAnimationUIColorUpdate, in red.
    /// </summary>
    private void JamAnimationUIColorUpdate()
    {
        txt_jam.color = Color.red;
        txt_jam.GetComponent<RectTransform>().localScale = Vector2.one*1.2f;

        txt_jam.DOColor(Color.white, 1.5f).SetDelay(0.1f);
        txt_jam.GetComponent<RectTransform>().DOScale(1, 1.5f).SetDelay(0.1f);


        txt_jam.text = BigIn.Tostringbig(GameDataManager.Instance.i_jam);
    }

    public void FloorUpdate()
    {
        this.txt_floor.text = GameDataManager.Instance.i_DungeonFloor + "F";
        // The boss tag follows i_EnemyLevel, not the floor. With floor 3 and level 20 the text
        // becomes "3F (Boss)".
        if(GameDataManager.Instance.i_EnemyLevel%10 == 0)
        {
            this.txt_floor.text = GameDataManager.Instance.i_DungeonFloor + "F (Boss)";
        }
    }

    public void CriticalTextAnimation()
    {
        // Kill stops only tweens whose target is the Image, which is the fade; the scale and move
        // tweens target the RectTransform.
        DOTween.Kill(this.imgCritical);
        this.imgCritical.gameObject.SetActive(true);
        this.imgCritical.color = Color.white;
        this.imgCritical.GetComponent<RectTransform>().localScale = Vector2.one * 1.5f;

        // The image shrinks from 1.5x to 1 over 0.8 s, drops to anchored Y -387 from 0.15 s, fades
        // out from 0.3 s and is hidden when the fade ends.
        this.imgCritical.GetComponent<RectTransform>().DOScale(1, 0.8f).SetDelay(0.1f);

        this.imgCritical.GetComponent<RectTransform>().localPosition = this.posCriticalStart.localPosition;
        this.imgCritical.GetComponent<RectTransform>().DOAnchorPosY(-387, 0.5f).SetDelay(0.15f);
        this.imgCritical.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(()=> { this.imgCritical.gameObject.SetActive(false);});
    }

    private void AskeNewGunPopup()
    {
        SoundManager.Instance.PlayEffect("popupopen");
        this.imgFade.gameObject.SetActive(true);
        // The backdrop fades from clear to 75% black while the popup bounces up from zero scale.
        this.imgFade.color = new Color(0,0,0,0);
        this.imgFade.DOFade(0.75f, 0.5f);

        this.rtAskNewGunPopup.gameObject.SetActive(true);
        this.rtAskNewGunPopup.localScale = Vector2.zero;

        this.rtAskNewGunPopup.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
        
        this.txt_newGunPrice.gameObject.SetActive(true);
        this.txt_newGunPrice.text = BigIn.Tostringbig(StoreUI.Instance.i_gunPriceJAM[1]);

        // The flag is saved as soon as the popup opens, so closing it does not bring it back.
        GameDataManager.Instance.isAskedNewGun = true;
        GameDataManager.Instance.DataSaveOnce();
    }

    public void GetBtnCloseNewGunPopup()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        this.imgFade.DOFade(0, 0.3f).OnComplete(() => { this.imgFade.gameObject.SetActive(false); });
        this.rtAskNewGunPopup.DOScale(0, 0.3f).OnComplete(() => { this.rtAskNewGunPopup.gameObject.SetActive(false); });
        // The price text hides at once, while the backdrop and popup shrink over 0.3 s and
        // deactivate when done.
        this.txt_newGunPrice.gameObject.SetActive(false);
    }

    public void ScreenLock()
    {
        this.goLoading.SetActive(true);
    }

    public void ScreenUnlcok()
    {
        this.goLoading.SetActive(false); 
    }

    //인앱 실패 시 팝가
    public void InappFailedPopupOpen()
    {
        // Same backdrop and bounce pattern as the new-gun popup; GetBtnCloseFailPopup closes it.
        this.imgFade.gameObject.SetActive(true);
        this.imgFade.color = new Color(0,0,0,0);
        this.imgFade.DOFade(0.75f, 0.5f);

        this.rtPopupInappFail.gameObject.SetActive(true);
        this.rtPopupInappFail.localScale = Vector2.zero;

        this.rtPopupInappFail.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
    }

    public void GetBtnCloseFailPopup()
    {
        this.imgFade.DOFade(0, 0.3f).OnComplete(() => { this.imgFade.gameObject.SetActive(false); });
        this.rtPopupInappFail.DOScale(0, 0.3f).OnComplete(() => { this.rtPopupInappFail.gameObject.SetActive(false); });
    }

    //GDPR 앱 시작할 때 한 번만 해주어야 함.
    private void GDPROnce()
    {
        this.rtGDPR.gameObject.SetActive(true);
    }


    public void GDPRAgree()
    {
        // The flag is saved before the panel shrinks, so later enables skip GDPROnce.
        GameDataManager.Instance.isGDPRAgreed = true;
        GameDataManager.Instance.DataSaveOnce();

        this.rtGDPR.DOScale(0, 0.3f).OnComplete(() => { this.rtGDPR.gameObject.SetActive(false); });

        // The tutorial object is shown only while isTutorialOnce is false; otherwise it is
        // deactivated.
        if(!GameDataManager.Instance.isTutorialOnce)
        {
            this.goTutorial.SetActive(true);
        }
        else
        {
            this.goTutorial.SetActive(false);
        }
    }

    public void AdsLoadFail()
    {
        // Same backdrop and bounce pattern; GetBTnClosePopupAdsLoadFail closes it.
        this.imgFade.gameObject.SetActive(true);
        this.imgFade.color = new Color(0,0,0,0);
        this.imgFade.DOFade(0.75f, 0.5f);

        this.rtAdsLoadFailPopup.gameObject.SetActive(true);
        this.rtAdsLoadFailPopup.localScale = Vector2.zero;

        this.rtAdsLoadFailPopup.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
    }

    public void GetBTnClosePopupAdsLoadFail()
    {
        this.imgFade.DOFade(0, 0.3f).OnComplete(() => { this.imgFade.gameObject.SetActive(false); });
        this.rtAdsLoadFailPopup.DOScale(0, 0.3f).OnComplete(() => { this.rtAdsLoadFailPopup.gameObject.SetActive(false); });
    }
}
