/*
 * Runs a boss fight. A boss button picks an index, normal enemies pause and the camera tints to
 * that boss's color; half a second later the boss scales in with its title, a give-up button and a
 * full HP bar. Hits reduce a local HP count, and at zero the boss fades out while a clear popup
 * offers a base or fivefold gem reward. Choosing a reward closes the popup, resumes enemies and
 * advances the saved boss progress. Giving up hides the boss and resets the fight state without
 * advancing progress.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class BossManager : MonoBehaviour
{
    public static BossManager Instance;

    public Color[] colorBossBG;   // 보스스팜시 배경색 변경용
    public Button[] btn_bossForRefresh;   // 버튼 리프레쉬 용도

    public GameObject[] goBoss;     // 보스 드래곤
    public string[] str_bossName;
    public Text txt_bossTitle;

    /// <summary>
    /// HP and gem reward for each boss, indexed like goBoss, str_bossName and colorBossBG.
    /// </summary>
    public int[] i_bossHP;
    public int[] i_rewardJam;

    /// <summary>
    /// The boss in the current fight; InitAllFalse sets it to -1. This is separate from the saved
    /// progress index in GameDataManager.
    /// </summary>
    int i_bossIndex;
    int bossHP;
    /// <summary>
    /// Scale read from the boss object at spawn, used as the target size for the pop-in and for
    /// every hit bounce.
    /// </summary>
    Vector3 ve_bossOriginalScale;

    public GameObject goBtnGiveUp;

    public Image imgFade;
    public RectTransform rtPopupClear;
    public Text txt_pu_bossName;
    public GameObject goTxtClear;
    public Text txt_pu_coinValue;   // 나중에 코인과 젬을 추가되면 필요해짐
    public Text txt_pu_jamValue;
    public Text txt_pu_coinValueAds;   // 나중에 코인과 젬을 추가되면 필요해짐
    public Text txt_pu_jamValueAds;
    public RectTransform rtBtnAds;

    public RectTransform rtPopupGiveup;

    #region INIT
    private void OnEnable()
    {
        Instance = this;
        InitAllFalse();
    }

    void InitAllFalse()
    {
        for (int i = 0; i < goBoss.Length; i++)
        {
            goBoss[i].SetActive(false);
        }
        goBtnGiveUp.SetActive(false);
        i_bossIndex = -1;
        imgFade.color = new Color(0f, 0f, 0f, 0f);
        imgFade.gameObject.SetActive(false);
        txt_bossTitle.gameObject.SetActive(false);
        rtPopupClear.gameObject.SetActive(false);
    }
    //레이캐스트 감지 끊기는 버그에대한 대비로 버튼을 초기화 해주기
    public void ButtonRefresh()
    {
        for (int i = 0; i < btn_bossForRefresh.Length; i++)
        {
            btn_bossForRefresh[i].gameObject.SetActive(false);
            btn_bossForRefresh[i].gameObject.SetActive(true);
        }
    }
    #endregion

    #region 보스소환
    public void GetBtnBoss(int index) // 인덱스는 0 부터 4
    {
        SoundManager.Instance.PlayEffect("normal_button");
        i_bossIndex = index;
        InGameUIManager.Instance.HPBarHide();
        EnemyManager.Instance.EnemyPause();
        // The half-second delay matches the camera color tween below, so the boss appears once the
        // tint finishes.
        Invoke("BossSpawn", 0.5f);
        Camera.main.DOColor(colorBossBG[index], 0.5f);
    }

    void BossSpawn()
    {
        EnemyManager.Instance.EnemyPause();
        if (EnemyManager.Instance.goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].activeSelf)
        {
            EnemyManager.Instance.goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].SetActive(false);
        }
        for (int i = 0; i < goBoss.Length; i++)
        {
            goBoss[i].SetActive(false);
        }
        // Cached before the scale is zeroed, because the pop-in tween needs the real size as its
        // end value.
        ve_bossOriginalScale = goBoss[i_bossIndex].transform.localScale;

        goBoss[i_bossIndex].SetActive(true);
        goBoss[i_bossIndex].transform.localScale = Vector2.zero;
        goBoss[i_bossIndex].transform.DOScale(ve_bossOriginalScale, 0.5f).SetEase(Ease.OutBounce).OnComplete(()=> { EnemyManager.Instance.EnemyPause(); });

        goBtnGiveUp.SetActive(true);
        goBtnGiveUp.transform.localScale = Vector2.zero;
        goBtnGiveUp.transform.DOScale(1f, 0.5f);

        bossHP = i_bossHP[i_bossIndex];

        txt_bossTitle.gameObject.SetActive(true);
        txt_bossTitle.text = str_bossName[i_bossIndex];
        txt_bossTitle.color = new Color(1f, 1f, 1f, 0f);
        txt_bossTitle.DOFade(1f, 0.5f);

        InGameUIManager.Instance.BossHPBarUpdate(i_bossHP[i_bossIndex],bossHP, 0);
    }
    #endregion

    #region 보스가 맞았을때

    public void BossHit(float Dmg)
    {
        // Incoming damage is cut to 5% before any multiplier, and the int cast below then drops
        // the fraction.
        Dmg *= 0.05f;
        float f_CriticalPercent = Random.Range(0f, 1f);
        // Roughly a 10% critical chance. Example: Dmg 200 becomes 10, and with critical level 3
        // the multiplier is 10, so 100 HP is removed. Critical hits skip the five-hit skill bonus.
        if (f_CriticalPercent <= 0.1f)
        {
            int i_criticalDamageBaseValue = 7 + GameDataManager.Instance.i_OutStoreCriticalLevel;
            Dmg *= i_criticalDamageBaseValue;
            bossHP -= (int)Dmg;
            InGameUIManager.Instance.BossHPBarUpdate(i_bossHP[i_bossIndex], bossHP, Dmg);
            CriticalAnimation();
        }
        else
        {
            if (SkillManager.Instance.isSkillFiveHitMode)
            {
                Dmg *= 5;
            }

            bossHP -= (int)Dmg;
            InGameUIManager.Instance.BossHPBarUpdate(i_bossHP[i_bossIndex], bossHP, Dmg);
            // Delayed so that DecayDeadBoss can cancel the pending animation when this hit is the
            // killing blow.
            Invoke("BossHitAnimation", 0.1f);
        }

        // ClearPopupOpen deactivates both tap objects, which is how input for this fight ends.
        if(bossHP <= 0)
        {
            ClearPopupOpen();
            DecayDeadBoss();
        }
    }

    void CriticalAnimation()
    {
        Invoke("BossHitAnimation", 0.1f);
    }

    void BossHitAnimation()
    {
        // DOKill stops an unfinished fade from an earlier hit, so rapid hits restart the flash
        // instead of stacking tweens.
        goBoss[i_bossIndex].GetComponent<SpriteRenderer>().DOKill();
        goBoss[i_bossIndex].GetComponent<SpriteRenderer>().color = EnemyManager.Instance.c_hitColor;
        goBoss[i_bossIndex].GetComponent<SpriteRenderer>().DOColor(Color.white, 0.5f).OnComplete(BossHitColorInit);
        goBoss[i_bossIndex].transform.localScale = ve_bossOriginalScale * 0.9f;
        goBoss[i_bossIndex].transform.DOScale(ve_bossOriginalScale, 0.5f);
    }
    void BossHitColorInit()
    {
        goBoss[i_bossIndex].GetComponent<SpriteRenderer>().DOKill();
        goBoss[i_bossIndex].GetComponent<SpriteRenderer>().color = Color.white;
        goBoss[i_bossIndex].transform.localScale = ve_bossOriginalScale;
    }


    void DecayDeadBoss()
    {
        // Cancels a hit animation that has not started yet, which would otherwise reset the color
        // and scale during the death fade.
        CancelInvoke("BossHitAnimation");
        goBoss[i_bossIndex].GetComponent<SpriteRenderer>().color = EnemyManager.Instance.c_hitColor;
        goBoss[i_bossIndex].GetComponent<SpriteRenderer>().DOFade(0,0.5f);
        goBoss[i_bossIndex].transform.DOScale(0, 0.5f).OnComplete(() => { goBoss[i_bossIndex].SetActive(false); });
    }

    void ClearPopupOpen()
    {
        SoundManager.Instance.PlayEffect("popupopen");
        //어둡게하고
        imgFade.color = new Color(0f, 0f, 0f, 0f);
        imgFade.gameObject.SetActive(true);
        imgFade.DOFade(0.7f, 0.5f);
        //팝업켜기
        rtPopupClear.localScale = Vector2.zero;
        rtPopupClear.gameObject.SetActive(true);
        rtPopupClear.DOScale(1f, 0.5f);

        goTxtClear.SetActive(true);
        goTxtClear.transform.localScale = Vector2.one * 5f;
        goTxtClear.transform.DOScale(1f,0.3f).SetEase(Ease.OutBounce);


        rtBtnAds.gameObject.SetActive(true);
        goBtnGiveUp.SetActive(false);
        //diamond 보상
        InGameUIManager.Instance.goTapFireEnemy.SetActive(false);
        InGameUIManager.Instance.goTapFireBoss.SetActive(false);
        // The ad option shows five times the base reward, the same factor that
        // GetBtnRewardDoubleAd pays.
        txt_pu_jamValue.text = BigIn.Tostringbig(i_rewardJam[i_bossIndex]);
        txt_pu_jamValueAds.text = BigIn.Tostringbig(i_rewardJam[i_bossIndex] * 5);

    }



    public void GetBtnReward()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        GameDataManager.Instance.i_jam += i_rewardJam[i_bossIndex];
        GameDataManager.Instance.DataSaveCoinJam();
        InGameUIManager.Instance.CoinJamUpdateByEnemyKilled();
        PopupCloseAndGameStart();
    }
    public void GetBtnRewardDoubleAd()
    {
        // Example: a base reward of 100 adds 500 here, compared with 100 in GetBtnReward.
        GameDataManager.Instance.i_jam += i_rewardJam[i_bossIndex] * 5;
        GameDataManager.Instance.DataSaveCoinJam();
        InGameUIManager.Instance.CoinJamUpdateByEnemyKilled();
        PopupCloseAndGameStart();
    }

    void PopupCloseAndGameStart()
    {
        imgFade.DOFade(0f, 0.3f).OnComplete(() => imgFade.gameObject.SetActive(false));
        rtPopupClear.DOScale(0f, 0.3f).OnComplete(() => rtPopupClear.gameObject.SetActive(false));
        goTxtClear.SetActive(false);

        rtBtnAds.DOKill();
        rtBtnAds.gameObject.SetActive(false);

        InGameUIManager.Instance.HPBarShow();
        EnemyManager.Instance.EnemyResume();

        //보상 끝

        txt_bossTitle.gameObject.SetActive(false);
        for (int i = 0; i < goBoss.Length; i++)
        {
            goBoss[i].SetActive(false);
        }

        //게임 재시작
        InGameUIManager.Instance.goTapFireEnemy.SetActive(true);
        // Advancing the saved progress is what unlocks the next boss entry, because each
        // BossBtnSetting compares its index with this value.
        GameDataManager.Instance.i_bossIndex++;
        GameDataManager.Instance.DataSaveEnemy();

        ButtonRefresh();
    }


    #endregion

    #region 포기버튼

    public void GetBtnGiveUpPopupOpen()
    {
        imgFade.color = new Color(0f, 0f, 0f, 0f);
        imgFade.gameObject.SetActive(true);
        imgFade.DOFade(0.7f, 0.5f);
        //팝업켜기
        rtPopupGiveup.localScale = Vector2.zero;
        rtPopupGiveup.gameObject.SetActive(true);
        rtPopupGiveup.DOScale(1f, 0.5f);
    }
    public void GetBtnGiveUpCancel()
    {
        // Closes instantly, without the fade used when opening.
        imgFade.gameObject.SetActive(false);
        rtPopupGiveup.gameObject.SetActive(false);
    }

    public void GetBtnGiveup()
    {
        SoundManager.Instance.PlayEffect("bossgiveup");
        for (int i = 0; i < goBoss.Length; i++)
        {
            goBoss[i].SetActive(false);
        }
        InGameUIManager.Instance.HPBarShow();
        EnemyManager.Instance.EnemyResume();

        // Resets the fight state, including setting i_bossIndex to -1, but leaves
        // GameDataManager's boss progress unchanged, so the same boss remains the one to fight.
        InitAllFalse();
        GetBtnGiveUpCancel();
    }


    #endregion
}
