/*
 * Runs the single enemy on screen: it picks which enemy object to show from the shared spawn index
 * in GameDataManager, sets its HP and rewards from the current level and floor, and applies hits
 * with a chance of critical damage. On a kill it pays the reward, plays the death tween, advances
 * level and spawn index, saves, and spawns the next enemy. Progress lives in GameDataManager, so
 * these methods read and write the same level, floor and spawn index fields rather than keeping
 * their own. A row of ten dots and a gun marker show the position within the current floor. A boss
 * kill shows a chest button that opens a reward popup, and a one-time rate popup appears once the
 * spawn index passes 65.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ScottGarland;
using UnityEngine.UI;

public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so other managers reach the most recently enabled instance through this
    /// field.
    /// </summary>
    public static EnemyManager Instance;

    //Enemy가 생성되는 갯수가 늘어나면서 문제 발생!!
    // 0~60 까지만 보여줄것을 61~70 추가
    public GameObject[] goEnemy;
    /// <summary>
    /// Camera background colors, one per block of ten spawn indices; BGcolorUpdate reads entries 0
    /// to 6.
    /// </summary>
    public Color[] colorEnemyFloor;
    /// <summary>
    /// One dot per enemy of the current floor; TopUIUpdate uses indices 0 to 9.
    /// </summary>
    public Image[] img_ui_enemyDot;
    public Image img_ui_playerGun;

    //공격받은색
    public Color c_hitColor;

    //혹시 몰라 변수도 만들어 둠
    public int i_enemyFullHP;
    /// <summary>
    /// Reset to i_enemyFullHP on each spawn; it can go negative on the killing hit.
    /// </summary>
    public int i_enemyHP;
    /// <summary>
    /// Coins paid on a kill, set by EnemyHPRewardSetting together with i_jamReward.
    /// </summary>
    private int i_enemyReward;
    private int i_jamReward;
    //Particle
    public ParticleSystem ptcl_Critical;

    //생성되는 enemys 스케일 0.1 -> 1 로 커짐
    private Vector2 ve_enemyOriginalScale;

    //floorReward
    // 상자버튼 등장 및 팝업창 출몰
    public RectTransform rtBtnChestBox;
    public Image imgFade;
    public RectTransform rtPopupFloorClear;
    public RectTransform rt_pu_chestbox;
    public Text txt_floorClear;
    public RectTransform rt_pu_btnAds;
    public Text txt_floorRewardCoin;
    public Text txt_floorRewardJam;
    public Text txt_floorRewardCoinAds;
    public Text txt_floorRewardJamAds;

    //rate popup
    public RectTransform rtRatePopup;

    /// <summary>
    /// Registers the instance and resets the floor UI each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        Instance = this;
        SettingLoad();
    }

    /// <summary>
    /// BestFitSetting runs first because it may change the level, and EnemyUIIndexSet derives the
    /// floor and dots from that level; the chest button and popup parts are then hidden.
    /// </summary>
    void SettingLoad()
    {
        BestFitSetting();
        EnemyUIIndexSet();
        rtBtnChestBox.gameObject.SetActive(false);
        imgFade.gameObject.SetActive(false);
        rtPopupFloorClear.gameObject.SetActive(false);
        rt_pu_chestbox.gameObject.SetActive(false);
        txt_floorClear.gameObject.SetActive(false);
    }

    void BestFitSetting()
    {
        // Only a fresh save (level at most 1 on floor 1) is moved, and guns 0 and 1 keep that
        // start. Each higher gun sets the level and spawn index to the first enemy of a later
        // floor. For example, gun 3 gives level 31, which UIIndexSet also maps to floor 4.
        if (GameDataManager.Instance.i_EnemyLevel <= 1 && GameDataManager.Instance.i_DungeonFloor == 1)
        {
            if (GameDataManager.Instance.i_gun_equiped_index <= 1) return;
            if (GameDataManager.Instance.i_gun_equiped_index == 2)
            {
                GameDataManager.Instance.i_EnemyLevel = 21;
                GameDataManager.Instance.i_DungeonFloor = 3;
                GameDataManager.Instance.i_EnemySpawnIndex = 21;
            }
            if (GameDataManager.Instance.i_gun_equiped_index == 3)
            {
                GameDataManager.Instance.i_EnemyLevel = 31;
                GameDataManager.Instance.i_DungeonFloor = 4;
                GameDataManager.Instance.i_EnemySpawnIndex = 31;
            }
            if (GameDataManager.Instance.i_gun_equiped_index == 4)
            {
                GameDataManager.Instance.i_EnemyLevel = 41;
                GameDataManager.Instance.i_DungeonFloor = 5;
                GameDataManager.Instance.i_EnemySpawnIndex = 41;
            }
            if (GameDataManager.Instance.i_gun_equiped_index == 5)
            {
                GameDataManager.Instance.i_EnemyLevel = 51;
                GameDataManager.Instance.i_DungeonFloor = 6;
                GameDataManager.Instance.i_EnemySpawnIndex = 51;
            }
            if (GameDataManager.Instance.i_gun_equiped_index == 6)
            {
                GameDataManager.Instance.i_EnemyLevel = 61;
                GameDataManager.Instance.i_DungeonFloor = 7;
                GameDataManager.Instance.i_EnemySpawnIndex = 61;
            }

            if (GameDataManager.Instance.i_gun_equiped_index == 7)
            {
                GameDataManager.Instance.i_EnemyLevel = 81;
                GameDataManager.Instance.i_DungeonFloor = 9;
                GameDataManager.Instance.i_EnemySpawnIndex = 81;
            }
            if (GameDataManager.Instance.i_gun_equiped_index == 8)
            {
                // Spawn index 301 is folded into range later by EnemySpawn: 301 minus four times
                // 70 gives 21.
                GameDataManager.Instance.i_EnemyLevel = 301;
                GameDataManager.Instance.i_DungeonFloor = 31;
                GameDataManager.Instance.i_EnemySpawnIndex = 301;
            }
            
        }

    }

    //적의 생성은 보통 0~60 까지가 기본받침이다.
    public void EnemySpawn()
    {
        // Folds any spawn index above 70 into 1..70 by subtracting 70, saving after each step; 145
        // becomes 75 and then 5. The level keeps counting, so only the enemy art and colors cycle.
        while(GameDataManager.Instance.i_EnemySpawnIndex>70)
        {
            GameDataManager.Instance.i_EnemySpawnIndex -= 70;
            GameDataManager.Instance.DataSaveEnemy();
        }

        BGcolorUpdate();
        // Enmey Spawn On And Off
        for (int i=0;i<goEnemy.Length;i++)
        {
            // The new enemy and the one before it stay active, because the previous one is still
            // in its death tween and DecayDeadEnemy deactivates it when that tween ends.
            if (i == GameDataManager.Instance.i_EnemySpawnIndex || i == GameDataManager.Instance.i_EnemySpawnIndex - 1)
            {
                //soon off
            }
            else
            {
                if (goEnemy[i].activeSelf)
                {
                    goEnemy[i].SetActive(false);
                }
            }
        }

        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].SetActive(true);
        // Both body and child are reset to white because the death tween left them red and faded.
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].GetComponent<SpriteRenderer>().color = Color.white;
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.white;
        // Stores the resting scale before shrinking it; hit and death tweens scale back to this
        // value. The enemy starts at 0.1 and grows over 0.3 seconds.
        ve_enemyOriginalScale = goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].transform.localScale;
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].transform.localScale = Vector2.one * 0.1f;
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].transform.DOScale(ve_enemyOriginalScale, 0.3f);


        EnemyHPRewardSetting();
        // RatePopupOpen sets isRateOnce and saves it, so this opens at most once per save.
        if(GameDataManager.Instance.i_EnemySpawnIndex>65 && GameDataManager.Instance.isRateOnce==false)
        {
            //1회에 한해서 평점팝업달라고 함
            RatePopupOpen();
        }
    }

    void EnemyHPRewardSetting()
    {
        //HP
        i_enemyFullHP = GameDataManager.Instance.i_DungeonFloor * GameDataManager.Instance.i_EnemyLevel * GameDataManager.Instance.i_EnemyLevel * 3;
        // HP is floor × level² × 3, times 7 on every tenth level. Floor 1, level 10 gives 1 × 100
        // × 3 × 7 = 2100.
        if(GameDataManager.Instance.i_EnemyLevel%10==0)
        {
            i_enemyFullHP *= 7;
        }
        //Reward
        i_enemyReward = GameDataManager.Instance.i_EnemyLevel * GameDataManager.Instance.i_EnemyLevel * 250;

        //강화 레벨에 따른 추가 공급
        if(GameDataManager.Instance.i_OutStoreCoinLevel>=1)
        {
            // Each coin upgrade level adds 5 percent, truncated. Level 15 gives 225 × 250 = 56250
            // coins, and coin level 2 adds 5625, for 61875.
            float _bonusCoin = GameDataManager.Instance.i_OutStoreCoinLevel * 0.05f * i_enemyReward;
            i_enemyReward +=(int) _bonusCoin;
        }

        // Truncated, so level 15 gives 27 gems.
        i_jamReward = (int)(GameDataManager.Instance.i_EnemyLevel * 1.8f);
        i_enemyHP = i_enemyFullHP;
        // The coroutine waits 0.3 seconds, the length of the spawn scale tween, and then refreshes
        // the HP bar with zero damage.
        StartCoroutine(HPBarLateUpdate());
    }

    /// <summary>
    /// Adds frame time until 0.3 seconds have passed, then pushes full and current HP to the bar
    /// once and ends.
    /// </summary>
    IEnumerator HPBarLateUpdate()
    {
        float total = 0;
        float duration = 0.3f;
        while (true)
        {
            total += Time.deltaTime;
            if (total >= duration)
            {
                InGameUIManager.Instance.HPBARUpdate(i_enemyFullHP, i_enemyHP, 0);
                break;
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// With a 10 percent roll, damage is multiplied by 7 plus the critical upgrade level: level 3
    /// turns 10 into 100. Otherwise the five-times skill multiplier applies when it is active.
    /// Damage is truncated to int when subtracted. Both animations are invoked 0.1 seconds later
    /// and read the spawn index at that moment.
    /// </summary>
    public void EnemyHit(float Dmg)
    {
        //크리티컬 유무
        float randomCritical = Random.Range(0, 1f);
        if (randomCritical <= 0.1f)
        {
            //10% 확률이다.
            int i_criticalDamageBaseValue = 7 + GameDataManager.Instance.i_OutStoreCriticalLevel;
            Dmg = Dmg * i_criticalDamageBaseValue;
            i_enemyHP -= (int)Dmg;
            InGameUIManager.Instance.HPBARUpdate(i_enemyFullHP, i_enemyHP, Dmg);
            Invoke("CriticalAnimation", 0.1f);
        }
        else
        {
            //스킬로 인해 공격력 5배
            if (SkillManager.Instance.isSkillFiveHitMode)
            {
                Dmg = Dmg * 5f;
            }
            i_enemyHP -= (int)Dmg;
            InGameUIManager.Instance.HPBARUpdate(i_enemyFullHP, i_enemyHP, Dmg);
            Invoke("EnemyHitAnimation", 0.1f);
        }
        //적이 죽었을 때
        if (i_enemyHP <= 0)
        {
            //보상을 준다.
            EnemyKillGetReward();
            //죽을 땐 커졌다가..
            DecayDeadEnemy(GameDataManager.Instance.i_EnemySpawnIndex, ve_enemyOriginalScale);
            //다음 적 소환한다.! 적 레벨받아드리고,
            NextEnemySpawn();
        }
    }

    /// <summary>
    /// Hides every enemy object, including one still tweening out; EnemyResume brings back only the
    /// current one.
    /// </summary>
    public void EnemyPause()
    {
        for(int i=0;i< goEnemy.Length;i++)
        {
            if(goEnemy[i].activeSelf)
            {
                goEnemy[i].SetActive(false);
            }
        }
    }

    public void EnemyResume()
    {
        Debug.Log("EnemyResume");
        // Shows the current spawn index again and fades its body to white, then reapplies the
        // camera color.
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].SetActive(true);
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].GetComponent<SpriteRenderer>().DOColor(Color.white, 0.5f);
        BGcolorUpdate();
    }
    
    void CriticalAnimation()
    {
        // Stopping before Play restarts the burst even while the previous one is still playing.
        ptcl_Critical.Stop();
        ptcl_Critical.Play();
        InGameUIManager.Instance.CriticalTextAnimation();
    }

    void EnemyHitAnimation()
    {
        // Killing running color tweens lets rapid hits restart the flash from c_hitColor instead
        // of stacking them. The body drops to 90 percent scale and tweens back over 0.5 seconds.
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].GetComponent<SpriteRenderer>().DOKill();
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].GetComponent<SpriteRenderer>().color = c_hitColor;
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].GetComponent<SpriteRenderer>().DOColor(Color.white, 0.5f).OnComplete(EnemyHitColorInit);
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].transform.localScale = ve_enemyOriginalScale*0.9f;
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].transform.DOScale(ve_enemyOriginalScale, 0.5f);

    }

    /// <summary>
    /// Runs when the flash completes and snaps color and scale to their resting values.
    /// </summary>
    void EnemyHitColorInit()
    {
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].GetComponent<SpriteRenderer>().DOKill();
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].GetComponent<SpriteRenderer>().color = Color.white;
        goEnemy[GameDataManager.Instance.i_EnemySpawnIndex].transform.localScale = ve_enemyOriginalScale;
    }

    //적이 죽을 때 보상을 한다.
    void EnemyKillGetReward()
    {
        // big_coin is a BigInteger total and i_jam an int total; the counters are refreshed
        // afterwards.
        GameDataManager.Instance.big_coin = GameDataManager.Instance.big_coin + i_enemyReward;
        GameDataManager.Instance.i_jam += i_jamReward;
        InGameUIManager.Instance.CoinJamUpdateByEnemyKilled();
    }


    void DecayDeadEnemy(int i_decayEnemyIndex, Vector2 enemyOriginScal)
    {
        // Spawn indices that are multiples of ten above 1 (10, 20 … 70) count as floor bosses and
        // bring up the chest button; index 0 is excluded by the second test.
        if((i_decayEnemyIndex % 10 == 0 && i_decayEnemyIndex>1))
        {
            //층마다
            FloorClear();
        }

        // The child fades while the body grows to 1.5 times, turns red and fades over 0.3 seconds.
        // EnemySpawn restores both colors to white when this object is reused.
        GameObject goEnemyArm = goEnemy[i_decayEnemyIndex].transform.GetChild(0).gameObject;
        goEnemyArm.GetComponent<SpriteRenderer>().DOFade(0, 0.3f);
        goEnemy[i_decayEnemyIndex].transform.DOScale(enemyOriginScal * 1.5f, 0.3f);

        goEnemy[i_decayEnemyIndex].GetComponent<SpriteRenderer>().DOColor(Color.red, 0.3f);
        goEnemy[i_decayEnemyIndex].GetComponent<SpriteRenderer>().DOFade(0, 0.3f).OnComplete(
            () =>
            {

                // A zero-length scale tween restores the original scale before the object is
                // deactivated.
                goEnemy[i_decayEnemyIndex].transform.DOScale(enemyOriginScal, 0).OnComplete(
                    () =>
                    {
                        goEnemy[i_decayEnemyIndex].SetActive(false);
                    }
                    );
            }
            );
    }

    void NextEnemySpawn()
    {
        // Level and spawn index advance together and are saved before the UI and the next spawn
        // read them.
        GameDataManager.Instance.i_EnemyLevel = GameDataManager.Instance.i_EnemyLevel + 1;
        GameDataManager.Instance.i_EnemySpawnIndex = GameDataManager.Instance.i_EnemySpawnIndex + 1;
        GameDataManager.Instance.DataSaveEnemy();
        EnemyUIIndexSet();
        EnemySpawn();
    }

    void EnemyUIIndexSet()
    {
        // UIIndexSet also writes i_DungeonFloor, and FloorUpdate reads it afterwards.
        int index = UIIndexSet(GameDataManager.Instance.i_EnemyLevel);
        TopUIUpdate(index);
        // The null check keeps this callable when InGameUIManager.Instance is not set.
        if(InGameUIManager.Instance!=null)
        {
            InGameUIManager.Instance.FloorUpdate();
        }

    }

    /// <summary>
    /// Subtracts 10 while the value is above 10, counting floors: level 25 gives 15 and then 5 on
    /// floor 3, and level 30 gives 10 on floor 3. For a level of 1 or more the result is 1..10. A
    /// floor above the stored maximum triggers the upload save.
    /// </summary>
    int UIIndexSet(int index)
    {
        int param = index;
        int floor = 1;

        while (true)
        {
            if (param > 10)
            {
                param = param - 10;
                floor = floor + 1;
            }
            else
            {
                GameDataManager.Instance.i_DungeonFloor = floor;
                if(floor>GameDataManager.Instance.i_maxFloor)
                {
                    GameDataManager.Instance.DataSaveUploadMaxFloor();
                }
                return param;
            }
        }
    }

    void BGcolorUpdate()
    {
        // Blocks of ten spawn indices pick colorEnemyFloor 0 to 6; index 25 picks entry 2. An
        // index above 70 matches none of the tests and leaves the color unchanged.
        if(GameDataManager.Instance.i_EnemySpawnIndex<=10)
        Camera.main.DOColor(colorEnemyFloor[0], 0.5f);
        if(GameDataManager.Instance.i_EnemySpawnIndex>10 && GameDataManager.Instance.i_EnemySpawnIndex<=20)
        Camera.main.DOColor(colorEnemyFloor[1], 0.5f);
        if(GameDataManager.Instance.i_EnemySpawnIndex > 20 && GameDataManager.Instance.i_EnemySpawnIndex <= 30)
        Camera.main.DOColor(colorEnemyFloor[2], 0.5f);
        if (GameDataManager.Instance.i_EnemySpawnIndex > 30 && GameDataManager.Instance.i_EnemySpawnIndex <= 40)
        Camera.main.DOColor(colorEnemyFloor[3], 0.5f);
        if (GameDataManager.Instance.i_EnemySpawnIndex > 40 && GameDataManager.Instance.i_EnemySpawnIndex <= 50)
        Camera.main.DOColor(colorEnemyFloor[4], 0.5f);
        if(GameDataManager.Instance.i_EnemySpawnIndex>50 && GameDataManager.Instance.i_EnemySpawnIndex<=60)
        Camera.main.DOColor(colorEnemyFloor[5], 0.5f);
        if (GameDataManager.Instance.i_EnemySpawnIndex > 60 && GameDataManager.Instance.i_EnemySpawnIndex <= 70)
        Camera.main.DOColor(colorEnemyFloor[6], 0.5f);
    }

    void TopUIUpdate(int index)
    {
        // Setting Color.white also restores alpha 1 before earlier dots are faded to 0.3. Position
        // 4 fades dots 0 to 2, moves the gun to dot 3 and colors dot 3 red.
        EnemyUIDotONAll();
        if(index>1)
        {
            EnemyUIDotOFF(index - 2);
        }
        GunUIMove(index - 1);
        img_ui_enemyDot[index - 1].color = Color.red;
    }

    void GunUIMove(int index)
    {
        // The marker sits 55 units left of the target dot and keeps its own y.
        float posX = img_ui_enemyDot[index].GetComponent<RectTransform>().localPosition.x - 55f;
        Vector3 gunUIDestPos = new Vector2(posX,img_ui_playerGun.GetComponent<RectTransform>().localPosition.y);
        // Dot 9, the tenth position, places the marker directly; other positions slide over 0.15
        // seconds.
        if(index==9)
        {
            img_ui_playerGun.GetComponent<RectTransform>().localPosition = gunUIDestPos;
        }
        else
        {
            img_ui_playerGun.GetComponent<RectTransform>().DOAnchorPos(gunUIDestPos, 0.15f);
        }
        
    }

    void EnemyUIDotONAll()
    {
        for(int i=0;i<=9;i++)
        {
            img_ui_enemyDot[i].color = Color.white;
        }
    }

    void EnemyUIDotOFF(int index)
    {
        for(int i=0;i<=index;i++)
        {
            img_ui_enemyDot[i].DOFade(0.3f, 0.1f);
        }
    }

    void FloorClear()
    {
        // The chest button pops in with a bounce and slides to its spot after 0.3 seconds, then
        // AdsMode is initialized.
        SoundManager.Instance.PlayEffect("bossclear");
        rtBtnChestBox.gameObject.SetActive(true);
        rtBtnChestBox.localScale = Vector2.zero;
        rtBtnChestBox.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
        rtBtnChestBox.anchoredPosition = new Vector2(-567, 1377);
        rtBtnChestBox.DOAnchorPos(new Vector3(-193, 1050), 0.5f).SetDelay(0.3f);

        AdsMode.Instance.Initialize();
    }



    //팝업창 -> 특정 조건(층을 깨면)
    //팝업(상자 오픈효과 + 보상여부) -> 닫기

    public void GetBtnFloorClearPopupOpen()
    {
        // The shown floor is i_DungeonFloor minus 1 because the next enemy has already advanced
        // it. Killing level 30 spawns level 31 on floor 4, so the text reads "3F Clear!".
        SoundManager.Instance.PlayEffect("popupopen");
        //파마차를 보여준다.
        rtBtnChestBox.gameObject.SetActive(false);
        imgFade.color = new Color(0, 0, 0, 0);
        imgFade.gameObject.SetActive(true);
        imgFade.DOFade(0.7f, 0.5f);
        rtPopupFloorClear.gameObject.SetActive(true);
        rtPopupFloorClear.localScale = Vector2.zero;
        rtPopupFloorClear.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        rt_pu_chestbox.gameObject.SetActive(true);
        rt_pu_chestbox.localScale = Vector2.zero;
        rt_pu_chestbox.DOScale(1f, 0.4f).SetEase(Ease.OutBounce).SetDelay(0.2f);

        int floorEnter = GameDataManager.Instance.i_DungeonFloor-1;
        txt_floorClear.gameObject.SetActive(true);
        txt_floorClear.text = floorEnter + "F Clear!";
        txt_floorClear.GetComponent<RectTransform>().localScale = Vector2.one * 5;
        txt_floorClear.GetComponent<RectTransform>().DOScale(1, 0.4f).SetEase(Ease.OutBounce);


        //보상보여주기
        BigInteger big_coinReward = GameDataManager.Instance.i_EnemyLevel * GameDataManager.Instance.i_EnemyLevel * 500;
        int i_jamReward = GameDataManager.Instance.i_EnemyLevel * 5;
        txt_floorRewardCoin.text =BigIn.Tostringbig(big_coinReward);
        txt_floorRewardJam.text = BigIn.Tostringbig(i_jamReward);
        txt_floorRewardCoinAds.text = BigIn.Tostringbig(big_coinReward*10);
        txt_floorRewardJamAds.text = BigIn.Tostringbig(i_jamReward*10);
        
    }

    public void GetBtnNormalReward()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        //적레벨 제곱 * 500
        BigInteger big_coinReward = GameDataManager.Instance.i_EnemyLevel * GameDataManager.Instance.i_EnemyLevel * 500;
        int i_jamReward = GameDataManager.Instance.i_EnemyLevel * 5;
        GameDataManager.Instance.big_coin += big_coinReward;
        GameDataManager.Instance.i_jam += i_jamReward;
        GameDataManager.Instance.DataSaveCoinJam();
        InGameUIManager.Instance.CoinJamUpdateByEnemyKilled();

        FloorPopupClose();
    }

    public void GetBtnAdsReward()
    {
        // Ten times the normal reward. Casting the level to BigInteger first keeps the coin
        // product in BigInteger arithmetic.
        BigInteger big_coinReward = (BigInteger)GameDataManager.Instance.i_EnemyLevel * GameDataManager.Instance.i_EnemyLevel * 500*10;
        int i_jamReward = GameDataManager.Instance.i_EnemyLevel * 50;
        GameDataManager.Instance.big_coin += big_coinReward;
        GameDataManager.Instance.i_jam += i_jamReward;
        GameDataManager.Instance.DataSaveCoinJam();
        InGameUIManager.Instance.CoinJamUpdateByEnemyKilled();
        FloorPopupClose();
    }

    void FloorPopupClose()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        // The fade hides at once, while the popup scales out and deactivates only when that tween
        // completes. The ad button's scale is reset to 1.
        imgFade.color = new Color(0, 0, 0, 0);
        imgFade.gameObject.SetActive(false);

        rt_pu_btnAds.localScale = Vector2.one;
        rtPopupFloorClear.DOScale(0f, 0.3f).OnComplete(
            () =>
            {
                rtPopupFloorClear.gameObject.SetActive(false);
            }
            );
    }

    void RatePopupOpen()
    {
        // The popup is marked shown and saved as soon as it opens, not when it is closed.
        SoundManager.Instance.PlayEffect("popupopen");
        imgFade.gameObject.SetActive(true);
        imgFade.color = new Color(0, 0, 0, 0);
        imgFade.DOFade(0.75f, 0.5f);

        rtRatePopup.gameObject.SetActive(true);
        rtRatePopup.localScale = Vector2.zero;
        rtRatePopup.DOScale(1, 0.5f).SetEase(Ease.OutBounce);

        GameDataManager.Instance.isRateOnce = true;
        GameDataManager.Instance.DataSaveOnce();
    }

    public void GetBtnRateClose()
    {
        SoundManager.Instance.PlayEffect("normal_button");
        // The fade and the popup shrink at the same time, and each object is deactivated only when
        // its own tween ends.
        imgFade.DOFade(0, 0.3f).OnComplete(
            () =>
            {
                imgFade.gameObject.SetActive(false);
            }
            );
        rtRatePopup.DOScale(0, 0.3f).OnComplete(
            () =>
            {
                rtRatePopup.gameObject.SetActive(false);
            }
            );
    }

    public void GetBtnRate()
    {
        // Opens the store listing, then closes the popup the same way the close button does.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.tapshooter");
        GetBtnRateClose();
    }
    
}
