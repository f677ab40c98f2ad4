/*
 * Holds the player's gun damage and the prices of helper purchases, and exposes itself as Instance
 * when enabled. Damage is derived from the equipped gun, the gun level and an out-of-store damage
 * level. Each shot sends that damage, doubled in time-double mode, to the enemy or the boss. An
 * auto mode coroutine fires through GunAnim every 0.4 seconds at whichever target is showing.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunManager : MonoBehaviour
{
    public static GunManager Instance;
    public GunAnim gunAnimScript;
    public float f_gunDmg;
    public int i_gunUpgradePrice;
    public GameObject[] goAssist;

    Coroutine cor_Automode;

    // gun price;
    public int i_firePrice;
    public int i_elecPrice;
    public int i_cannonPrice;
    public int i_magicPrice;


    #region DataSetting
    private void OnEnable()
    {
        // Instance is assigned before the setup calls, and other scripts such as AssistMagic read
        // it; it points at whichever GunManager was enabled last.
        Instance = this;
        InitSetting();
        GunDMGSetting();
        GunRefresh();
    }

    /// <summary>
    /// Turning each active helper object off and on makes the components on it run OnDisable and
    /// OnEnable again, redoing their setup.
    /// </summary>
    public void GunRefresh()
    {
        for (int i = 0; i < goAssist.Length; i++)
        {
            goAssist[i].SetActive(false);
            goAssist[i].SetActive(true);
        }
    }

    void InitSetting()
    {

		gunAnimScript.gameObject.SetActive(true);

    }

    /// <summary>
    /// Level 1 uses the gun base alone; higher levels add level squared, so gun index 1 at level 4
    /// gives 16 + 400 = 416. Each out-of-store damage level adds 5%, so level 2 makes that 457.6.
    /// The upgrade price is level squared times 100 times the dungeon floor, which is 4800 at level
    /// 4 on floor 3.
    /// </summary>
    void GunDMGSetting()
    {
        float basic=0;

        if (GameDataManager.Instance.i_gun_equiped_index == 0)
        {
            basic = 20;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 1)
        {
            basic = 400;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 2)
        {
            basic = 1000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 3)
        {
            basic = 1500;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 4)
        {
            basic = 3000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 5)
        {
            basic = 5000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 6)
        {
            basic = 10000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 7)
        {
            basic = 10000;
        }
        if (GameDataManager.Instance.i_gun_equiped_index == 8)
        {
            basic = 100000;
        }



        if (GameDataManager.Instance.i_playerGunLevel == 1)
        {
            f_gunDmg = basic;
        }
        else
        {
            f_gunDmg = (GameDataManager.Instance.i_playerGunLevel) * (GameDataManager.Instance.i_playerGunLevel) + basic;

        }


        if (GameDataManager.Instance.i_OutStoreDMGLevel >= 1)
        {
            float dmgSetUp = GameDataManager.Instance.i_OutStoreDMGLevel * 0.05f + 1f;
            f_gunDmg = f_gunDmg * dmgSetUp;
        }
        i_gunUpgradePrice = GameDataManager.Instance.i_playerGunLevel * GameDataManager.Instance.i_playerGunLevel * 100 * GameDataManager.Instance.i_DungeonFloor;

    }

    public void PlayerGunLevelUp()
    {
        GunDMGSetting();
    }

    #endregion

    #region Shot And BulletSpawn
    public void GunShotAndDamage()
    {


        if (AdsMode.Instance.isTimeDoubleMode)
        {
            EnemyManager.Instance.EnemyHit(f_gunDmg * 2f);
        }

        else

        {
            EnemyManager.Instance.EnemyHit(f_gunDmg);
        }

    }

    public void GunShotAndDamageToBoss()
    {
        if (AdsMode.Instance.isTimeDoubleMode)
        {
            BossManager.Instance.BossHit(f_gunDmg * 2f);
        }
        else
        {
            BossManager.Instance.BossHit(f_gunDmg);

        }

    }
    #endregion
    public void DoubleModeOnOff()
    {
        gunAnimScript.GunSelectedSetting();
    }



    #region 오토모드
    /// <summary>
    /// Stops any running auto-fire loop first, so only one fires at a time.
    /// </summary>
    public void AutoModeOn()
    {
        if (cor_Automode != null)
        {
            StopCoroutine(cor_Automode);
        }
        cor_Automode = StartCoroutine(AutoModeStart());
    }

    IEnumerator AutoModeStart()
    {
        float total = 0;
        float duration = 0.4f;
        while (true)
        {

            total += Time.deltaTime;
            if (total >= duration)
            {
                Debug.Log("AutoMode Fire . Duration is = " + duration);



                // Both checks run on each tick, so if both targets are showing, one shot of each
                // kind fires.
                if (InGameUIManager.Instance.goTapFireEnemy.activeSelf)
                {
                    gunAnimScript.GetTapToPlayerGunFire();
                }
                if (InGameUIManager.Instance.goTapFireBoss.activeSelf)
                {
                    gunAnimScript.GetTapToPlayerGunFireToBoss();
                }
                total = 0;
                // The flag is only checked after a shot, so switching auto mode off ends the loop
                // at the next 0.4 second tick, after that tick's shot.
                if (!AdsMode.Instance.isAutoShootMode)
                    yield break;
            }


            yield return null;
        }

    }
    #endregion
}
